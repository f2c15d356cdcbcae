// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPrecompileScope3 : PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope2
    {
        bool FindDeclaration(object name, out PELTELOR.ElreVia.Core.LanguageModel.IVariable property, out PELTELOR.ElreVia.Core.LanguageModel.ISignature propContainer, out PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope propContainingScope);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignatureLocal(object name);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignatureGlobal(object nameExpression, out string sLibraryName);
    }
}
