// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualInformationService
    {
        bool UsesIntegratedVisualization(int projectHandle, Guid objectGuid);
    }
}
