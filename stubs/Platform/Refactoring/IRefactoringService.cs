// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringService
    {
        IRefactoringHelper Helper { get; }

        IRefactoringFactories Factories { get; }

        IAutomaticRefactoringHelper AutomaticRefactoringHelper { get; }
        event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;

        event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;
    }
}
