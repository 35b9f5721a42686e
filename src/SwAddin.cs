using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swpublished;
using System;
using System.Windows.Forms;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    /// <summary>
    /// The class SolidWorks loads: builds the menu on connect and receives its command callbacks.
    /// </summary>
    public class SwAddin : ISwAddin
    {
        private ISldWorks m_swApp;

        public CommandManager CmdMgr { get; private set; }

        public bool ConnectToSW(object ThisSW, int Cookie)
        {
            m_swApp = (ISldWorks)ThisSW;
            m_swApp.SetAddinCallbackInfo2(0, this, Cookie);
            CmdMgr = m_swApp.GetCommandManager(Cookie);
            MenuHelper.InitUI(this);
            return true;
        }

        public bool DisconnectFromSW()
        {
            MenuHelper.ReleaseUI(this);
            return true;
        }

        public void Login()
        {
            _Run(() => new ConnectPDMMgr().Login());
        }

        public void Logout()
        {
            _Run(() => new DisConnectPDMMgr().Logout());
        }

        public void CodeTool()
        {
            _Run(() => new CodeQueryMgr(m_swApp).CodeQueryAndReWrite());
        }

        /// <summary>
        /// SolidWorks shows nothing for an exception of a callback, so its message is shown here.
        /// </summary>
        private void _Run(Action _action)
        {
            try
            {
                _action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
