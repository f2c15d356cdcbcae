// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderModuleDevice : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector AddConnector(int nModuleType, string stInterface, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);
    }
}
