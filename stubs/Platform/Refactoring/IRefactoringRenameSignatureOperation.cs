// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameSignatureOperation
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
