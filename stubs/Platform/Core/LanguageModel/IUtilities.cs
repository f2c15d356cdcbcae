// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUtilities
    {
        string GetDataType(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.Core.LanguageModel.IVariable itVariable);

        bool IsExplicitlyOverridenDatatype(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.Core.LanguageModel.IVariable itVariable);
        object GetFullyQualified(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, string arg1, string arg2);

        string GetGlobalContextParameter(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, bool arg1);

        object GetGlobalContextParameterDeclaration(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, bool arg1);

        void AddGlobalContextParameter(System.Text.StringBuilder sbParameters, PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, bool arg2);
    }
}
