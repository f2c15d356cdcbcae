// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum ByteOrder
    {
        IntelOrder,
        LittleEndian,
        Motorola,
        Intel,
        BigEndian,
        MotorolaOrder,
        SystemDefault,
        NoArrangeMotorolaByteOrder,
        ArrangeMotorolaByteOrder,
        Default
    }
}
