// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceModuleElements5 : IBuilderDeviceModuleElements4
    {
        IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, uint uiStartSlotNumber);
    }
}
