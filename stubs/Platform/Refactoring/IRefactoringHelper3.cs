// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper3 : IRefactoringHelper2
    {
        bool PerformStandardOperationForTextSnippet(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, long position, ref string stPositionY);

        bool PerformStandardOperationForTextDocument(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, object objectGuid, ITextDocument textDocument);

        bool SupportsStandardOperationForText(Type operation);

        ICrossRefCollection CreateCrossRefCollection(ICrossReferenceNode[] arg0, object arg1);
    }
}
