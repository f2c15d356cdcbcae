// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceModuleElements
    {
        IBuilderVarAdapter CreateVarAdapter();

        IBuilderSlotAdapter CreateSlotAdapter(int arg0, bool arg1);
    }
}
