// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class StructureComponentVarTypeNode
    {
        public StructureComponentVarTypeNode(IConverterContext converterContext, string stVarChildElementsListName, IVariable arg2, long nCompleteIdNumber)
        {
        }
    }
}
