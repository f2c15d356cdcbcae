// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the real time class of an interface.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public enum RT_ClassEnumT
    {
        Class1,
        Class2,
        Class3
    }
}
