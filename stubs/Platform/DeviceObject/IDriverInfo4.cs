// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo4 : PELTELOR.ElreVia.Core.IDriverInfo3
    {
        System.Guid IoApplication { get; }
    }
}
