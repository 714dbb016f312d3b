using System.IO;
using System.Xml.Serialization;

namespace Assets.Scripts.Logic.Utility
{
    /// <summary>
    /// Reads an object from XML text with the standard XML serializer.
    /// </summary>
    public static class GenericXmlSerializer
    {
        public static T ReadFromXmlString<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
