// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper
    {
        bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IEmbeddedObject[] arg2);

        bool CheckRefactoringSupportForEmbeddedObjects(Type operation, IEmbeddedObject[] arg1);
    }
}
