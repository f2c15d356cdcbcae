// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a submodule (its name, graphics and ids as a module has them).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class SubmoduleItemBaseT : ModuleItemT
    {
        [XmlElement("IOData")]
        public SubmoduleItemBaseTIOData IOData { get; set; }

        [XmlElement("RecordDataList")]
        public RecordDataListT RecordDataList { get; set; }

        [XmlAttribute("SubmoduleIdentNumber")]
        public string SubmoduleIdentNumber { get; set; }

        [XmlAttribute("API")]
        public uint API { get; set; }

        [XmlAttribute("PROFIsafeSupported")]
        public bool PROFIsafeSupported { get; set; }
    }
}
