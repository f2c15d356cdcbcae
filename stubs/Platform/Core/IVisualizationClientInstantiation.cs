// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiation
    {
        IVisualizationClientInstantiationInformation GetInstantiationInformation(object visualizationInstantiationStorage);

        void Initialize(object projectHandle, Guid gdVisuManager);
        PELTELOR.ElreVia.Core.Objects.IVisualizationInstantiationAvailableObjects GetCurrentlyAvailableObjects();
    }
}
