/*
 * Parses the file at path with XmlX.LoadLogiTransXml and discards the result, so any load
 * exception reaches the caller.
 */
using System.IO;
using System.IO.Compression;
using System.Xml.XPath;

namespace Dorvevex.LogiTrans2
{
    public static class LtXmlRetroComp
    {
        public static void Test(string path)
        {
            using (var fs = File.OpenRead(path))
            {
                XmlX.LoadLogiTransXml(fs);
            }
        }
    }
}
