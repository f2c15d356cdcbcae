// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): constant bytes of a parameter record.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ParameterRecordDataTConst
    {
        [XmlAttribute("Data")]
        public string Data { get; set; }

        [XmlAttribute("ByteOffset")]
        public uint ByteOffset { get; set; }
    }
}
