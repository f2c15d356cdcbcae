// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NodeResolverInfo
    {
        public NodeResolverInfo(System.Net.IPAddress ip, ushort usPort, PELTELOR.ElreVia.Core.Online.BlockDriverType type, PELTELOR.ElreVia.Core.BlockDriverFlags flags, string empty, PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress, bool active)
        {
        }

        public NodeResolverInfo(string stDeviceName, PELTELOR.ElreVia.Core.Online.IDeviceAddress address, bool active)
        {
        }
        public ushort Port { get; set; }

        public System.Net.IPAddress IP { get; set; }

        public PELTELOR.ElreVia.Core.Online.BlockDriverType BlockDriver { get; set; }

        public PELTELOR.ElreVia.Core.BlockDriverFlags BlockDriverFlags { get; set; }

        public string NodeName { get; set; }

        public PELTELOR.ElreVia.Core.Online.ITargetDescription TargetDescription { get; set; }

        public object Address { get; set; }

        public string AddressString { get; set; }

        public bool IsActiveDevice { get; set; }
    }
}
