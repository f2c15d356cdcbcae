// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameOperation
    {
        string OldName { get; }

        string NewName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
