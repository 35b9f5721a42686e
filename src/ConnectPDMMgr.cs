/*
 * Initializes the base app as a PDM client and shows a modal login form.
 * GlobalVariables_Solidworks.Init runs after the form closes, whatever the dialog result.
 */
using Briteza.Base.CommonUI;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class ConnectPDMMgr
    {
        public void Login()
        {
            string pVersion = "插件";
            Briteza.Base.CommonDataInfo.BritezaBaseAppInfo.InitApp(Briteza.Base.Global.emItmAppType.PDMClient, pVersion, "2020-12-11", false);
            FormLogin frm = new FormLogin(false, (FormLoginSettingInfo)null);
            frm.ShowDialog();
            GlobalVariables_Solidworks.Init();
        }
    }
}
