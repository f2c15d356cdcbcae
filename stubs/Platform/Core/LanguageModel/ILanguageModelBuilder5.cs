// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder5 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder4
    {
        PELTELOR.ElreVia.Core.LanguageModel.IStatement ParseInterfaceSnippet(string arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement CreateSequenceStatement(object arg0);

        object CreateGlobVarlist(string dUMMY_SIGNATURE_NAME, object objectGuid);

        object CreateLanguageModel(object nsGuid, object poGuid, object objectGuid, string empty);

        PELTELOR.ElreVia.Core.LanguageModel.IType CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass lREAL);
    }
}
