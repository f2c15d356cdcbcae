// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStruct
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] GetStructureComponents(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext);
    }
}
