// Stand-in for the drive maker's Evsatro.Devices library: the data of an NX4000 bus expansion module
// as the parts read it (its slot and the rack it sits in).
namespace Evsatro.Devices.DeviceData.Modules
{
    public class NX4000Data
    {
        public int RackSlot { get; set; }

        public RackData Rack { get; set; }
    }
}
