// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the I/O data of a submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class SubmoduleItemBaseTIOData
    {
        [XmlElement("Input")]
        public IODataT Input { get; set; }

        [XmlElement("Output")]
        public IODataT Output { get; set; }

        [XmlAttribute("IOPS_Length")]
        public uint IOPS_Length { get; set; } = 1;

        [XmlAttribute("IOCS_Length")]
        public uint IOCS_Length { get; set; } = 1;

        [XmlAttribute("F_IO_StructureDescVersion")]
        public string F_IO_StructureDescVersion { get; set; }

        [XmlAttribute("F_IO_StructureDescCRC")]
        public string F_IO_StructureDescCRC { get; set; }
    }
}
