// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a parameter of a parameter record with its default and allowed values.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class RecordDataRefT : ValueItemReferenceT
    {
        [XmlAttribute("DefaultValue")]
        public string DefaultValue { get; set; }

        [XmlAttribute("AllowedValues")]
        public string AllowedValues { get; set; }

        [XmlAttribute("Changeable")]
        public bool Changeable { get; set; } = true;

        [XmlAttribute("Visible")]
        public bool Visible { get; set; } = true;
    }
}
