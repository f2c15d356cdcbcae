// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the texts of the description: the primary language and the others.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ApplicationProcessTExternalTextList
    {
        [XmlArray("PrimaryLanguage")]
        [XmlArrayItem("Text")]
        public ExternalTextT[] PrimaryLanguage { get; set; }

        [XmlElement("Language")]
        public LanguageT[] Language { get; set; }
    }
}
