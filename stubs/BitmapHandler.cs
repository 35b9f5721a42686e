// Stand-in for SolidWorksTools.File.BitmapHandler of the SolidWorks SDK, which no registry serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SolidWorksTools.File
{
    public class BitmapHandler : IDisposable
    {
        private List<string> m_lstFiles = new List<string>();

        /// <summary>Writes the embedded resource to a temporary file and returns its path.</summary>
        public string CreateFileFromResourceBitmap(string _strResource, Assembly _assembly)
        {
            using (Stream stream = _assembly.GetManifestResourceStream(_strResource))
            {
                if (stream == null)
                {
                    throw new ArgumentException("No such resource: " + _strResource);
                }
                string strFile = Path.GetTempFileName();
                using (FileStream fs = System.IO.File.Create(strFile))
                {
                    stream.CopyTo(fs);
                }
                m_lstFiles.Add(strFile);
                return strFile;
            }
        }

        public void Dispose()
        {
            m_lstFiles.ForEach(System.IO.File.Delete);
            m_lstFiles.Clear();
        }
    }
}
