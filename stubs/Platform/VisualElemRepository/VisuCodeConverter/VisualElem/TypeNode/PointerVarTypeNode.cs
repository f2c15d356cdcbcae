// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class PointerVarTypeNode
    {
        public PointerVarTypeNode(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.Composer.IVar varInputVariable, long arg2)
        {
        }
    }
}
