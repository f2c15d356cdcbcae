// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder5 : ILanguageModelBuilder4
    {
        IStatement ParseInterfaceSnippet(string arg0, bool arg1);

        object CreateGlobVarlist(string dUMMY_SIGNATURE_NAME, object objectGuid);

        object CreateLanguageModel(object nsGuid, object poGuid, object objectGuid, string empty);
    }
}
