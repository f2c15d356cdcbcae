using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// Each Profile child element maps straight into the array with no wrapper element; the array
    /// is null when none is present.
    /// </summary>
    [XmlType("Profiles")]
    public class OemProfiles
    {
        /// <summary>
        /// Collection of available visual elements.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        [XmlElement("Profile")]
        public OemProfile[] Profiles { get; set; }

        /// <summary>
        /// Vizu profile to be used in remote communication.
        /// </summary>
        [XmlAttribute]
        public string RedundantProfile { get; set; }

        /// <summary>
        /// Defines the default profile on which wizard will be created
        /// </summary>
        [XmlAttribute]
        public string DefaultWizardProfile { get; set; }

        /// <summary>
        /// Profile that defines free license
        /// </summary>
        [XmlAttribute]
        public string FreeProfile { get; set; }
    }
}
