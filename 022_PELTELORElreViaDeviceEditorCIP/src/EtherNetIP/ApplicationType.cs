namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The application type of a connection.
	/// </summary>
	public enum ApplicationType
	{
		EXCLUSIVEOWNER,
		INPUTONLY,
		LISTENONLY,
		REDUNDANTOWNER
	}
}
