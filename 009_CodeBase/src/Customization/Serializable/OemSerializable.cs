/*
 * XML model of the customization document, with the root element named OEMCustomization. Each
 * property maps one child element, and the serializer leaves a property null when its element is
 * absent from the input.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlRoot("OEMCustomization")]
    public class OemSerializable
    {
        public OemProfiles Profiles { get; set; }

        /// <summary>
        /// Serialized as a Strings element that wraps one String element per entry.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        [XmlArray("Strings")]
        [XmlArrayItem("String")]
        public OemString[] Strings { get; set; }

        public OemConfigurations Configurations { get; set; }

        public OemUserPermissions UserPermissions { get; set; }

        public OemNJCompatibleModules NJCompatibleModules { get; set; }

        public OemProfibus Profibus { get; set; }

        public OemWizard Wizard { get; set; }
    }
}
