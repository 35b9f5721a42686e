/*
 * Stores a small add-in settings object as JSON in a BritezaCfg folder under a given bin
 * directory. Read and Save build the same Addin.json path and pass it to generic helpers that
 * deserialize or serialize it with Newtonsoft.Json in UTF-8.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public static class AddinCfgHelper
    {
        public class AddinCfgData
        {
            public string strPdmBinPath = "";
        }

        /// <summary>
        /// A missing file throws when _bThrowNoFile is true and otherwise returns default(T), which
        /// is null for the class type Read uses. JSON that deserializes to null, such as an empty
        /// file or the literal null, throws instead.
        /// </summary>
        private static T _ReadJsonCfg<T>(string strPathFile, bool _bThrowNoFile = true)
        {
            if (!File.Exists(strPathFile))
            {
                if(_bThrowNoFile )
                {
                    throw new Exception(string.Format("配置文件不存在!请联系技术人员\r\n:{0}", strPathFile));
                }
                return default(T);
            }
            using (StreamReader sr = new StreamReader(strPathFile, System.Text.Encoding.UTF8))
            {
                string data = sr.ReadToEnd();
                T cfg = JsonConvert.DeserializeObject<T>(data);
                if (cfg == null)
                {
                    throw new Exception(string.Format("配置文件数据格式不正确，无法解析!\r\n:{0}", strPathFile));
                }
                return cfg;
            }

        }
        private static void _SaveJsonCfg<T>(string strPathFile, T _vaule)
        {
            // FileMode.Create truncates an existing file; the BritezaCfg folder must already
            // exist or the constructor throws.
            StreamWriter sw = new StreamWriter(new FileStream(strPathFile, FileMode.Create, FileAccess.ReadWrite), System.Text.Encoding.UTF8);

            // Public fields such as strPdmBinPath are written as one JSON line.
            sw.WriteLine(JsonConvert.SerializeObject(_vaule));
            // Closing flushes the buffered text and releases the file handle; without it the file
            // may be left empty or locked.
            sw.Close();

        }

        /// <summary>
        /// Reads &lt;bin&gt;\BritezaCfg\Addin.json; Save writes the same path.
        /// </summary>
        public static AddinCfgData Read(string strSolidworksPathBin, bool _bThrowNoFile)
        {
            string file = System.IO.Path.Combine(strSolidworksPathBin, "BritezaCfg", "Addin.json");
            return _ReadJsonCfg<AddinCfgData>(file, _bThrowNoFile);
        }

        /// <summary>
        /// Any existing Addin.json is overwritten with the serialized _cfg.
        /// </summary>
        public static void Save(string strSolidworksPathBin, AddinCfgData _cfg)
        {
            string file = System.IO.Path.Combine(strSolidworksPathBin, "BritezaCfg", "Addin.json");

            _SaveJsonCfg<AddinCfgData>(file, _cfg);
        }
    }

}
