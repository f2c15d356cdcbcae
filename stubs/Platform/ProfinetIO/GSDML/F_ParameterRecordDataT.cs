// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the F-parameter record of a PROFIsafe submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class F_ParameterRecordDataT
    {
        [XmlAttribute("F_ParamDescCRC")]
        public ushort F_ParamDescCRC { get; set; }

        [XmlAttribute("Index")]
        public ushort Index { get; set; }

        [XmlAttribute("TransferSequence")]
        public ushort TransferSequence { get; set; }
    }
}
