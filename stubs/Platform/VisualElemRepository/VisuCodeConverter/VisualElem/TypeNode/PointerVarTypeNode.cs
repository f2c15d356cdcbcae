// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class PointerVarTypeNode
    {
        public PointerVarTypeNode(IConverterContext converterContext, IVar varInputVariable, long arg2)
        {
        }
    }
}
