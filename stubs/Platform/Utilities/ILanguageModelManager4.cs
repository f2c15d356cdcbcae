// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ILanguageModelManager4 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager3
    {
        object GetBaseSignature { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid gdApp);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2[] GetAllMethods(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 m_sig);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IVariable> GetAllVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 userDefdSignature);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature2> GetAllInterfaces(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 sig);
    }
}
