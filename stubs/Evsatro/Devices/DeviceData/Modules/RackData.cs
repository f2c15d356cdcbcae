// Stand-in for the drive maker's Evsatro.Devices library: a rack's data, of which the parts read its
// number of slots.
namespace Evsatro.Devices.DeviceData.Modules
{
    public class RackData
    {
        public int TotalSlots { get; set; }
    }
}
