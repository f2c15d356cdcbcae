// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public enum RefTypeEnumT
    {
        BitArea,
        Bit,
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        TimeDifferencewithoutdateindication,
        NetworkTimeDifference,
        Date,
        TimeOfDaywithdateindication,
        TimeOfDaywithoutdateindication,
        NetworkTime,
        TimeDifferencewithdateindication,
        Float32,
        Float64,
        VisibleString,
        OctetString
    }
}
