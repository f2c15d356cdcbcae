// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the parameter records of a submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class RecordDataListT
    {
        [XmlElement("ParameterRecordDataItem")]
        public ParameterRecordDataT[] ParameterRecordDataItem { get; set; }

        [XmlElement("F_ParameterRecordDataItem")]
        public F_ParameterRecordDataT F_ParameterRecordDataItem { get; set; }
    }
}
