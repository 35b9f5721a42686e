// Stand-in for the Briteza PDM client libraries and their server, which can't be had here: the
// login, the token and the code records, read from the data file PdmData.json beside this assembly.
using Briteza.Base.CommonDataInfo;
using Briteza.Base.Global;
using Briteza.Base.Object;
using Briteza.Pdm.CommonUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Briteza.Base.Global
{
    public enum emItmAppType { PDMClient }
}

namespace Briteza.Base.CommonDataInfo
{
    public static class BritezaBaseLoginInfo
    {
        /// <summary>Empty while nobody is logged in.</summary>
        public static string m_strToken = "";
    }

    public static class BritezaBaseAppInfo
    {
        public static emItmAppType m_appType;
        public static string m_strVersion = "";
        public static string m_strDate = "";

        public static void InitApp(emItmAppType _appType, string _strVersion, string _strDate, bool _bOption)
        {
            m_appType = _appType;
            m_strVersion = _strVersion;
            m_strDate = _strDate;
        }
    }
}

namespace Briteza.Base.Object
{
    /// <summary>One code record: its properties by name.</summary>
    public class BritezaObject : Dictionary<string, string>
    {
        public string GetPropVal(string _strProp)
        {
            string strVal;
            return TryGetValue(_strProp, out strVal) ? strVal : "";
        }
    }
}

namespace Briteza.Base.FunctionAssistant
{
    /// <summary>The PDM data: users and passwords, code records, and each application's rewrite map.</summary>
    internal class PdmData
    {
        public Dictionary<string, string> users;
        public List<BritezaObject> codes;
        public Dictionary<string, ObjCodeQueryRewriteProp> rewrite;

        public static PdmData Load()
        {
            string strFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PdmData).Assembly.CodeBase).LocalPath), "PdmData.json");
            return JsonConvert.DeserializeObject<PdmData>(File.ReadAllText(strFile));
        }
    }

    public class LoginMgr
    {
        public void Login(string _strUser, string _strPassword)
        {
            string strPassword;
            if (!PdmData.Load().users.TryGetValue(_strUser, out strPassword) || strPassword != _strPassword)
            {
                throw new Exception("用户名或密码错误!");
            }
            BritezaBaseLoginInfo.m_strToken = Guid.NewGuid().ToString("N");
        }

        public void Logout()
        {
            BritezaBaseLoginInfo.m_strToken = "";
        }
    }
}
