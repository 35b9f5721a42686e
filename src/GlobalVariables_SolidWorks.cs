/*
 * Holds a process-wide static map from file path to BritezaObject. Init swaps in a new empty
 * dictionary, dropping every earlier entry.
 */
using Briteza.Base.Object;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;

//保存全局变量
namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class GlobalVariables_Solidworks
    {
        public static Dictionary<string, BritezaObject> dicPathFile2Obj = new Dictionary<string, BritezaObject>();

        public static void Init()
        {
            //初始化
            dicPathFile2Obj = new Dictionary<string, BritezaObject>();
        }     
    }
}
