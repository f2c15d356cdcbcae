// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderSlotAdapter : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter
    {
        void SetModuleList(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList moduleList);
    }
}
