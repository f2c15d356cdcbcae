// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringService
    {
        PELTELOR.ElreVia.Refactoring.IRefactoringHelper Helper { get; }

        PELTELOR.ElreVia.Refactoring.IFactories Factories { get; }

        PELTELOR.ElreVia.Refactoring.IAutomaticRefactoringHelper AutomaticRefactoringHelper { get; }
        event System.EventHandler<PELTELOR.ElreVia.Refactoring.RefactoringCommittedEventArgs> RefactoringCommitted;
    }
}
