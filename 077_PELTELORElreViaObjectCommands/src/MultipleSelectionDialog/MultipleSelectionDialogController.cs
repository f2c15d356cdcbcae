/*
 * Drives a two-list selection dialog. It fills an available list with stubs of a given type whose
 * chain of owning application objects matches the passed stubs. It moves items between the
 * available and selected lists and hands the chosen stubs back. The view reports user actions
 * through the IMultipleSelectionDialogViewListener methods, and each one updates the
 * MultipleSelectionDialogModel and pushes lists and button states back through
 * IMultipleSelectionDialogModelListener. Initialize must run first, since every other method reads
 * the lists, indices and configuration it stores in the model.
 */
namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog {
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.ObjectManagerUtilities;

	internal sealed class MultipleSelectionDialogController : IMultipleSelectionDialogViewListener {
		/// <summary>
		/// Shared empty index array meaning nothing is highlighted in a list; none of this code
		/// writes into it, so one instance serves both lists.
		/// </summary>
		private static readonly int[] NO_SELECTION = new int[0];
		
		#region construction
		internal MultipleSelectionDialogController(IMultipleSelectionDialogModelListener multipleSelectionDialogModelListener) {
			_multipleSelectionDialogModelListener = multipleSelectionDialogModelListener;
			_model = new MultipleSelectionDialogModel();
		}
		#endregion construction

		#region private methods
		/// <summary>
		/// Recomputes every enable state from the model and sends it to the view. When the all flag
		/// is set, both lists and all four move buttons are disabled and Ok is enabled whatever the
		/// selected count.
		/// </summary>
		private void CheckAccessibility() {
			bool bAllSelected = _model.AllSelected;

			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.AvailableItems, !bAllSelected);
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectedItems, !bAllSelected);
			if (bAllSelected) {
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Select, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectAll, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Unselect, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.UnselectAll, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Ok, true);
				return;
			}

			// determine whether a selection can be changed
			bool isExactlyOne = (_model.SelectionConfiguration.SelectionCardinality == SelectionCardinality.ExactlySelect)
				&& (1 == _model.SelectionConfiguration.Count);

			// accessibility of buttons
			// SelectAll, Select
			int[] anArray;
			bool bEnabled, bAccessible = false;
			anArray = _model.SelectedIndicesAvailable;
			bAccessible = ((anArray != null) && (0 < anArray.Length));
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Select, bAccessible);

			// RemoveAll, Remove
			anArray = _model.SelectedIndicesSelected;
			bAccessible = ((anArray != null) && (0 < anArray.Length));
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Unselect, bAccessible);
			// SelectAll and UnselectAll are off when exactly one item must be chosen, so a single
			// item is moved with Select or Unselect; for example ExactlySelect with Count 1 and
			// three available items leaves SelectAll disabled.
			bAccessible = ((0 < _model.AvailableItems.Count) && !isExactlyOne);
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectAll, bAccessible);

			bAccessible = ((0 < _model.SelectedItems.Count) && !isExactlyOne);
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.UnselectAll, bAccessible);

			// OK button
			switch (_model.SelectionConfiguration.SelectionCardinality) {
				// The selected count must match the configured count exactly; with Count 2 and one
				// item selected Ok stays disabled.
				case SelectionCardinality.ExactlySelect:
					bEnabled = ((uint)_model.SelectedItems.Count == _model.SelectionConfiguration.Count);
					break;
				case SelectionCardinality.MinimumOneSelect:
					bEnabled = (0 < _model.SelectedItems.Count);
					break;
				case SelectionCardinality.MinimumCountSelect:
					// With Count 3, Ok is enabled at three or more selected items.
					bEnabled = ((uint)_model.SelectionConfiguration.Count <= _model.SelectedItems.Count);
					break;
				default:
					bEnabled = false;
					break;
			}
			// an empty selection is allowed
			if (!bEnabled && _model.SelectionConfiguration.AllowEmptySelection && (SelectionCardinality.MinimumOneSelect == _model.SelectionConfiguration.SelectionCardinality)) {
				// Only for MinimumOneSelect with AllowEmptySelection: an empty selected list also
				// enables Ok, while one or more items were already accepted by the switch.
				bEnabled = (_model.SelectedItems.Count == 0);
			}
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Ok, bEnabled);
		}

		/// <summary>
		/// Copies the indices in the collection's enumeration order; Select and Unselect rely on
		/// that order being ascending when they remove from the back.
		/// </summary>
		private int[] ToArray(ICollection<int> intCollection) {
			LList<int> list = new LList<int>();
			foreach (int temp in intCollection) {
				list.Add(temp);
			}
			return list.ToArray();
		}

		private void Sort(LList<MetaObjectStubListboxItem> list) {
			list.Sort(new MetaObjectStubListboxItemComparer());
		}
		#endregion private methods

		#region private classes
		/// <summary>
		/// Orders list items by TextToDisplay so both lists stay sorted after every move; neither
		/// item nor its TextToDisplay may be null.
		/// </summary>
		private class MetaObjectStubListboxItemComparer : IComparer<MetaObjectStubListboxItem> {
			#region IComparer<MetaObjectStubListboxItem> Members
			public int Compare(MetaObjectStubListboxItem x, MetaObjectStubListboxItem y) {
				return x.TextToDisplay.CompareTo(y.TextToDisplay);
			}
			#endregion IComparer<MetaObjectStubListboxItem> Members
		}
		#endregion private classes

		/// <summary>
		/// Returns true when the owner list equals the tail of the array that starts where the
		/// first owner's guid first appears. Example: array [A,B,C] and list [B,C] match at
		/// position 1, then B and C compare equal and both cursors reach their ends, giving true.
		/// </summary>
		private bool IsContained ( IMetaObjectStub[] mosApplicationObjects, IList<IMetaObjectStub> mosApplObjectsList )
		{
			// An empty array or an empty owner list never matches.
			if (mosApplicationObjects.Length == 0 || mosApplObjectsList.Count <= 0)
				return false;

			// Search the first list element in the second
			int iAppI = 0;
			int iLst = 0;
			bool bFound = false;
			// Finds the first array position whose guid equals the first owner's guid; iLst stays
			// 0 during this search.
			while (iAppI < mosApplicationObjects.Length && !bFound)
			{	
				bFound = mosApplObjectsList[iLst].ObjectGuid == mosApplicationObjects[iAppI].ObjectGuid;
				if (!bFound)
					iAppI++;
			}

			// First element found?
			if ( bFound )
			{
				// consecutively test the remaining elements
				bool bContained = true;
				for (; bContained && iLst < mosApplObjectsList.Count && iAppI < mosApplicationObjects.Length; ++iLst, ++iAppI )
					bContained = mosApplObjectsList[iLst].ObjectGuid == mosApplicationObjects[iAppI].ObjectGuid;

				// Both cursors must end together, so the owner list has to equal the rest of the
				// array exactly; with array [A,B,C] and list [A,B] the loop stops at iAppI 2 of 3
				// and the result is false.
				return bContained && iLst == mosApplObjectsList.Count && iAppI == mosApplicationObjects.Length;
			}
			else
				return false;

		}


		#region IMultipleSelectionDialogViewListener Members
		public void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration) {

			// Copy the stub collection
			IMetaObjectStub[] mosApplicationObjects = new IMetaObjectStub[mosApplObjects.Count];
 			mosApplObjects.CopyTo ( mosApplicationObjects, 0 );

			LList<MetaObjectStubListboxItem> availableItems = new LList<MetaObjectStubListboxItem>();
			LList<MetaObjectStubListboxItem> selectedItems = new LList<MetaObjectStubListboxItem>();
			// The project handle comes from the first stub, so mosApplObjects must hold at least
			// one element or this index fails.
			int iHProject = mosApplicationObjects[0].ProjectHandle;

			IObjectManagerUtilities2 objectManager = (IObjectManagerUtilities2) APEnvironment.CreateObjectMgrUtilities ();

			foreach ( IMetaObjectStub mosCurrentObject in objectManager.GetAllMetaObjectStubs ( iHProject, typeToDisplay ) )
			{
				// The owners of type IApplicationObject for this stub are compared as a guid
				// sequence against the passed stubs.
				List<IMetaObjectStub> lstOwningObjects = objectManager.FindOwningObjects ( iHProject, mosCurrentObject.ObjectGuid, typeof ( IApplicationObject ) );

				if ( IsContained ( mosApplicationObjects, lstOwningObjects ) )
					availableItems.Add(new MetaObjectStubListboxItem(mosCurrentObject, associatedIcon));
			}

			Sort(availableItems);
			_multipleSelectionDialogModelListener.SetAvailableItems(availableItems);
			_multipleSelectionDialogModelListener.AllChanged(bAllSelected);

			// The model has to be filled before the pre-selection below, since
			// SelectedAvailableItemsChanged and Select read their lists and configuration from it.
			_model.AvailableItems = availableItems;
			_model.SelectedItems = selectedItems;
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;
			_model.SelectionConfiguration = selectionConfiguration;
			_model.AllSelected = bAllSelected;
			// select items which are already selected
			if ((stAlreadySelected != null) && (0 < stAlreadySelected.Length)) {
				// Names go into a set so duplicates collapse; every available item whose Name
				// matches is highlighted, including several items sharing one name.
				LHashSet<string> namesOfSelected = new LHashSet<string>();
				int iPos = 0;
				for (iPos = 0; iPos < stAlreadySelected.Length; ++iPos) {
					namesOfSelected.Add(stAlreadySelected[iPos]);
				}
				LList<int> indicesOfSelected = new LList<int>();
				iPos = 0;
				// Indices are taken from the sorted available list in increasing order, which is
				// the order Select expects.
				foreach(MetaObjectStubListboxItem itemDescription in availableItems) {
					IMetaObjectStub item = itemDescription.MetaObjectStub;
					if (namesOfSelected.Contains(item.Name)) {
						indicesOfSelected.Add(iPos);
					}
					++iPos;
				}
				// set as selected
				SelectedAvailableItemsChanged(indicesOfSelected);
				// change meta objects
				Select();
			}
			// Runs even when nothing was preselected, giving the initial button states.
			CheckAccessibility();
		}

		/// <summary>
		/// Moves every available item to the selected list; the available list ends up empty, so
		/// only the selected one needs re-sorting.
		/// </summary>
		public void SelectAll() {
			LList<MetaObjectStubListboxItem> available = _model.AvailableItems;
			LList<MetaObjectStubListboxItem> selected = _model.SelectedItems;
			// all available items are set as selected
			selected.AddRange(available);
			available.Clear();
			Sort(selected);

			// update UI
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// update model
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			CheckAccessibility();
		}

		/// <summary>
		/// Moves the highlighted available items to the selected list.
		/// </summary>
		public void Select() {
			// get selected items
			int[] selectedIndices = _model.SelectedIndicesAvailable;
			LList<MetaObjectStubListboxItem> available = _model.AvailableItems;
			LList<MetaObjectStubListboxItem> selected = _model.SelectedItems;
			// Walks the indices from last to first so each RemoveAt leaves the positions still to
			// be processed unchanged. With [a,b,c,d] and indices [1,3], d is removed first, then
			// b; in forward order, removing b leaves three items and index 3 would fail.
			for (int index = selectedIndices.Length - 1; 0 <= index; --index) {
				int selectedIndex = selectedIndices[index];
				MetaObjectStubListboxItem description = available[selectedIndex];
				// remove it from available items
				available.RemoveAt(selectedIndex);
				// and add to selected items
				selected.Add(description);
			}
			Sort(selected);

			// update UI
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);


			// update model
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;
			CheckAccessibility();
		}

		/// <summary>
		/// Mirror of SelectAll: everything goes back to the available list, which is re-sorted, and
		/// the selected list is emptied.
		/// </summary>
		public void UnselectAll() {
			LList<MetaObjectStubListboxItem> available = _model.AvailableItems;
			LList<MetaObjectStubListboxItem> selected = _model.SelectedItems;
			// all selected items are set as available
			available.AddRange(selected);
			selected.Clear();
			Sort(available);

			// update UI
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// update model
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			CheckAccessibility();
		}

		/// <summary>
		/// Mirror of Select for the selected list, using the same back-to-front removal and
		/// re-sorting the available list.
		/// </summary>
		public void Unselect() {
			// get selected items
			int[] selectedIndices = _model.SelectedIndicesSelected;
			LList<MetaObjectStubListboxItem> available = _model.AvailableItems;
			LList<MetaObjectStubListboxItem> selected = _model.SelectedItems;
			for (int index = selectedIndices.Length - 1; 0 <= index; --index) {
				int selectedIndex = selectedIndices[index];
				MetaObjectStubListboxItem description = selected[selectedIndex];
				// remove it from selected items
				selected.RemoveAt(selectedIndex);
				// and add to available items
				available.Add(description);
			}
			Sort(available);

			// update UI
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// update model
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			CheckAccessibility();
		}

		/// <summary>
		/// Builds a new list of the stubs behind the selected items in their sorted order, separate
		/// from the model's list. The all flag is returned alongside and does not change that list.
		/// </summary>
		public void Ok(out ICollection<IMetaObjectStub> selected, out bool bAllSelected) {
			// extract meta object from ListboxItem's
			LList<MetaObjectStubListboxItem> selectedItems = _model.SelectedItems;
			selected = new LList<IMetaObjectStub>();
			foreach (MetaObjectStubListboxItem itemDescription in selectedItems) {
				selected.Add(itemDescription.MetaObjectStub);
			}

			// provide the all flag
			bAllSelected = _model.AllSelected;
		}

		/// <summary>
		/// Stores an array snapshot of the view's highlighted indices and re-evaluates the Select
		/// button; Initialize uses the same path for its pre-selection.
		/// </summary>
		public void SelectedAvailableItemsChanged(ICollection<int> selectedIndices) {
			_model.SelectedIndicesAvailable = ToArray(selectedIndices);
			CheckAccessibility();
		}

		public void SelectedSelectedItemsChanged(ICollection<int> selectedIndices) {
			_model.SelectedIndicesSelected = ToArray(selectedIndices);
			CheckAccessibility();
		}
		/// <summary>
		/// Called by the view when the all check box changes; it only updates the model and button
		/// states, unlike the listener's AllChanged used in Initialize to push the flag to the
		/// view.
		/// </summary>
		public void AllChanged(bool bAll) {
			_model.AllSelected = bAll;
			CheckAccessibility();
		}
		#endregion IMultipleSelectionDialogListener Members

		#region membersPrivate
		/// <summary>
		/// View-side callback that receives the lists, enable states and the all flag.
		/// </summary>
		private IMultipleSelectionDialogModelListener _multipleSelectionDialogModelListener;
		/// <summary>
		/// Holds the controller's state between calls; it is created empty here and filled by
		/// Initialize.
		/// </summary>
		private MultipleSelectionDialogModel _model;
		#endregion membersPrivate
	}
}
