// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Adds the refactoring operations that follow from those already collected.
    /// </summary>
    public interface IProvideDependentRefactorings
    {
        void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args);
    }
}
