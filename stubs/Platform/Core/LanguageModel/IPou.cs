// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPou
    {
        string GetObjectCast(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode.TypeNodeTypeInformation arg1, string arg2);
    }
}
