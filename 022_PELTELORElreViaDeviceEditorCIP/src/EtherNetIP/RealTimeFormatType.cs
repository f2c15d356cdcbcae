namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The real time transfer format of a direction (three bits of the connection flags).
	/// </summary>
	public enum RealTimeFormatType
	{
		PURE_DATA = 0,
		IDLE_WITH_ZERO_LENGTH_PACKET = 1,
		HEARTBEAT = 2,
		RUN_IDLE_32BIT = 3
	}
}
