// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope
    {
        bool FindDeclaration(string name, out IVariable var, out ISignature sig, out IPrecompileScope scope);

        ISignature FindSignatureGlobal(string name);

        IIdentifierInfo[] GetAllDeclarations();
        ISignature FindSignatureLocal(string stName);
    }
}
