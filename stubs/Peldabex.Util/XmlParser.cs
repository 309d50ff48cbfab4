// Stand-in for the maker's utility library: reads an object from XML.
using System.IO;
using System.Xml.Serialization;

namespace Peldabex.Util
{
    public static class XmlParser
    {
        public static T Deserialize<T>(Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
