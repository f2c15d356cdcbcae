namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// Fixed or variable size of a direction (bit 9 of the connection parameters).
	/// </summary>
	public enum TransmissionType
	{
		FIXED = 0,
		VARIABLE = 1
	}
}
