// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter7 : PELTELOR.ElreVia.Core.IParameter6
    {
    }
}
