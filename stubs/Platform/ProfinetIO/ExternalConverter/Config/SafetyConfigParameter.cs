// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class SafetyConfigParameter
    {
        private List<Component> _components = new List<Component>();

        [XmlAttribute("paramID")]
        public int ParamID { get; set; }

        [XmlElement(ElementName = "component")]
        public List<Component> Components { get { return _components; } set { _components = value; } }
    }
}
