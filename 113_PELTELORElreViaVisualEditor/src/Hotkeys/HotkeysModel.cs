using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {
	/// <summary>
	/// A TreeTableModel holding a list of rows, where each row represents an entry of the hotkey map (HotkeyInfo).<br/>
	/// In addition, there is an up front empty row, which can be used for creating new hotkeys.
	/// </summary>
	public class HotkeysModel : AbstractTreeTableModel {

		#region fields

		/// <summary>
		/// The providers of all available HotkeyInputs
		/// </summary>
		private IAvailableHotkeysProvider _availableHotkeys;
		/// <summary>
		/// Holding all available InputActions and maps them to their identification in undlerying model.
		/// </summary>
		private InputActionsMap _inputActionsMap;

		/// <summary>
		/// Provider for all visual elements which can have hotkeys. May be null.
		/// </summary>
		private IVisualElementForHotkeysProvider _optElementProvider;

		/// <summary>
		/// The object provider
		/// </summary>
		private IObjectProvider _objectProvider;

		/// <summary>
		/// Defines which and in which order columns are shown for configuring the hoktkeys.
		/// </summary>
		private HotkeysColumnsCalculator _columnCalculator;

		private int _nProjectHandle;

		private Guid _gdObject;

		#endregion fields


		public HotkeysModel(IHotkeysConfiguration hotkeysConfig, IVisualElementForHotkeysProvider optElementProvider,
			IAvailableHotkeysProvider availableHotkeys, int nProjectHandle, Guid gdObject, IObjectProvider objProvider) {
			if(hotkeysConfig == null) {
				throw new ArgumentNullException("hotkeysConfig");
			}
			if(availableHotkeys == null) {
				throw new ArgumentNullException("availableHotkeys");
			}
			if(objProvider == null) {
				throw new ArgumentNullException("objProvider");
			}

			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;

			_availableHotkeys = availableHotkeys;
			_optElementProvider = optElementProvider;
			_objectProvider = objProvider;
			_columnCalculator = new HotkeysColumnsCalculator(_availableHotkeys, _optElementProvider);

			IHotkeyActionFactory factory = hotkeysConfig.ActionFactory;
			// The visual-object check needs the project handle and owner guid, so both are
			// assigned above before this call.
			_inputActionsMap = new InputActionsMap(InputActionUtils.GetKeyboardAvailableInputActions(_optElementProvider != null, CalledFromVisualObject(), factory, _gdObject));

			// Columns must exist before Refill adds rows, and the column order here has to match
			// what HotkeysColumnsCalculator computes.
			CreateColumns();

			Refill(hotkeysConfig);
		}

		public IAvailableHotkeysProvider KeysProvider {
			get {
				return _availableHotkeys;
			}
		}

		/// <summary>
		/// Returns the localized key name of stCanonicalKey.
		/// </summary>
		/// <param name="stCanonicalKey">The key whose localized name will be returned.</param>
		/// <returns>The localized key name or null, if the input is null.</returns>
		public String GetKeyName(String stCanonicalKey) {
			return _availableHotkeys.GetLocalizedKeyName(stCanonicalKey);
		}

		/// <summary>
		/// Removes the node whose hotkey input has id <code>lId</code>. 
		/// </summary>
		public void Remove(long lId) {
			ITreeTableNode node = FindNodeById(lId);
			if(node != null) {
				UnderlyingModel.RemoveRootNode(node);
			}
			// Runs even when no node matched, so a blank row is at the end after every removal.
			EnsureEmptyNode();
		}

		/// <summary>
		/// Removes the node from the list and returns the removed instance.
		/// </summary>
		public HotkeysNode RemoveAt(int iIndex) {

			//get the instance to be removed
			HotkeysNode retValue = (HotkeysNode)UnderlyingModel.Sentinel.GetChild(iIndex);

			// No blank row is re-added here; the caller is expected to put a node back with
			// InsertAt or otherwise restore it.
			UnderlyingModel.RemoveRootNode(iIndex);

			return retValue;
		}

		/// <summary>
		/// Adds the node at the given position.
		/// </summary>
		/// <param name="iIndex">The position at which the node shall be inserted. After this call, 
		/// the node is precisely at this index in the underlying model irrespective of whether the
		/// other elements have been moved or not.</param>
		public void InsertAt(int iIndex, HotkeysNode node) {
			UnderlyingModel.InsertRootNode(iIndex, node);
		}

		/// <summary>
		/// Is raised when adding an HotkeyNode to this model.
		/// </summary>
		public event HotkeyEventHandler HotkeyAdded;

		/// <summary>
		/// Is raised when the hotkey or action for a HotkeyNode has been changed.
		/// This is not raised when adding a new node.
		/// </summary>
		public event HotkeyEventHandler HotkeyChanged;

		/// <summary>
		/// Is raised when the hotkey or action for a HotkeyNode has been deleted, i.e. the node reset to empty.
		/// </summary>
		public event HotkeyEventHandler HotkeyEmptyChanged;

		/// <summary>
		/// Is raised when a Node is completely deleted (i.e. no longer part of the model, 
		/// whereas <see cref="HotkeyEmptyChanged"/> is used when the InputActions or Keys are
		/// just cleared.
		/// </summary>
		public event HotkeyEventHandler HotkeyDeleted;

		/// <summary>
		/// Informs the Model that a node in the Tree has been changed by the table data.
		/// </summary>
		/// <param name="node">Node whose values were changed.</param>
		public void RaiseHotkeyChanged(HotkeysNode node) {
			if(node == null) {
				throw new ArgumentNullException("node");
			}
			// The view is told first, then subscribers; a node cleared to empty goes to
			// HotkeyEmptyChanged instead of HotkeyChanged.
			RaiseChanged(CreateEventArgs(node));
			if(!node.IsEmpty) {
				DoRaiseHotkeyChanged(node);
			} else {
				DoRaiseEmptyHotkeyChanged(node);
			}
		}

		/// <summary>
		/// Informs the Model that a node has been added to the table and ensures that an empty node exists.
		/// </summary>
		/// <param name="node">The node that was added.</param>
		public void RaiseHotkeyAdded(HotkeysNode node) {
			if(node == null) {
				throw new ArgumentNullException("node");
			}
			RaiseChanged(CreateEventArgs(node));
			if(HotkeyAdded != null) {
				HotkeyAdded(node);
			}
			// Adding usually fills the trailing blank row, so a fresh blank row is appended
			// afterwards.
			EnsureEmptyNode();
		}

		/// <summary>
		/// Informs the Model that a node has been completely deleted from this model.
		/// </summary>
		/// <param name="node">The node that was deleted.</param>
		public void RaiseHotkeyDeleted(HotkeysNode node) {
			if(node == null) {
				throw new ArgumentNullException("node");
			}
			// Only subscribers are told; no view change is raised and the blank row is not
			// checked.
			if(HotkeyDeleted != null) {
				HotkeyDeleted(node);
			}
		}

		/// <summary>
		/// Used to only raise the Changed event in the view.
		/// </summary>
		public void RaiseChangedForView(HotkeysNode node) {
			RaiseChanged(CreateEventArgs(node));
		}

		/// <summary>
		/// Provides information about the InputActions and their factories.
		/// </summary>
		internal InputActionsMap FactoriesInfoMap {
			get {
				return _inputActionsMap;
			}
		}

		/// <summary>
		/// Returns the project handle this object requires
		/// </summary>
		public int ProjectHandle {
			get {
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Return the object guid of the owner which has this hotkeys config
		/// </summary>
		public Guid OwningObjectGuid {
			get {
				return _gdObject;
			}
		}

		/// <summary>
		/// Provider for optional <c>IVisualElement</c>s to be assigned to <c>IHotkeyControlCommands</c>.
		/// <code>null</code> if <c>IHotkeyControlCommands</c> are not allowed.
		/// </summary>
		internal IVisualElementForHotkeysProvider OptionalElementsProvider {
			get {
				return _optElementProvider;
			}
		}

		/// <summary>
		/// Returns the object provider
		/// </summary>
		internal IObjectProvider ObjectProvider {
			get {
				return _objectProvider;
			}
		}

		/// <summary>
		/// Updates the existing node belonging to the given <c>IHotkeyInput</c> with its new values.
		/// </summary>
		internal void RefreshHotkeyInput(IHotkeyInput input) {

			Debug.Assert(input != null);

			HotkeysNode nodeToRefresh = FindNodeById(input.Id);

			Debug.Assert(nodeToRefresh != null);

			nodeToRefresh.Update(input);

		}


		/// <summary>
		/// Used when a new <c>IHotkeyInput</c> is to be added to the model.
		/// </summary>
		/// <param name="input">The input to add.</param>
		/// <param name="iInserIndex">The index at which the Hotkey Input shall be added. If negative, it will be added before the empty node at the end.</param>
		internal void AddHotkeyInput(IHotkeyInput input, int iInserIndex) {
			Debug.Assert(input != null);
			EnsureEmptyNode();
			// A negative index inserts at ChildCount - 1, which is just before the trailing blank
			// row ensured above. With three rows plus the blank, it lands at index 3 and the blank
			// moves to 4.
			UnderlyingModel.InsertRootNode(iInserIndex >= 0 ? iInserIndex : Sentinel.ChildCount - 1, new HotkeysNode(this, input));
		}

		/// <summary>
		/// Finds the corresponding node with the given input id.
		/// </summary>
		/// <param name="lId">The Id of the <c>IHotkeyInput</c> which has been built from this Node.</param>
		internal HotkeysNode FindNodeById(long lId) {
			// Linear search; the first node with a matching id wins, and null is returned when
			// none matches.
			for(int i = 0; i < Sentinel.ChildCount; i++) {
				HotkeysNode node = Sentinel.GetChild(i) as HotkeysNode;
				if(node != null && node.Id == lId) {
					return node;
				}
			}
			return null;
		}


		internal HotkeysColumnsCalculator ColumnCalculator {
			get {
				return _columnCalculator;
			}
		}

		#region private methods

		//Forwards the event to the direct subscribers.
		private void DoRaiseHotkeyChanged(HotkeysNode node) {

			if(node == null) {
				throw new ArgumentNullException("node");
			}

			if(HotkeyChanged != null) {
				HotkeyChanged(node);
			}
		}

		//Forwards the event to the direct subscribers.
		private void DoRaiseEmptyHotkeyChanged(HotkeysNode node) {

			if(node == null) {
				throw new ArgumentNullException("node");
			}
			if(HotkeyEmptyChanged != null) {
				HotkeyEmptyChanged(node);
			}
		}

		/// <summary>
		/// Determines if this dialog is called from visualObject (informs, like inputassistant, helps) or from Hotkeys manager (visual-Element)
		/// </summary>
		private Boolean CalledFromVisualObject() {
			// Throws if the object manager has no stub for this project and guid.
			return typeof(IVisualObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdObject).ObjectType);
		}
		
		//Creates the columns for the underlying table.
		private void CreateColumns() {
			
			//create sorted list of key names
			List<InputHelpComboBoxTreeTableViewEditorData> keyList = new List<InputHelpComboBoxTreeTableViewEditorData>();
			foreach(String key in _availableHotkeys.AvailableKeys) {
                keyList.Add(new InputHelpComboBoxTreeTableViewEditorData(GetKeyName(key), key));
			}
            // Sorted by the localized display text, not the canonical key, so the list order
            // follows the user's language.
            keyList.Sort(delegate(InputHelpComboBoxTreeTableViewEditorData data1, InputHelpComboBoxTreeTableViewEditorData data2)
			{
                return String.Compare(data1.Text, data2.Text);
			});

			//the column with the key in it
            UnderlyingModel.AddColumn(HotkeysStrings.Key_Name, HorizontalAlignment.Left,
                new PreferredWidthIfEmptyLabelTreeTableViewRenderer(100), new InputHelpComboBoxTreeTableViewEditor(keyList), true);
			//the KeyDown column	-> ReactToKeys
			UnderlyingModel.AddColumn(HotkeysStrings.KeyDown_Name, HorizontalAlignment.Left,
					CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

			//this depends on the provider
			if((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Shift) != HotkeyModifiers.None) {
				//Shift column
				UnderlyingModel.AddColumn(	HotkeysStrings.Shift_Name, HorizontalAlignment.Left, 
						CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			}
			if((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Control) != HotkeyModifiers.None) {
				//Ctrl column
				UnderlyingModel.AddColumn(	HotkeysStrings.Ctrl_Name, HorizontalAlignment.Left, 
						CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			}
			if((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Alt) != HotkeyModifiers.None) {
				//Alt column
				UnderlyingModel.AddColumn(	HotkeysStrings.Alt_Name, HorizontalAlignment.Left, 
						CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			}

			//the rest:
			ICollection factories = _inputActionsMap.AllInputActionFactoryInfos;
			ITreeTableViewRenderer typeRenderer = new PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer(factories, 160);
			ITreeTableViewEditor typeEditor = new FixedChoiceTreeTableViewEditor(factories);
			
			UnderlyingModel.AddColumn(	
				HotkeysStrings.ActionType_Name, HorizontalAlignment.Left, typeRenderer, typeEditor, true);
			UnderlyingModel.AddColumn(	
                HotkeysStrings.Action_Name, 
				HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, InputActionEditor.Singleton, true);

			// The element column exists only with an element provider, and it is the only column
			// added as not editable.
			if(_optElementProvider != null) {
				UnderlyingModel.AddColumn(	
					HotkeysStrings.ElementId_Name, HorizontalAlignment.Left, 
					LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}

			UnderlyingModel.AddColumn(	
				HotkeysStrings.AccessRights_Name, HorizontalAlignment.Left, 
				new AccessRightsHotkeyRenderer(_gdObject), new AccessRightsHotkeyEditor(_gdObject), true);
		}

		//Creates the event args from the given node.
		private TreeTableModelEventArgs CreateEventArgs(HotkeysNode node) {

			if(node == null) {
				throw new ArgumentNullException("node");
			}

			// The index is the node's current position under the sentinel, so events must be
			// raised while the node is still in the model.
			return new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node);
		}

		private void Refill(IHotkeysConfiguration hotkeysConfig) {
			foreach(IHotkeyInput input in hotkeysConfig.ConfiguredHotkeys) {
				UnderlyingModel.AddRootNode(new HotkeysNode(this, input));
			}
			EnsureEmptyNode();
		}

		//Ensures that an empty node is at the end of the table.
		private void EnsureEmptyNode() {
			
			Boolean addNode = true;

			//check if we have an empty node at the end
			if(Sentinel.ChildCount > 0) {
				// Every row is expected to be a HotkeysNode; only a non-empty last row causes a
				// new blank row.
				HotkeysNode node = Sentinel.GetChild(Sentinel.ChildCount-1) as HotkeysNode;
				Debug.Assert(node != null);
				addNode = !node.IsEmpty;
			}
			if(addNode) {
				UnderlyingModel.AddRootNode(new HotkeysNode(this));
			}
		}

		/// <summary>
		/// Return the empty node which is visible at the last position.
		/// </summary>
		/// <returns>the empty node</returns>
		internal HotkeysNode GetEmptyNode() {
			EnsureEmptyNode();
			// Safe to cast because EnsureEmptyNode has just guaranteed a last row.
			return (HotkeysNode) Sentinel.GetChild(Sentinel.ChildCount-1);
		}
		#endregion private methods

	}
}
