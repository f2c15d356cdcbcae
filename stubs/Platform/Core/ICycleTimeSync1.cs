// Stand-in for the platform (declared from what its callers use): a distributed clock time of an
// ESI operation mode, read by the XmlSerializer (the time as text, its factor as attribute).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Core
{
    public class ICycleTimeSync1
    {
        [XmlText]
        public int Value { get; set; }

        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }
    }
}
