// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDriverInfo5 : PELTELOR.ElreVia.DeviceObject.IDriverInfo4
    {
        System.Guid IoApplication { get; }
    }
}
