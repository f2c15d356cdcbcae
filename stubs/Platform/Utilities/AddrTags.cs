// Stand-in for the platform's tag ids of AddrTags (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Utilities
{
    public enum AddrTags : ushort
    {
        AddrParameter = 0x01,
        AddrDeRef = 0x81,
        AddrOffset = 0x02,
        AddrRelativeToSFB = 0x03,
        AddrRelative = 0x04,
        AddrFunctionWrite = 0x82,
        AddrFunctionData = 0x05,
        AddrFunctionWriteParaList = 0x83,
        AddrConstInteger = 0x06,
        AddrFunctionWriteParaListOffset = 0x07,
        AddrOperator = 0x84,
        AddrOpCode = 0x08,
        AddrArrayInd = 0x85,
        AddrAccBoundIndexes = 0x09,
        AddrAccBoundIndex = 0x0A,
        AddrAccIndex = 0x86,
        AddrBaseInd = 0x87,
        AddrInitialValue = 0x0B
    }
}
