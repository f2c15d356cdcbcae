// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class Component
    {
        private List<Section> _sections = new List<Section>();

        [XmlAttribute("path")]
        public string Path { get; set; }

        [XmlElement(ElementName = "param_section")]
        public List<Section> Sections { get { return _sections; } set { _sections = value; } }
    }
}
