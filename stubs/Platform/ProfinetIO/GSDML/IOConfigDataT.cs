// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the I/O data limits of an access point.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IOConfigDataT
    {
        [XmlAttribute("MaxInputLength")]
        public ushort MaxInputLength { get; set; }

        [XmlAttribute("MaxOutputLength")]
        public ushort MaxOutputLength { get; set; }

        [XmlAttribute("MaxDataLength")]
        public ushort MaxDataLength { get; set; }

        [XmlIgnore]
        public bool MaxDataLengthSpecified { get; set; }
    }
}
