// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderComponent
    {
        void SetUnit(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef arg0);
        void SetDescription(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef fmmu8);
    }
}
