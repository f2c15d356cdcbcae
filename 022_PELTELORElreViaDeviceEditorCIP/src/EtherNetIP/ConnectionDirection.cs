namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The direction bit (bit 7 of the transport class and trigger).
	/// </summary>
	public enum ConnectionDirection
	{
		CLIENT = 0,
		SERVER = 1
	}
}
