// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class DiffViewManager
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }
    }
}
