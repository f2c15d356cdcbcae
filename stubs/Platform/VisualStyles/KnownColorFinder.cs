// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public class KnownColorFinder
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }
    }
}
