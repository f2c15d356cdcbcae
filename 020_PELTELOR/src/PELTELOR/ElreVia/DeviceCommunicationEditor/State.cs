namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The state of a permission in the rights management: set on the object itself (granted,
	/// denied, cleared), taken over from a parent (implicitly), mixed over several nodes
	/// (indeterminate), or not known yet.
	/// </summary>
	internal enum State
	{
		Unknown,
		Granted,
		Denied,
		Cleared,
		Indeterminate,
		GrantedImplicitly,
		DeniedImplicitly
	}
}
