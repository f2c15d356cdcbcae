// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum VariablePositionInfo
    {
        Type,
        Name,
        Lower,
        Upper,
        Mapping,
        LowerBound,
        UpperBound,
        VarName,
        MinBoundary,
        MaxBoundary,
        NameDecl
    }
}
