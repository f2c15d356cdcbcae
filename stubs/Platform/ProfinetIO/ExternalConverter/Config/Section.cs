// Stand-in for the PROFINET external converter's safety configuration (the XML that a safety
// device carries in its DeviceInfo.Custom), written from its callers in 025.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class Section
    {
        [XmlAttribute("bit_offset")]
        public uint Offset { get; set; }

        [XmlAttribute("bit_length")]
        public uint Length { get; set; }
    }
}
