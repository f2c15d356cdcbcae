// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public enum AutomaticRefactoringQueryResult
    {
        AutomaticRefactoringQueryResult_Proceed,
        WasNotChecked,
        Succeeded,
        Continue
    }
}
