// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRemoveVariableOperation
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
