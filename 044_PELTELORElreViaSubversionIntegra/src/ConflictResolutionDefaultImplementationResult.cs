namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// The answer to the default conflict handler's query, as a number (SvnDefaultConfictHandlerUserQueryEventArgs.Result):
	/// Unknown until the user decides, the choices from 0 up, the conflict markers last (the choices
	/// before them are not known from the callers).
	/// </summary>
	public enum ConflictResolutionDefaultImplementationResult
	{
		Unknown = -1,
		UseConflictMarkers = 1
	}
}
