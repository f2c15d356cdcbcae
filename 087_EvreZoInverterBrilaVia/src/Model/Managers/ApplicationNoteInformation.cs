// The application notes file (ApplicationNoteInformation.xml): its ApplicationNote items.
using System.Xml.Serialization;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    [XmlRoot("ApplicationNoteInformation")]
    public class ApplicationNoteInformation
    {
        [XmlElement("ApplicationNote")]
        public ApplicationNote[] Items { get; set; }
    }
}
