// An item of the application notes file: the note's file, folder (below the notes' root) and texts.
using System.Xml.Serialization;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class ApplicationNote
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("fileName")]
        public string FileName { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("folder")]
        public string Folder { get; set; }

        [XmlAttribute("topic")]
        public string Topic { get; set; }
    }
}
