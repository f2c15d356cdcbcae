// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo6 : PELTELOR.ElreVia.Core.IDriverInfo5
    {
    }
}
