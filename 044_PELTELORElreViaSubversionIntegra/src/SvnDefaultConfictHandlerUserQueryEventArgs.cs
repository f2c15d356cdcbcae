using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// used in the default implementatiobn of %ISvnConflictHandler to query the user for conflict resolution
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnDefaultConfictHandlerUserQueryEventArgs : EventArgs
	{
		private readonly string _stDescription;
		private readonly bool _bSupportsConflictMarkers;
		/// <summary>
		/// Starts at Unknown cast to int. The setter allows only a range from 0 up, so a handler
		/// has to overwrite this value.
		/// </summary>
		private int _result = (int)ConflictResolutionDefaultImplementationResult.Unknown;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="stDescription">see Description</param>
		/// <param name="bSupportsConflictMarkers">see SupportsConflictMarkers</param>
		public SvnDefaultConfictHandlerUserQueryEventArgs(string stDescription, bool bSupportsConflictMarkers)
		{
			_stDescription = stDescription;
			_bSupportsConflictMarkers = bSupportsConflictMarkers;
		}


		/// <summary>Res alt of the query. Must be set
		/// </summary>
		public int Result
		{
			get
			{
				return _result;
			}
			set
			{
				// Valid values run from 0 to UseConflictMarkers. Without marker support the upper
				// bound drops by one, so UseConflictMarkers itself is rejected. The check is by
				// number, which assumes the enum values are contiguous and ordered this way.
				if (value >= 0 && value <= (_bSupportsConflictMarkers ? (int)ConflictResolutionDefaultImplementationResult.UseConflictMarkers : (int)ConflictResolutionDefaultImplementationResult.UseConflictMarkers - 1))
					_result = value;
				else
					throw new InvalidOperationException("Invalid conflict resolution query result " + value.ToString());
			}
		}

		/// <summary>
		/// Indicates that conflict markers are supported.
		/// </summary>
		public bool SupportsConflictMarkers
		{
			get
			{
				return _bSupportsConflictMarkers;
			}
		}

		/// <summary>
		/// User friendly conflict description
		/// </summary>
		public string Description
		{
			get
			{
				return _stDescription;
			}
		}
	}
}
