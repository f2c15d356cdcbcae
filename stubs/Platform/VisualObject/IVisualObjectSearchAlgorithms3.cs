// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms3 : IVisualObjectSearchAlgorithms2
    {

        string GetObjectPathWithContext(object projectHandle, object objectGuid, object handle, Guid appContext);
    }
}
