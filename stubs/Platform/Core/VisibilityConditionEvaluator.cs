// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisibilityConditionEvaluator
    {
        public VisibilityConditionEvaluator(object arg0, PELTELOR.ElreVia.VisualElem.ITypeNode node, PELTELOR.ElreVia.VisualElem.ITypeNodeTree descriptionTree, bool bTargetVisuLight, int nProjectHandle, System.Guid owningObjectGuid)
        {
        }
        public bool IsVisible(out bool bHideCompleteSubTree)
        {
            throw new System.NotImplementedException();
        }
    }
}
