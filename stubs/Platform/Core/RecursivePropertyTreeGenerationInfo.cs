// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RecursivePropertyTreeGenerationInfo
    {
        public RecursivePropertyTreeGenerationInfo(IVisualElemTargetConstraint[] targetConstraints, IVisualElementIdentification5 veIdent)
        {
        }
        public bool Empty { get; set; }

        public bool IsHidden(object name, out bool bHideCompleteSubTree)
        {
            throw new NotImplementedException();
        }

        public void PopIfNeeded(object node)
        {
            throw new NotImplementedException();
        }

        public void PushIfNeeded(object node)
        {
            throw new NotImplementedException();
        }

        public string GetOverrideDescriptionIf(ITypeNode node)
        {
            throw new NotImplementedException();
        }
    }
}
