// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataType
    {
        string GetObjectCast(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode.TypeNodeTypeInformation arg1, string arg2);

        object GetObjectVariable(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, string arg1);

        string GetCode(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext);
        string Value { get; }
    }
}
