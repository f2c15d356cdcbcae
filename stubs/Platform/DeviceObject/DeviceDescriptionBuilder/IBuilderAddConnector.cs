// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddConnector
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector AddConnector(int nModuleType, string stInterface, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);
    }
}
