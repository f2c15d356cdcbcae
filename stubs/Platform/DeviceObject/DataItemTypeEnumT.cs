// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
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
        F_MessageTrailer4Byte,
        F_MessageTrailer5Byte,
        Unsigned8Unsigned8,
        Float32Unsigned8,
        Float32Status8,
        Date,
        TimeOfDaywithdateindication,
        TimeOfDaywithoutdateindication,
        TimeDifferencewithdateindication,
        TimeDifferencewithoutdateindication,
        OctetString,
        NetworkTime,
        NetworkTimeDifference
    }
}
