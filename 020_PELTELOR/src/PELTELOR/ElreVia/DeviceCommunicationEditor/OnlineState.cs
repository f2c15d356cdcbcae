namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The state of a gateway or device of the network tree as last seen.
	/// </summary>
	public enum OnlineState
	{
		DontKnow,
		Online,
		Offline
	}
}
