using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// Represents a value in OEM file.
    /// </summary>
    public class OemValue
    {
        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default.</value>
        [XmlAttribute]
        public string Default { get; set; }

        /// <summary>
        /// Gets or sets the value. Value would be a marshal string divided by blank space with all acceptable values or null to mean free setting.
        /// </summary>
        /// <value>The value marshal string divided by blank space.</value>
        [XmlText]
        public string Value { get; set; }
    }
}
