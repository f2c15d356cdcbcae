// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a value list: the texts of the values of a parameter.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ValueItemT : ObjectT
    {
        [XmlElement("Help")]
        public ExternalTextRefT Help { get; set; }

        [XmlArray("Assignments")]
        [XmlArrayItem("Assign")]
        public ValueAssignmentsTAssign[] Assignments { get; set; }
    }
}
