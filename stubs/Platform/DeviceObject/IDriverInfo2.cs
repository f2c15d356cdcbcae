// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo2 : PELTELOR.ElreVia.DeviceObject.IDriverInfo
    {
        System.Guid IoApplication { get; }

        long GetPositionId(int arg0);
    }
}
