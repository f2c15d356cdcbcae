// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataType
    {
        string GetObjectCast(IConverterContext converterContext, TypeNodeTypeInformation arg1, string arg2);

        object GetObjectVariable(IConverterContext converterContext, string arg1);

        string GetCode(IConverterContext converterContext);
        string Value { get; }
    }
}
