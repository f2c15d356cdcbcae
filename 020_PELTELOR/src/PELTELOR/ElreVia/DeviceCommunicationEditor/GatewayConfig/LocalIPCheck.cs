using System;
using System.Net;
using System.Net.NetworkInformation;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// Tells whether an address names this machine: a loopback address, "localhost", or an
	/// address of one of its network interfaces.
	/// </summary>
	internal class LocalIPCheck
	{
		public bool CheckLocalIP(string address)
		{
			if (string.IsNullOrEmpty(address))
				return false;
			if (string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase))
				return true;
			IPAddress ip;
			if (!IPAddress.TryParse(address, out ip))
				return false;
			if (IPAddress.IsLoopback(ip))
				return true;
			foreach (NetworkInterface iface in NetworkInterface.GetAllNetworkInterfaces())
			{
				foreach (UnicastIPAddressInformation info in iface.GetIPProperties().UnicastAddresses)
				{
					if (info.Address.Equals(ip))
						return true;
				}
			}
			return false;
		}
	}
}
