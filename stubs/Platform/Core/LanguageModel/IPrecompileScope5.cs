// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope5 : PELTELOR.ElreVia.Utilities.IPrecompileScope4
    {
        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo[] GetIdentifierInfo(string expression);

        bool FindDeclaration(object name, out PELTELOR.ElreVia.Core.LanguageModel.IVariable var, out PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, out PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope scp);

        object FindSignatureGlobal(object baseExpression);
    }
}
