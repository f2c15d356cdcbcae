using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// The element text becomes Value, and OnlyRedundantProject is read from an attribute on the
    /// same element.
    /// </summary>
    public class OemExcludedLanguage
    {
        /// <summary>
        /// If set, this is only applicable for redundant projects. 
        /// </summary>
        [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }

        /// <summary>
        /// Holds the language name from the element text; it stays empty when the element has no
        /// text.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
