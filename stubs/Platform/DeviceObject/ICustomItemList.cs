// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICustomItemList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.ICustomItem>
    {
    }
}
