/*
 * Wizard settings read from XML: bus expansion flag, module ID, I/O family names and two module
 * lists.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemWizard
    {
        public bool NeedBusExpension { get; set; }

        public string BusExpensionModuleId { get; set; }

        [XmlArray("IOFamily")]
        [XmlArrayItem("Family")]
        public string[] IOFamily { get; set; }

        /// <summary>
        /// Modules and Modules1 are separate lists, each item an OemWizardModule.
        /// </summary>
        [XmlArray("Modules")]
        [XmlArrayItem("Module")]
        public OemWizardModule[] Modules { get; set; }

        [XmlArray("Modules1")]
        [XmlArrayItem("Module")]
        public OemWizardModule[] Modules1 { get; set; }
    }
}
