namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Specifies the symbolic monitoring mode.
	/// </summary>
	internal enum SymbolicMonitoringMode
	{
		/// <summary>
		/// Selects the simple symbolic monitoring mode.
		/// </summary>
		Simple,

		/// <summary>
		/// Selects the symbolic monitoring mode registering a variable list.
		/// </summary>
		RegisterVarList
	}
}
