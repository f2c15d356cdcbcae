// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameOperation : IRefactoringOperation
    {
        string OldName { get; }

        string NewName { get; }

        ISignature Signature { get; }
    }
}
