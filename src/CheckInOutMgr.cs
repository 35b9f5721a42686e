/*
 * Check-in entry point: constructing the manager first passes the base login check. CheckIn then
 * silently saves the active SolidWorks document and passes the saved file's path to the PDM
 * membership check.
 */
using Briteza.Base.FunctionAssistant;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class CheckInOutMgr :BaseClassVaildLogin
    {
        private SolidWorks.Interop.sldworks.ISldWorks m_swApp;
        
        public CheckInOutMgr(SolidWorks.Interop.sldworks.ISldWorks _swApp)
        {
            m_swApp = _swApp;
        }
        private bool _IsCurrentFileInPdm(string _strPathFile)
        {         
            return false;
        }

        /// <summary>
        /// 保存成功返回GetPathName，保存失败则抛出异常
        /// </summary>
        /// <returns></returns>
        private string _SaveCurrentFile()
        {
            // ActiveDoc is null when no document is open, which the next check turns into an
            // exception.
            SolidWorks.Interop.sldworks.IModelDoc2 curswDoc = (SolidWorks.Interop.sldworks.IModelDoc2)m_swApp.ActiveDoc;
            if (curswDoc == null)
            {
                throw new System.Exception("请打开文件后再操作!");
            }
            int nErr = 0;
            int nWarn = 0;

            // The silent option saves without prompting the user; a false return becomes an
            // exception, so CheckIn stops before any path is used.
            if (!curswDoc.Save3((int)SolidWorks.Interop.swconst.swSaveAsOptions_e.swSaveAsOptions_Silent, ref nErr, ref nWarn))
            {
                throw new System.Exception("保存失败!取消检入");
            }

            // The full path of the just-saved file is what CheckIn hands on to the PDM check.
            return curswDoc.GetPathName();
        }

        /// <summary>
        /// 检入,CheckIn
        /// </summary>
        public void CheckIn()
        {      
            string curFilePath = _SaveCurrentFile();
            _IsCurrentFileInPdm(curFilePath);
        }
    }
}
