// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUtilities2 : PELTELOR.ElreVia.Core.LanguageModel.IUtilities
    {
        string GetDataType(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.Core.LanguageModel.IVariable itVariable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);

        bool IsExplicitlyOverridenDatatype(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.Core.LanguageModel.IVariable itVariable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);
    }
}
