using System;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event data for hooks on changes of the UI selection.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnUISelectionHookEventArgs : System.ComponentModel.CancelEventArgs
	{
		private readonly ReadOnlyCollection<ISvnObjectId> _userWantsToSelect;
		private readonly ReadOnlyCollection<ISvnObjectId> _userWantsToDeSelect;

		private readonly ReadOnlyCollection<ISvnObjectId> _selectedBeforeUserChange;

		private readonly System.Collections.Generic.Dictionary<ISvnObjectId, SelectionData> _hookWantsToSelect = new System.Collections.Generic.Dictionary<ISvnObjectId, SelectionData>();
		private readonly System.Collections.Generic.Dictionary<ISvnObjectId, SelectionData> _hookWantsToDeselect = new System.Collections.Generic.Dictionary<ISvnObjectId, SelectionData>();

		/// <summary>
		/// Counts new keys across both dictionaries. An object can be requested both for selection
		/// and for deselection, and then it counts twice.
		/// </summary>
		private int _nChangeCount; // _nChangeCount = _hookWantsToSelect.Count + _hookWantsToDeselect.Count;

		/// <summary>
		/// A value type kept per requested object in the hook dictionaries. Object duplicates the
		/// dictionary key.
		/// </summary>
		private struct SelectionData
		{
			internal readonly ISvnObjectId Object;
			internal readonly ISvnObjectId RequiringObject;
			internal readonly string Reason;

			internal SelectionData(ISvnObjectId obj, ISvnObjectId requiringObject, string stRason)
			{
				Object = obj;
				RequiringObject = requiringObject;
				Reason = stRason;
			}
		}

		/// <summary>
		/// Creates a new instance of this class
		/// </summary>
		/// <param name="userWantsToSelect">the nodes the user wants to select, must not be null</param>
		/// <param name="userWantsToDeSelect">the nodes the user wants to de-select, must not be null</param>
		/// <param name="selectedBeforeUserChange">the nodes that are already selected and the user wants not to be changed, must not be null</param>
		public SvnUISelectionHookEventArgs(System.Collections.Generic.IList<ISvnObjectId> userWantsToSelect, System.Collections.Generic.IList<ISvnObjectId> userWantsToDeSelect, System.Collections.Generic.IList<ISvnObjectId> selectedBeforeUserChange)
		{
			// Each list is wrapped, not copied. Null throws ArgumentNullException, and later
			// changes the caller makes to a list show through.
			_userWantsToSelect = new ReadOnlyCollection<ISvnObjectId>(userWantsToSelect);
			_userWantsToDeSelect = new ReadOnlyCollection<ISvnObjectId>(userWantsToDeSelect);
			_selectedBeforeUserChange = new ReadOnlyCollection<ISvnObjectId>(selectedBeforeUserChange);
		}

		/// <summary>
		/// Requests selection of an object during the event execution.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="requiringObject"></param>
		/// <param name="stReason"></param>
		public void RequestSelection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason)
		{
			// First request wins. A repeated request for the same object is ignored, so its
			// earlier requiring object and reason stay and the count does not grow.
			if (_hookWantsToSelect.ContainsKey(obj))
				return;

			// The dictionary keys depend on Equals and GetHashCode of ISvnObjectId. A null obj
			// throws ArgumentNullException.
			_hookWantsToSelect[obj] = new SelectionData(obj, requiringObject, stReason);
			++_nChangeCount;
		}

		/// <summary>
		/// Requests deselection of an object during the event execution.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="requiringObject"></param>
		/// <param name="stReason"></param>
		public void RequestDeselection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason)
		{
			// Same first-wins rule as RequestSelection, applied to the deselect dictionary.
			if (_hookWantsToDeselect.ContainsKey(obj))
				return;

			_hookWantsToDeselect[obj] = new SelectionData(obj, requiringObject, stReason);
			++_nChangeCount;
		}


		/// <summary>
		/// List with item that the user wants to select.
		/// </summary>
		public System.Collections.Generic.ICollection<ISvnObjectId> UserWantsToSelect
		{
			get
			{
				return _userWantsToSelect;
			}
		}

		/// <summary>
		/// List with items the user wants to deselct.
		/// </summary>
		public System.Collections.Generic.ICollection<ISvnObjectId> UserWantsToDeSelect
		{
			get
			{
				return _userWantsToDeSelect;
			}
		}

		/// <summary>
		/// List with items that are already selected before the user action.
		/// </summary>
		public System.Collections.Generic.ICollection<ISvnObjectId> SelectedBeforeUserChange
		{
			get
			{
				return _selectedBeforeUserChange;
			}
		}

		/// <summary>
		/// Hooks items to be selected
		/// </summary>
		public System.Collections.Generic.ICollection<ISvnObjectId> HooksWantToSelect
		{
			get
			{
				// Returns a new snapshot on each call. Requests made later do not appear in an
				// earlier result, and the order follows the dictionary, not the request order.
				return new ReadOnlyCollection<ISvnObjectId>(new System.Collections.Generic.List<ISvnObjectId>(_hookWantsToSelect.Keys));
			}
		}

		/// <summary>
		/// Hooks items to be deselected
		/// </summary>
		public System.Collections.Generic.ICollection<ISvnObjectId> HooksWantToDeselect
		{
			get
			{
				return new ReadOnlyCollection<ISvnObjectId>(new System.Collections.Generic.List<ISvnObjectId>(_hookWantsToDeselect.Keys));
			}
		}

		/// <summary>
		/// Get the requiring object for a select item.
		/// </summary>
		/// <param name="selection"></param>
		/// <returns></returns>
		public ISvnObjectId GetRequiringObjectForSelection(ISvnObjectId selection)
		{
			SelectionData sd;
			// Throws KeyNotFoundException, not null, for an object that was never requested. Read
			// the object from HooksWantToSelect first.
			if (_hookWantsToSelect.TryGetValue(selection, out sd))
				return sd.RequiringObject;
			throw new System.Collections.Generic.KeyNotFoundException();
		}

		/// <summary>
		/// Get the requiring object for a deselect item.
		/// </summary>
		/// <param name="selection"></param>
		/// <returns></returns>
		public ISvnObjectId GetRequiringObjectForDeSelection(ISvnObjectId selection)
		{
			SelectionData sd;
			// Looks only in the deselect requests. An object that was only requested for selection
			// throws here.
			if (_hookWantsToDeselect.TryGetValue(selection, out sd))
				return sd.RequiringObject;
			throw new System.Collections.Generic.KeyNotFoundException();
		}

		/// <summary>
		/// Get the reason for a selction.
		/// </summary>
		/// <param name="selection"></param>
		/// <returns></returns>
		public string GetReasonForSelection(ISvnObjectId selection)
		{
			SelectionData sd;
			if (_hookWantsToSelect.TryGetValue(selection, out sd))
				return sd.Reason;
			throw new System.Collections.Generic.KeyNotFoundException();
		}

		/// <summary>
		/// Get the reason for a deselction.
		/// </summary>
		/// <param name="selection"></param>
		/// <returns></returns>
		public string GetReasonForDeSelection(ISvnObjectId selection)
		{
			SelectionData sd;
			if (_hookWantsToDeselect.TryGetValue(selection, out sd))
				return sd.Reason;
			throw new System.Collections.Generic.KeyNotFoundException();
		}

		/// <summary>
		/// The number of items taht are either in HooksWantToSelect or in HooksWantToDeselect
		/// </summary>
		public int ChangeCount
		{
			get
			{
				// Equals the size of HooksWantToSelect plus the size of HooksWantToDeselect. Zero
				// means no hook asked for a change.
				return _nChangeCount;
			}
		}
	}
}
