// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class VisibilityConditionEvaluator
    {
        public VisibilityConditionEvaluator(object arg0, ITypeNode node, ITypeNodeTree descriptionTree, bool bTargetVisuLight, int nProjectHandle, Guid owningObjectGuid)
        {
        }
        public bool IsVisible(out bool bHideCompleteSubTree)
        {
            throw new NotImplementedException();
        }
    }
}
