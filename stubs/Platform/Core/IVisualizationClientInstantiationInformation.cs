// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiationInformation
    {
        ICollection<IVisualObjectId> GetActiveVisualizationsForClient(object projectHandle, object objectGuid);
    }
}
