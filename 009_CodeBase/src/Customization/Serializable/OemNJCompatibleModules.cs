/*
 * Deserializes the NJCompatibles list, reading each module element as one string.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemNJCompatibleModules
    {
        [XmlArray("NJCompatibles")]
        [XmlArrayItem("module")]
        public string[] CompatibleModules { get; set; }
    }
}
