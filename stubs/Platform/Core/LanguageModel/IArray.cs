// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArray
    {
        string BaseType { get; set; }

        string GetObjectCast(IConverterContext converterContext, TypeNodeTypeInformation arg1, string arg2);
    }
}
