namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The connection type of a direction (bits 13 and 14 of the connection parameters).
	/// </summary>
	public enum ConnectionType
	{
		NULL = 0,
		MULTICAST = 1,
		POINT2POINT = 2,
		RESERVED = 3
	}
}
