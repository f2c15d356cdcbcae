// Stand-in for the platform (declared from what its callers use).
// The parts name the answer that lets a rename go on in three ways; those are one value.
namespace PELTELOR.ElreVia.Refactoring
{
    public enum AutomaticRefactoringQueryResult
    {
        Succeeded,
        WasNotChecked,
        Continue = Succeeded,
        AutomaticRefactoringQueryResult_Proceed = Succeeded
    }
}
