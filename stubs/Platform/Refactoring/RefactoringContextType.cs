// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public enum RefactoringContextType
    {
        none,
        declIdentifier,
        SignatureID,
        Undefined,
        RecipeDefinition,
        None
    }
}
