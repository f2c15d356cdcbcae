// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameSignatureOperation : IRefactoringOperation
    {
        ISignature Signature { get; }
    }
}
