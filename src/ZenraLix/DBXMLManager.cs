using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace ZenraLix
{
    /// <summary>
    /// The server database's description file. md5key holds its MD5, as two halves, which the
    /// login sends so the login service can check the client's file.
    /// </summary>
    public class DBXMLManager
    {
        public ulong[] md5key = new ulong[2];
        public XmlDocument Document;

        public void Init(byte[] xmlString)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(xmlString));
            Document = doc;
            byte[] hash = MD5.HashData(xmlString);
            md5key[0] = System.BitConverter.ToUInt64(hash, 0);
            md5key[1] = System.BitConverter.ToUInt64(hash, 8);
        }

        public void Clear()
        {
            Document = null;
            md5key = new ulong[2];
        }
    }
}
