// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceModuleElements5 : PELTELOR.ElreVia.Utilities.IBuilderDeviceModuleElements4
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, uint uiStartSlotNumber);
    }
}
