/*
 * XML-bound language entry: element text is the value, attribute flags redundant-only use.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemIncludedLanguage
    {
        [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
