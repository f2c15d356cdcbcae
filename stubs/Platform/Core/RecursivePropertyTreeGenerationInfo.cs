// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RecursivePropertyTreeGenerationInfo
    {
        public RecursivePropertyTreeGenerationInfo(PELTELOR.ElreVia.VisualElem.IVisualElemTargetConstraint[] targetConstraints, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification5 veIdent)
        {
        }
        public bool Empty { get; set; }

        public bool IsHidden(object name, out bool bHideCompleteSubTree)
        {
            throw new System.NotImplementedException();
        }

        public void PopIfNeeded(object node)
        {
            throw new System.NotImplementedException();
        }

        public void PushIfNeeded(object node)
        {
            throw new System.NotImplementedException();
        }

        public string GetOverrideDescriptionIf(PELTELOR.ElreVia.VisualElem.ITypeNode node)
        {
            throw new System.NotImplementedException();
        }
    }
}
