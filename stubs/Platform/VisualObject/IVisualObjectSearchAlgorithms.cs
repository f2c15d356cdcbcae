// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms
    {
        string GetVisualizationPath(object projectHandle, object objectGuid);

        bool FindVisualization(string stPath, out int nProjectHandle, out Guid gdObject);
    }
}
