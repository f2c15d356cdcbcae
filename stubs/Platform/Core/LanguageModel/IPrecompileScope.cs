// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope
    {
        bool FindDeclaration(string arg0, out PELTELOR.ElreVia.Core.LanguageModel.IVariable var, out PELTELOR.ElreVia.Core.LanguageModel.ISignature sig, out PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope scope);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignatureGlobal(string name);

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo[] GetAllDeclarations();
        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignatureLocal(string stName);
    }
}
