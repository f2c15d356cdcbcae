// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenamePropertyOperation : IRefactoringOperation
    {
        string NewName { get; }

        string OldName { get; }

        ISignature Setter { get; }

        ISignature Getter { get; }

        ISignature Signature { get; }
    }
}
