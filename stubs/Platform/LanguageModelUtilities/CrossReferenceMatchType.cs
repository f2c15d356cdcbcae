// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public enum CrossReferenceMatchType
    {
        ShadowedText,
        TextAndSemantic,
        Declaration,
        Name,
        Variable,
        ExactMatchInScripts,
        Code,
        WordMatch,
        WholeLine,
        CODE,
        sameValue,
        nameMatch,
        Identifier
    }
}
