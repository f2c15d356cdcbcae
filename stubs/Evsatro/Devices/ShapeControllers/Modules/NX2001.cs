// Stand-in for the drive maker's Evsatro.Devices library: the NX2001 module's shape controller, of
// which the parts read only the device identification (the HX modules' "074B" vendor prefix and
// the module's name).
namespace Evsatro.Devices.ShapeControllers.Modules
{
    public class NX2001
    {
        public static string DeviceIdentificationId
        {
            get { return "074B NX2001"; }
        }
    }
}
