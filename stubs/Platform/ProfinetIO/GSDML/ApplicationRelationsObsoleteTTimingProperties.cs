// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the send clocks and reduction ratios of an access point (the older place).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ApplicationRelationsObsoleteTTimingProperties
    {
        [XmlAttribute("SendClock")]
        public string SendClock { get; set; }

        [XmlAttribute("ReductionRatio")]
        public string ReductionRatio { get; set; }
    }
}
