// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RackDataBase
    {
        public bool HasConnectedDevices { get; set; }

        public System.Collections.IEnumerable GetDeviceList()
        {
            throw new System.NotImplementedException();
        }
    }
}
