// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationReferenceSearcher2 : IVisualizationReferenceSearcher
    {
        IVisualObjectId[] GetReferencedVisualizations(int nProjectHandleVisuMan, Guid appGuid, int nStartProjectHandle, Guid startVisuGuid, bool arg4);
    }
}
