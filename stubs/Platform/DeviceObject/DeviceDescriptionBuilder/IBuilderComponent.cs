// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderComponent
    {
        void SetUnit(IBuilderStringRef unit);
        void SetDescription(IBuilderStringRef description);
    }
}
