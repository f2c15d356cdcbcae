// Stand-in for the extensions of Seldelio.Common.SerializationExtensions (the drive maker's
// library): reads an object of a type from its XML element with the XML serializer.
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Seldelio.Common.SerializationExtensions
{
    public static class XElementSerializationExtensions
    {
        public static T Deserialize<T>(this XElement element)
        {
            using (var reader = element.CreateReader())
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
