// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper3 : PELTELOR.ElreVia.Refactoring.IRefactoringHelper2
    {
        bool PerformStandardOperationForTextSnippet(PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, System.Guid objectGuid, long position, ref string stPositionY);

        bool PerformStandardOperationForTextDocument(PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, object objectGuid, PELTELOR.ElreVia.TextDocument.ITextDocument textDocument);

        bool SupportsStandardOperationForText(System.Type operation);

        PELTELOR.ElreVia.Refactoring.ICrossRefCollection CreateCrossRefCollection(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode[] arg0, object arg1);
    }
}
