using System;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Represents a library resolution that could not be performed during compile context creation.
	/// The reason for this is temporarily unavailability of the corresponding repository file and
	/// is therefore a compilation warning instead of a compilation error.
	/// </summary>
	internal class UnavailableLibrary
	{
		#region Fields

		private string _stLibrary;
		private string _stReason;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nItemId;

		#endregion


		#region Constructors

		/// <summary>
		/// No argument is checked; null name or reason is stored as given and returned unchanged by
		/// the properties.
		/// </summary>
		public UnavailableLibrary(string stLibrary, string stReason, int nProjectHandle, Guid objectGuid, long nItemId)
		{
			this._stLibrary = stLibrary;
			this._stReason = stReason;
			this._nProjectHandle = nProjectHandle;
			this._objectGuid = objectGuid;
			this._nItemId = nItemId;
		}

		#endregion


		#region Public Properties

		/// <summary>
		/// Returns the name of the library as it appears in the 'Current resolutions' list.
		/// </summary>
		public string Library
		{
			get { return _stLibrary; }
		}

		/// <summary>
		/// Returns the reason as it should appear in a compilation warning.
		/// </summary>
		public string Reason
		{
			get { return _stReason; }
		}

		/// <summary>
		/// Returns the Handle (ID, actually) of the project.
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Returns the GUID of the object the 'Current resolutions' list that contains this library resolution belongs to.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Returns the ID object the 'Current resolutions' list that contains this library resolution belongs to.
		/// </summary>
		public long ItemId
		{
			get { return _nItemId; }
		}

		#endregion


		#region Overrides

		/// <summary>
		/// Two entries are equal when project, object GUID and item ID match; library name and
		/// reason are ignored, so a second record for the same list item counts as a duplicate even
		/// if its text differs.
		/// </summary>
		public override bool Equals(object obj)
		{
			UnavailableLibrary ul = obj as UnavailableLibrary;
			if (ul == null)
				return false;
			return this._nProjectHandle == ul.ProjectHandle
				&& this._objectGuid == ul.ObjectGuid
				&& this._nItemId == ul.ItemId;
		}
		
		/// <summary>
		/// Combines exactly the fields compared in Equals, keeping equal records in the same hash
		/// bucket; XOR of equal handle and item ID values can cancel, which only costs
		/// distribution, not correctness.
		/// </summary>
		public override int GetHashCode()
		{
			return this._nProjectHandle.GetHashCode() ^ this._objectGuid.GetHashCode() ^ this._nItemId.GetHashCode();
		}

		#endregion
	}
}
