// Stand-in for the platform's recursive property tree generation info: the rules by which an
// element's identification or the target constraints hide members of nested structures, or give
// them other descriptions, while the property tree is built. The stand-in knows no such rules: it
// is empty, hides nothing and overrides no description.
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RecursivePropertyTreeGenerationInfo
    {
        public RecursivePropertyTreeGenerationInfo(IVisualElemTargetConstraint[] targetConstraints, IVisualElementIdentification5 veIdent)
        {
            Empty = true;
        }

        public bool Empty { get; set; }

        public bool IsHidden(object name, out bool bHideCompleteSubTree)
        {
            bHideCompleteSubTree = false;
            return false;
        }

        public void PopIfNeeded(object node)
        {
        }

        public void PushIfNeeded(object node)
        {
        }

        public string GetOverrideDescriptionIf(ITypeNode node)
        {
            return null;
        }
    }
}
