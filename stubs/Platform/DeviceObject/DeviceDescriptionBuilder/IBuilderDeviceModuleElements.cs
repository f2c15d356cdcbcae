// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceModuleElements
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderVarAdapter CreateVarAdapter();

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter CreateSlotAdapter(int arg0, bool arg1);
    }
}
