// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum SelectorFlags
    {
        TopLevelSignaturesOnly,
        InstanceCalls,
        SubSignaturesOnly,
        UseStructuringNames,
        SignaturesSelectable,
        TestIfEmpty,
        StructuredView,
        IgnoreCurrentSignature
    }
}
