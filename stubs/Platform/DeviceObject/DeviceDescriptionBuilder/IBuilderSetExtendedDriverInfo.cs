// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderSetExtendedDriverInfo
    {
        IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);
    }
}
