// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the data types of the values of a record.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public enum RefTypeEnumT
    {
        Bit,
        BitArea,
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
        [XmlEnum("TimeDifference without date indication")]
        TimeDifferencewithoutdateindication,
        NetworkTimeDifference,
        Date,
        [XmlEnum("TimeOfDay with date indication")]
        TimeOfDaywithdateindication,
        [XmlEnum("TimeOfDay without date indication")]
        TimeOfDaywithoutdateindication,
        NetworkTime,
        [XmlEnum("TimeDifference with date indication")]
        TimeDifferencewithdateindication,
        VisibleString,
        OctetString
    }
}
