// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationNode4 : IVisualizationNode3
    {
        IVisualizationNode4 GetDuplicateWithRecentChildren(int nProjectHandleContext, Guid gdAppContext);
    }
}
