// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class MappingParameter
    {
        private IdRange _inputs = new IdRange();
        private IdRange _outputs = new IdRange();

        [XmlElement(ElementName = "inputs")]
        public IdRange Inputs { get { return _inputs; } set { _inputs = value; } }

        [XmlElement(ElementName = "outputs")]
        public IdRange Outputs { get { return _outputs; } set { _outputs = value; } }
    }
}
