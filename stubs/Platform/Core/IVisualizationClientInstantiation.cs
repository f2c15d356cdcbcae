// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiation
    {
        PELTELOR.ElreVia.Core.IVisualizationClientInstantiationInformation GetInstantiationInformation(object visualizationInstantiationStorage);

        void Initialize(object projectHandle, System.Guid gdVisuManager);
    }
}
