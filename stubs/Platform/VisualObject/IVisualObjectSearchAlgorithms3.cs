// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms3 : IVisualObjectSearchAlgorithms2
    {
        bool FindVisualization(string referencedVisualization, int projectHandle, Guid objectGuid, out int iProject, out Guid gdObject);

        object GetVisualizationPathWithContext(object projectHandle, object objectGuid, int projectHandle2, Guid applicationGuid);

        string GetObjectPathWithContext(object projectHandle, object objectGuid, object handle, Guid appContext);
    }
}
