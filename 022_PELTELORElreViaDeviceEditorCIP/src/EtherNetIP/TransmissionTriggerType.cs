namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The production trigger (bits 4 to 6 of the transport class and trigger).
	/// </summary>
	public enum TransmissionTriggerType
	{
		CYCLIC = 0,
		CHANGEOFSTATE = 1,
		APPLICATION = 2
	}
}
