// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the data types of I/O data items.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public enum DataItemTypeEnumT
    {
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        Float32,
        Float64,
        VisibleString,
        OctetString,
        F_MessageTrailer4Byte,
        F_MessageTrailer5Byte,
        [XmlEnum("Unsigned8+Unsigned8")]
        Unsigned8Unsigned8,
        [XmlEnum("Float32+Unsigned8")]
        Float32Unsigned8,
        [XmlEnum("Float32+Status8")]
        Float32Status8,
        Date,
        [XmlEnum("TimeOfDay with date indication")]
        TimeOfDaywithdateindication,
        [XmlEnum("TimeOfDay without date indication")]
        TimeOfDaywithoutdateindication,
        [XmlEnum("TimeDifference with date indication")]
        TimeDifferencewithdateindication,
        [XmlEnum("TimeDifference without date indication")]
        TimeDifferencewithoutdateindication,
        NetworkTime,
        NetworkTimeDifference
    }
}
