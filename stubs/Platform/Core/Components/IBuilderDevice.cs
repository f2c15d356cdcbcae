// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderDevice
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule CreateModuleDevice(string moduleName);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList CreateModuleList(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule module);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter CreateSlotAdapter(int count, bool arg1);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderVarAdapter CreateVarAdapter();

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFixedAdapter CreateFixedAdapter(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList moduleList);
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector AddConnector(int nModuleType, string stInterface, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);
    }
}
