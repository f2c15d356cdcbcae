// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class StandardDtmCommands
    {
        public static object GetDeviceData { get; set; }

        public static object SetDeviceData { get; set; }
    }
}
