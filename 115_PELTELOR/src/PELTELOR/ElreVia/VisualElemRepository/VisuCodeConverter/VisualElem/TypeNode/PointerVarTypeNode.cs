// The type node of the element's input
// function block variable, which the generated code reaches through a pointer.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class PointerVarTypeNode : LocalVarTypeNode
    {
        public PointerVarTypeNode(IConverterContext converterContext, IVar var, long lCrcId)
            : base(converterContext, var.Name, var.Var, lCrcId)
        {
        }
    }
}
