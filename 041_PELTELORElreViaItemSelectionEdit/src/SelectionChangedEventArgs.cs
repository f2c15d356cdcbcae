using System;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Arguments for the selection changed events.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass]
	public class SelectionChangedEventArgs: EventArgs
	{
		private ItemLocation _location;
		/// <summary>
		/// The array is stored and returned as given, with no copy or null check, so changes made
		/// to it by the raiser or a handler are seen by every later handler.
		/// </summary>
		private IItem[] _selection;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="location">The list which selection has changed</param>
		/// <param name="selection">The new selection</param>
		public SelectionChangedEventArgs(
			ItemLocation location, 
			IItem[] selection)
		{
	 		// Location tells handlers which list, provider or selection, the selection array
	 		// belongs to.
	 		_location = location;
	 		_selection = selection;
		}

		/// <summary>
		/// Location list
		/// </summary>
		public ItemLocation Location
		{
	 		get
			{
		 		return _location;
			}
		}

		/// <summary>
		/// Current selection.
		/// </summary>
 		public IItem[] SelectedItem
		{
	 		get
			{
		 		return _selection;
			}
		}
	}
}
