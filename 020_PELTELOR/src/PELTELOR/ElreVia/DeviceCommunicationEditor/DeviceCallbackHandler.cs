using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Receives each device that a scan or resolve of a gateway node reports.</summary>
	public delegate void DeviceCallbackHandler(ITargetDescription devDesc, GatewayNetworkNode gwNode);
}
