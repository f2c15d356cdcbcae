// The type node of a component of the
// element's child elements list structure ("list.component").
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class StructureComponentVarTypeNode : LocalVarTypeNode
    {
        public StructureComponentVarTypeNode(IConverterContext converterContext, string stStructureVariable, IVariable component, long lCrcId)
            : base(converterContext, stStructureVariable + "." + (component.OrgName ?? component.Name), component, lCrcId)
        {
        }
    }
}
