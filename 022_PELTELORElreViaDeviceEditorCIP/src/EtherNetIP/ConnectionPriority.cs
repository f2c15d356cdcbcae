namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The priority of a connection (bits 10 and 11 of the connection parameters).
	/// </summary>
	public enum ConnectionPriority
	{
		LOW_PRIORITY = 0,
		HIGH_PRIORITY = 1,
		SCHEDULED = 2,
		URGENT = 3
	}
}
