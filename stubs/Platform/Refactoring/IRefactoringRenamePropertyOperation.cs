// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenamePropertyOperation
    {
        object NewName { get; }

        string OldName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Setter { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Getter { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
