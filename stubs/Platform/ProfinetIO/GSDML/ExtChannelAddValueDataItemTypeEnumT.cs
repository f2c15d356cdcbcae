// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the data types of additional diagnosis values.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public enum ExtChannelAddValueDataItemTypeEnumT
    {
        Integer8,
        Unsigned8,
        Integer16,
        Unsigned16,
        Integer32,
        Unsigned32,
        Float32
    }
}
