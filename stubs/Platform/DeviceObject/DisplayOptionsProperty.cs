// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class DisplayOptionsProperty
    {
        public static object TransparentColor { get; set; }
    }
}
