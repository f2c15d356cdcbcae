// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// One step of a refactoring (rename, add or remove a variable, ...).
    /// </summary>
    public interface IRefactoringOperation
    {
    }
}
