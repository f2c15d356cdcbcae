// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum TargetByteOrder
    {
        BigEndian,
        LittleEndian,
        ByteOrder2,
        ByteOrder1,
        NetworkByteOrder,
        MotorolaByteOrder
    }
}
