// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IPrecompileScope3 : IPrecompileScope2
    {
        bool FindDeclaration(object name, out IVariable property, out ISignature propContainer, out IPrecompileScope propContainingScope);

        ISignature FindSignatureLocal(object name);

        ISignature FindSignatureGlobal(object nameExpression, out string sLibraryName);
    }
}
