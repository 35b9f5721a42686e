/*
 * Logs the user out through LoginMgr and shows a confirmation; constructing it requires an
 * existing login token.
 */
using Briteza.Base.FunctionAssistant;
using System.Windows.Forms;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class DisConnectPDMMgr : BaseClassVaildLogin
    {
        public void Logout()   
        {
            new LoginMgr().Logout();
            MessageBox.Show("登出成功!");
        }
       
    }
}
