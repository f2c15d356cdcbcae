// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum FindSubelementsFlags
    {
        IncludeMethodsAndActions,
        ExcludeEnumerationValues,
        AccessPath,
        NoParameters,
        Recursive,
        IncludeCanonicalNames,
        JumpIntoOverridden,
        Instances,
        Dereference,
        IncludeConstants,
        IncludeLocales,
        IncludeOutputs,
        Enumeration,
        matchCase,
        includeParent,
        IncludeVariables,
        IncludeProperties,
        IncludeMethods,
        IncludeUserKeywords,
        KeepImplicits
    }
}
