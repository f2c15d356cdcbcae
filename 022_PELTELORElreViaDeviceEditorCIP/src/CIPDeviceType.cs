namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// The kind of a CIP device: a DeviceNet or an EtherNet/IP node.
	/// </summary>
	public enum CIPDeviceType
	{
		DEVICENET,
		ETHERNETIP
	}
}
