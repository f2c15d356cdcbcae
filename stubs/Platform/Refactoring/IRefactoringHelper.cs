// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper
    {
        bool PerformRefactoringForEmbeddedObjects(PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] arg2);

        bool CheckRefactoringSupportForEmbeddedObjects(System.Type operation, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] arg1);
    }
}
