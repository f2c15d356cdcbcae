// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class IdRange
    {
        [XmlAttribute("start_id")]
        public long StartID { get; set; }

        [XmlAttribute("end_id")]
        public long EndID { get; set; }
    }
}
