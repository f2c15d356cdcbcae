// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum DirectVariableSize
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord,
        BIT,
        BYTE,
        WORD,
        DWORD,
        LWORD
    }
}
