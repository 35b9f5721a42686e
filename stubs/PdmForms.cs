// Stand-in for the Briteza PDM client's windows: the login and the code query.
using Briteza.Base.CommonDataInfo;
using Briteza.Base.FunctionAssistant;
using Briteza.Base.Object;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Briteza.Base.CommonUI
{
    /// <summary>A window that stacks its controls from top to bottom.</summary>
    public class PdmForm : Form
    {
        private FlowLayoutPanel m_panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public PdmForm(string _strTitle)
        {
            Text = _strTitle;
            Controls.Add(m_panel);
        }

        protected T Add<T>(T _ctrl, string _strName) where T : Control
        {
            _ctrl.Name = _strName;
            _ctrl.Width = 260;
            m_panel.Controls.Add(_ctrl);
            return _ctrl;
        }
    }

    public class FormLoginSettingInfo
    {
    }

    public class FormLogin : PdmForm
    {
        private TextBox m_txtUser;
        private TextBox m_txtPassword;

        public FormLogin(bool _bOption, FormLoginSettingInfo _setting)
            : base(string.Format("登录 {0} {1} {2}", BritezaBaseAppInfo.m_appType, BritezaBaseAppInfo.m_strVersion, BritezaBaseAppInfo.m_strDate))
        {
            Add(new Label { Text = "用户名" }, "");
            m_txtUser = Add(new TextBox(), "txtUser");
            Add(new Label { Text = "密码" }, "");
            m_txtPassword = Add(new TextBox { PasswordChar = '*' }, "txtPassword");
            Add(new Button { Text = "登录" }, "btnLogin").Click += _BtnLogin_Click;
            CancelButton = Add(new Button { Text = "取消", DialogResult = DialogResult.Cancel }, "btnCancel");
        }

        private void _BtnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                new LoginMgr().Login(m_txtUser.Text, m_txtPassword.Text);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}

namespace Briteza.Pdm.CommonUI
{
    /// <summary>Which code property is written to which document property.</summary>
    public class ObjCodeQueryRewriteProp
    {
        public class Item
        {
            public string codeProp = "";
            public string rewriteProp = "";
        }

        public List<Item> lstItem = new List<Item>();
    }

    public delegate bool BritezaCodeSelectHandler(BritezaObject _objSel, ObjCodeQueryRewriteProp _cfgRewrite);

    public class FormMcsCodeQuery : Base.CommonUI.PdmForm
    {
        public event BritezaCodeSelectHandler Briteza_EventCodeSelect;
        private PdmData m_data = PdmData.Load();
        private string m_strAppName;
        private List<BritezaObject> m_lstFound = new List<BritezaObject>();
        private TextBox m_txtKeyword;
        private ListBox m_lstCode;

        public FormMcsCodeQuery(string _strAppName) : base("编码查询")
        {
            m_strAppName = _strAppName;
            m_txtKeyword = Add(new TextBox(), "txtKeyword");
            Add(new Button { Text = "查询" }, "btnQuery").Click += _BtnQuery_Click;
            m_lstCode = Add(new ListBox { Height = 120 }, "lstCode");
            Add(new Button { Text = "选择" }, "btnSelect").Click += _BtnSelect_Click;
            Height = 320;
        }

        private void _BtnQuery_Click(object sender, EventArgs e)
        {
            m_lstFound = m_data.codes.Where(o => o.Values.Any(v => v.Contains(m_txtKeyword.Text))).ToList();
            m_lstCode.Items.Clear();
            m_lstFound.ForEach(o => m_lstCode.Items.Add(string.Join("  ", o.Values)));
        }

        /// <summary>Hands the chosen code on; closes when the handler says it is done.</summary>
        private void _BtnSelect_Click(object sender, EventArgs e)
        {
            if (m_lstCode.SelectedIndex < 0 || Briteza_EventCodeSelect == null)
            {
                return;
            }
            try
            {
                if (Briteza_EventCodeSelect(m_lstFound[m_lstCode.SelectedIndex], m_data.rewrite[m_strAppName]))
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
