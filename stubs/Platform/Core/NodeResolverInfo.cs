// Stand-in for the platform (declared from what its callers use).
using System.Net;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class NodeResolverInfo
    {
        public NodeResolverInfo(IPAddress ip, ushort usPort, BlockDriverType type, BlockDriverFlags flags, string empty, IDeviceAddress deviceAddress, bool active)
        {
        }

        public NodeResolverInfo(string stDeviceName, IDeviceAddress address, bool active)
        {
        }
        public ushort Port { get; set; }

        public IPAddress IP { get; set; }

        public BlockDriverType BlockDriver { get; set; }

        public BlockDriverFlags BlockDriverFlags { get; set; }

        public string NodeName { get; set; }

        public ITargetDescription TargetDescription { get; set; }

        public object Address { get; set; }

        public string AddressString { get; set; }

        public bool IsActiveDevice { get; set; }
    }
}
