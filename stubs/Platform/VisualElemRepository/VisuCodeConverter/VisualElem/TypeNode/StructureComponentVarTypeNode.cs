// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class StructureComponentVarTypeNode
    {
        public StructureComponentVarTypeNode(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, string stVarChildElementsListName, PELTELOR.ElreVia.Core.LanguageModel.IVariable arg2, long nCompleteIdNumber)
        {
        }
    }
}
