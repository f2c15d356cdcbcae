namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Specifies the NetworkLocationType enum.
	/// </summary>
	public enum NetworkLocationType
	{
		/// <summary>Specifies that the scanned network should be inserted directly as child of the selected node /</summary>
        /// <remarks>If the selected node is by any chance an Application Node then an error will be thrown, since applications do not have a Networkconfiguration.</remarks>
		DirectChildOfPlc,
		/// <summary>Specifies that the scanned network should be inserted direcly as child of the address node.</summary>
		/// <remarks>An address node is a index node that contains only information about the target address.</remarks>
		DirectChildOfAddress,
        /// <summary>Specifies that the scanned network should be inserted in the current selection node.</summary>
		DirectChildOfPlcOrAddress,
		/// <summary>Specifies that the scanned network is not inserted at all.</summary>
		NotUsed,
	}
}
