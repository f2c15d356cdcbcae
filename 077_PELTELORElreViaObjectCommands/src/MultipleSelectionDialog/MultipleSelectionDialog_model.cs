namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	#region public enums
	/// <summary>
	/// Identifies the controls whose enabled state the controller sets; Undefined is never passed
	/// by the controller.
	/// </summary>
	public enum EditorPosition {
		Undefined,
		Select,
		SelectAll,
		Unselect,
		UnselectAll,
		Ok,
		AvailableItems,
		SelectedItems
	}
	#endregion public enums

	/// <summary>
	/// Receives list contents and enabled states from the controller; implemented by the view side.
	/// </summary>
	internal interface IMultipleSelectionDialogModelListener {
		/// <summary>
		/// Receives the same list instance the model keeps, which later moves mutate in place.
		/// </summary>
		void SetAvailableItems(ICollection<MetaObjectStubListboxItem> items);
		void SetSelectedItems(ICollection<MetaObjectStubListboxItem> items);
		void SetEnabled(EditorPosition editorPosition, bool bEnable);
		void AllChanged(bool bAll);
	}

	/// <summary>
	/// Interface for recieving events from the view.
	/// </summary>
	internal interface IMultipleSelectionDialogViewListener {
		/// <summary>
		/// Initialize the ObjectSelectionDialog.
		/// </summary>
		/// <param name="mosApplObjects">Selected ApplicationObjekt</param>
		/// <param name="typeToDisplay">Type of the dialog.</param>
		/// <param name="associatedIcon">Icon for this type.</param>
		/// <param name="stAlreadySelected">valid selection entries</param>
		/// <param name="bAllSelected"><c>True</c> if the "*" entry is set</param>
		/// <param name="selectionConfiguration">configuration settings</param>
		void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration);
		/// <summary>
		/// Moves all available items to the selected items.
		/// </summary>
		void SelectAll();
		/// <summary>
		/// Moves the selected available items to the selected items.
		/// </summary>
		void Select();
		/// <summary>
		/// Moves all selected items to available items.
		/// </summary>
		void UnselectAll();
		/// <summary>
		/// Moves the selected selected items to available items.
		/// </summary>
		void Unselect();
		/// <summary>
		/// Returns all selected items and finishes the dialog.
		/// </summary>
		/// <param name="selected">selected item(s)</param>
		/// <param name="bAllSelected"><c>True</c> if the "*" entry is set</param>
		void Ok(out ICollection<IMetaObjectStub> selected, out bool bAllSelected);
		/// <summary>
		/// Selection ha changed in the available items.
		/// </summary>
		/// <param name="selectedIndices">Indices of selected items</param>
		void SelectedAvailableItemsChanged(ICollection<int> selectedIndices);
		/// <summary>
		/// Selection ha changed in the selected items.
		/// </summary>
		/// <param name="selectedIndices">Indices of selected items</param>
		void SelectedSelectedItemsChanged(ICollection<int> selectedIndices);
		/// <summary>
		/// The use has switch the "Add all items and allow new items" check box
		/// </summary>
		/// <param name="bAll"><c>True</c> if this check box is checked</param>
		void AllChanged(bool bAll);
	}

	#region private classes
	/// <summary>
	/// Plain state holder for the dialog; all rules about the lists and indices are applied by the
	/// controller.
	/// </summary>
	internal sealed class MultipleSelectionDialogModel {
		#region property
		internal ISelectionConfiguration SelectionConfiguration {
			get {
				return _selectionConfiguration;
			}
			set {
				_selectionConfiguration = value;
			}
		}
		/// <summary>
		/// Positions in AvailableItems currently highlighted by the user; the controller keeps this
		/// ascending and within AvailableItems' bounds.
		/// </summary>
		internal int[] SelectedIndicesAvailable {
			get {
				return _selectedIndicesAvailable;
			}
			set {
				_selectedIndicesAvailable = value;
			}
		}
		/// <summary>
		/// Positions in SelectedItems currently highlighted; same ordering and range rules as
		/// SelectedIndicesAvailable.
		/// </summary>
		internal int[] SelectedIndicesSelected {
			get {
				return _selectedIndicesSelected;
			}
			set {
				_selectedIndicesSelected = value;
			}
		}
		/// <summary>
		/// Held by reference; the controller mutates this list in place when moving items.
		/// </summary>
		internal LList<MetaObjectStubListboxItem> AvailableItems {
			get {
				return _availableItems;
			}
			set {
				_availableItems = value;
			}
		}
		internal LList<MetaObjectStubListboxItem> SelectedItems {
			get {
				return _selectedItems;
			}
			set {
				_selectedItems = value;
			}
		}
		/// <summary>
		/// When true, the controller disables list editing and allows OK regardless of the
		/// selection counts.
		/// </summary>
		internal bool AllSelected {
			get {
				return _bAll;
			}
			set {
				_bAll = value;
			}
		}
		#endregion property

		#region membersPrivate
		private ISelectionConfiguration _selectionConfiguration;
		private int[] _selectedIndicesAvailable;
		private int[] _selectedIndicesSelected;
		private LList<MetaObjectStubListboxItem> _availableItems;
		private LList<MetaObjectStubListboxItem> _selectedItems;
		private bool _bAll;
		#endregion membersPrivate
	}
	#endregion private classes
}
