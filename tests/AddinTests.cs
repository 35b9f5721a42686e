using Briteza.Base.CommonDataInfo;
using Briteza.Base.FunctionAssistant;
using Briteza.Pdm.Addin.Solidworks2018;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Briteza.Pdm.Addin.Solidworks2018.Tests
{
    /// <summary>
    /// Loads the add-in into the SolidWorks stand-in and runs its menu commands as tab buttons
    /// would, answering the dialogs they open from a timer.
    /// </summary>
    public class AddinTests
    {
        private SldWorks m_swApp = new SldWorks();
        private SwAddin m_addin = new SwAddin();
        private List<string> m_lstMsg = new List<string>();

        public AddinTests()
        {
            // The token is static, so a login from an earlier test would otherwise carry over into
            // this one.
            new LoginMgr().Logout();
            m_addin.ConnectToSW(m_swApp, 1);
        }

        private static T _Find<T>(Form _form, string _strName) where T : Control
        {
            // Searches nested controls too, since the dialogs place theirs inside a panel; no
            // match throws on the index.
            return (T)_form.Controls.Find(_strName, true)[0];
        }

        private (string, Action<Form>) _Message()
        {
            return ("MessageBoxForm", frm =>
            {
                // The text is read from a non-public field of the message box form, and closing
                // the form lets the command's Show call return.
                m_lstMsg.Add((string)frm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm));
                frm.Close();
            });
        }

        private static (string, Action<Form>) _Login(string _strUser, string _strPassword)
        {
            return ("FormLogin", frm =>
            {
                _Find<TextBox>(frm, "txtUser").Text = _strUser;
                _Find<TextBox>(frm, "txtPassword").Text = _strPassword;
                // On success the login dialog closes itself. On a failed login a message box opens
                // over it and the dialog stays, which is why the failing case in LoginAndLogout
                // queues a message step and then a close step.
                _Find<Button>(frm, "btnLogin").PerformClick();
            });
        }

        /// <summary>Queries the keyword and selects the first code found.</summary>
        private static (string, Action<Form>) _SelectCode(string _strKeyword)
        {
            return ("FormMcsCodeQuery", frm =>
            {
                _Find<TextBox>(frm, "txtKeyword").Text = _strKeyword;
                _Find<Button>(frm, "btnQuery").PerformClick();
                _Find<ListBox>(frm, "lstCode").SelectedIndex = 0;
                _Find<Button>(frm, "btnSelect").PerformClick();
            });
        }

        /// <summary>
        /// Clicks the first tab's button of that name; each step acts on the dialog it names once that
        /// dialog is on top, from the dialog's own loop, since a timer does not tick again while its
        /// handler runs. A dialog that no step expects is closed after a while.
        /// </summary>
        private void _Command(string _strName, params (string, Action<Form>)[] _steps)
        {
            CommandManager mgr = m_swApp.CommandManager;
            var queue = new Queue<(string, Action<Form>)>(_steps);
            int nIdle = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Forms opened later come later in OpenForms, so the last visible one is taken
                    // as the dialog on top.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Visible);
                    if (top != null && queue.Count > 0 && queue.Peek().Item1 == top.GetType().Name)
                    {
                        // A matched step restarts the idle count.
                        nIdle = 0;
                        top.BeginInvoke(queue.Dequeue().Item2, top);
                    }
                    else if (top != null && ++nIdle > 50)
                    {
                        // Reached on the 51st idle tick of 100 ms, about five seconds with no
                        // expected dialog on top.
                        top.Close();
                    }
                };
                timer.Start();
                // RunCommand calls the add-in's callback and returns only after its dialogs close,
                // and the timer keeps ticking meanwhile from their message loops. First throws if
                // the first tab's first box has no command of that name.
                mgr.RunCommand(mgr.Tabs[0].Boxes[0].IDs.First(o => mgr.FindCommand(o).Name == _strName));
            }
            // A step still queued means its dialog never came to the top.
            Assert.Empty(queue);
        }

        [Fact]
        public void LoadBuildsTheTabsAndUnloadRemovesTheGroup()
        {
            CommandManager mgr = m_swApp.CommandManager;
            // There is one tab per document type, with part, assembly and drawing as 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, mgr.Tabs.Select(o => o.DocType).OrderBy(o => o));
            foreach (CommandTab tab in mgr.Tabs)
            {
                Assert.Equal("Galvirex PLM", tab.Title);
                Assert.Equal(new[] { "登陆", "登出", "编码工具" }, tab.Boxes.Single().IDs.Select(o => mgr.FindCommand(o).Name));
                Assert.Equal(new[] { "编码工具" }, tab.Separators.Select(o => mgr.FindCommand(o).Name));
            }
            m_addin.DisconnectFromSW();
            // Disconnect removes the group but leaves the tabs and the stored IDs.
            Assert.Empty(mgr.Groups);

            // The same command IDs stored: the tabs are kept.
            List<CommandTab> lstTabs = mgr.Tabs.ToList();
            new SwAddin().ConnectToSW(m_swApp, 1);
            // Compares the tab objects themselves, so this holds only if the reconnect reused
            // them.
            Assert.Equal(lstTabs, mgr.Tabs);

            // Other IDs stored: the tabs are built anew.
            m_addin.DisconnectFromSW();
            mgr.Registry[108] = new[] { 10001 };
            new SwAddin().ConnectToSW(m_swApp, 1);
            Assert.Equal(3, mgr.Tabs.Count);
            // No old tab object survives, because all three were removed and added again.
            Assert.Empty(mgr.Tabs.Intersect(lstTabs));
        }

        [Fact]
        public void LoginAndLogout()
        {
            // Logging out while nobody is logged in still shows a message, the first one expected
            // at the end.
            _Command("登出", _Message());
            _Command("登陆", _Login("admin", "wrong"), _Message(), ("FormLogin", frm => frm.Close()));
            Assert.Equal("", BritezaBaseLoginInfo.m_strToken);
            _Command("登陆", _Login("admin", "admin123"));
            // A successful login shows no message and sets a new token.
            Assert.NotEmpty(BritezaBaseLoginInfo.m_strToken);
            _Command("登出", _Message());
            Assert.Equal("", BritezaBaseLoginInfo.m_strToken);
            Assert.Equal(new[] { "请先登录!", "用户名或密码错误!", "登出成功!" }, m_lstMsg);
        }

        [Fact]
        public void CodeToolWritesTheCodeIntoTheDocument()
        {
            // Before login the code tool only shows a message.
            _Command("编码工具", _Message());
            _Command("登陆", _Login("zhangsan", "zs2020"));
            ModelDoc2 doc = new ModelDoc2("part1.sldprt");
            // The chosen code is expected to overwrite a value already in the document.
            doc.Extension.FileProperties.Values["物料编码"] = "旧编码";
            m_swApp.ActiveDoc = doc;
            _Command("编码工具", _SelectCode("M8"), _Message());
            var expected = new Dictionary<string, string> { { "物料编码", "2020010001" }, { "物料名称", "六角螺栓" }, { "规格型号", "M8x30" }, { "材质", "不锈钢304" } };
            Assert.Equal(expected, doc.ActiveConfiguration.CustomPropertyManager.Values);
            // The same four properties land in both the active configuration and the file-level
            // properties.
            Assert.Equal(expected, doc.Extension.FileProperties.Values);

            m_swApp.ActiveDoc = null;
            // Without an active document the query window still opens. The selection only shows a
            // message and the window stays, so the last step closes it.
            _Command("编码工具", _SelectCode("M8"), _Message(), ("FormMcsCodeQuery", frm => frm.Close()));
            Assert.Equal(new[] { "请先登录!", "反写完成!", "请打开文件后再操作!" }, m_lstMsg);
        }

        [Fact]
        public void CheckInSavesTheDocument()
        {
            // Creating the check-in manager before login throws the login message itself.
            Assert.Equal("请先登录!", Assert.Throws<Exception>(() => new CheckInOutMgr(m_swApp)).Message);
            _Command("登陆", _Login("admin", "admin123"));
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sldprt");
            ModelDoc2 doc = new ModelDoc2(strPath);
            doc.Extension.FileProperties.Values["物料编码"] = "1010010001";
            m_swApp.ActiveDoc = doc;
            new CheckInOutMgr(m_swApp).CheckIn();
            Assert.Equal(new[] { "物料编码=1010010001" }, File.ReadAllLines(strPath));
            File.Delete(strPath);

            // strPath was deleted above, so this path lies under a folder that does not exist.
            // Writing fails, Save3 returns false and check-in throws.
            m_swApp.ActiveDoc = new ModelDoc2(Path.Combine(strPath, "part1.sldprt"));
            Assert.Equal("保存失败!取消检入", Assert.Throws<Exception>(() => new CheckInOutMgr(m_swApp).CheckIn()).Message);
        }

        [Fact]
        public void ConfigRoundTripsAndReportsBadFiles()
        {
            string strBin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(strBin, "BritezaCfg"));
            string strMissing = Path.Combine(strBin, "BritezaCfg", "Addin.json");
            // A missing file throws a message naming its path when the file is required, and gives
            // null when it is not.
            Assert.Contains(strMissing, Assert.Throws<Exception>(() => AddinCfgHelper.Read(strBin, true)).Message);
            Assert.Null(AddinCfgHelper.Read(strBin, false));

            AddinCfgHelper.Save(strBin, new AddinCfgHelper.AddinCfgData { strPdmBinPath = @"C:\PDM\bin" });
            Assert.Equal(@"C:\PDM\bin", AddinCfgHelper.Read(strBin, true).strPdmBinPath);

            // The JSON literal null reads back as no data, which fails the format check even when
            // the file is not required.
            File.WriteAllText(strMissing, "null");
            Assert.StartsWith("配置文件数据格式不正确", Assert.Throws<Exception>(() => AddinCfgHelper.Read(strBin, false)).Message);
            Directory.Delete(strBin, true);
        }
    }
}
