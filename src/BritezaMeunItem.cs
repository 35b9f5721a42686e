/*
 * Plain data holder for one menu command; menuID starts at -1 and the string fields start empty
 * rather than null.
 */
namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class BritezaMeunItem
    {
        public int menuID = -1;
        public int imageIndex;
        public int cmdIndex;
        public string name = "";
        public string hint = "";
        public string callbackFunName = "";
        public string enableMethodName = "";
    }
}
