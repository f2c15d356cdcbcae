// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum AddrTags
    {
        AddrParameter,
        AddrDeRef,
        AddrOffset,
        AddrRelativeToSFB,
        AddrRelative,
        AddrFunctionWrite,
        AddrFunctionData,
        AddrFunctionWriteParaList,
        AddrConstInteger,
        AddrFunctionWriteParaListOffset,
        AddrOperator,
        AddrOpCode,
        AddrArrayInd,
        AddrAccBoundIndexes,
        AddrAccBoundIndex,
        AddrAccIndex,
        AddrBaseInd,
        AddrInitialValue
    }
}
