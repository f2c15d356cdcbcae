// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO
{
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
