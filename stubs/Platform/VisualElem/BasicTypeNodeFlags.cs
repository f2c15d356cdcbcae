// Stand-in for the platform (declared from what its callers use): bit flags of a basic type node
// (its callers combine them with | and test them with &).
namespace PELTELOR.ElreVia.VisualElem
{
    [System.Flags]
    public enum BasicTypeNodeFlags
    {
        None = 0,
        VarInOut = 1,
        VarInput = 2,
        OutsideVariable = 4,
        IsTabOrderNode = 8,
        IsExpression = 16,
        IsDeclaration = 32
    }
}
