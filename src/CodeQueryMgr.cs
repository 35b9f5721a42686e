/*
 * Opens a code query dialog and, when the user selects an object, copies chosen property values
 * from it into custom properties of the active SolidWorks document. Each rewrite item maps a
 * source property (codeProp) to a target property name (rewriteProp).
 */
using Briteza.Base.Object;
using Briteza.Pdm.CommonUI;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Windows.Forms;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class CodeQueryMgr : BaseClassVaildLogin
    {
       SolidWorks.Interop.sldworks.ISldWorks m_swApp = null;
        public CodeQueryMgr(SolidWorks.Interop.sldworks.ISldWorks _swApp)
        {
            this.m_swApp = _swApp;
        }
        public void CodeQueryAndReWrite()
        {
            FormMcsCodeQuery frm = new FormMcsCodeQuery("SolidWorks");
            frm.Briteza_EventCodeSelect += _Frm_Briteza_EventCodeSelect;
            // ShowDialog blocks until the form closes, and rewrites run from the selection event
            // while the form is still open.
            frm.ShowDialog();
        }

        /// <summary>
        /// An exception from the rewrite leaves this handler before the message box is shown.
        /// </summary>
        private bool _Frm_Briteza_EventCodeSelect(BritezaObject _objSel, ObjCodeQueryRewriteProp _cfgRewrite)
        {
            this._Rewirte2Sld(_objSel, _cfgRewrite);
            MessageBox.Show("反写完成!");
            return true;
        }

        /// <summary>
        /// Because of swCustomPropertyReplaceValue, a property that already exists under the same
        /// name gets the new value.
        /// </summary>
        private void _Rewirte2Sld(BritezaObject _objData, ObjCodeQueryRewriteProp _cfgRewrite)
        {
            CustomPropertyManager mgr = null;
            IModelDoc2 doc = (IModelDoc2)m_swApp.ActiveDoc;
            // This check runs before any property is touched, so nothing is written when no
            // document is open.
            if (doc == null)
            {
                throw new Exception("请打开文件后再操作!");
            }

            Configuration configuration = doc.GetActiveConfiguration();

            if (configuration != null)
            {
                mgr = configuration.CustomPropertyManager;

                foreach (var oConfigItem in _cfgRewrite.lstItem)
                {
                    // Every item is written as a text property.
                    mgr.Add3(oConfigItem.rewriteProp, (int)swCustomInfoType_e.swCustomInfoText, _objData.GetPropVal(oConfigItem.codeProp),
                        (int)swCustomPropertyAddOption_e.swCustomPropertyReplaceValue);
                }
            }


            ModelDocExtension extension = doc.Extension;
            // The empty configuration name selects the document-wide custom properties, so each
            // value is written both to the active configuration and to the file itself.
            mgr = extension.get_CustomPropertyManager("");
            if (mgr != null)
            {
                foreach (var oConfigItem in _cfgRewrite.lstItem)
                {
                    mgr.Add3(oConfigItem.rewriteProp, (int)swCustomInfoType_e.swCustomInfoText, _objData.GetPropVal(oConfigItem.codeProp),
                        (int)swCustomPropertyAddOption_e.swCustomPropertyReplaceValue);
                }
            }

        }
    }
}
