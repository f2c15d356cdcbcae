// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface ISupportRefactoring
    {
        bool Supports(Type operation);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences);
    }
}
