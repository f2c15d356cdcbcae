using System.Net;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// How a node of the network tree is to be found again: through a block driver (its IP
	/// address and port), or by its node name and address; whether it is the active device.
	/// </summary>
	public class NodeResolverInfo
	{
		public NodeResolverInfo(IPAddress ip, ushort usPort, BlockDriverType type, BlockDriverFlags flags, string stNodeName, IDeviceAddress address, bool bActive)
		{
			IP = ip;
			Port = usPort;
			BlockDriver = type;
			BlockDriverFlags = flags;
			NodeName = stNodeName;
			Address = address;
			IsActiveDevice = bActive;
		}

		public NodeResolverInfo(string stNodeName, IDeviceAddress address, bool bActive)
		{
			NodeName = stNodeName;
			Address = address;
			IsActiveDevice = bActive;
		}

		public ushort Port { get; set; }

		public IPAddress IP { get; set; }

		public BlockDriverType BlockDriver { get; set; }

		public BlockDriverFlags BlockDriverFlags { get; set; }

		public string NodeName { get; set; }

		public ITargetDescription TargetDescription { get; set; }

		public IDeviceAddress Address { get; set; }

		public string AddressString
		{
			get { return Address == null ? string.Empty : Address.ToString(); }
		}

		public bool IsActiveDevice { get; set; }
	}
}
