/*
 * Builds the hotkey section of a visual element's property view and turns edits there into change
 * events on the element. VisualElementHotkeysHelper reduces all configured hotkeys that trigger an
 * execute-mouse action on this element to one key, one modifier set and a combined set of key
 * events. It then creates a category node with a key node and, for a single set key, an events
 * node and one boolean node per supported modifier. Each editable node carries a helper subclass
 * holding the build-time value and element id; HandlePropertiesChanged raises the tagged event,
 * updates the node and returns that old value.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;

	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualObject.ElementVisitors;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.PropertyView;

	/// <summary>
	/// Helper class for building the property nodes for hotkeys. Conversion between PropertyView values and IHotkey-settings.
	/// </summary>
	class VisualElementHotkeysHelper
	{
		/// <summary>
		/// Creates a new VisualElementHotkeysHelper.
		/// </summary>
		/// <param name="ve">Relevant visualisation element.</param>
		/// <param name="hotkeys">IHotkeys-configuration.</param>
		public VisualElementHotkeysHelper(GenericVisualElem ve, IHotkeysConfiguration hotkeys) {
			// Both arguments are required because the other methods read these fields without
			// checking them again.
			if (ve == null) throw new ArgumentNullException("ve");
			if (hotkeys == null) throw new ArgumentNullException("hotkeys");
			_ve = ve;
			_hotkeys = hotkeys;
		}


		/// <summary>
		/// Creates the propertynodes relavent for hotkeys sub-tree and insert it under the parent.
		/// </summary>
		/// <param name="nodeParent">Parent node for the lot of property nodes.</param>
		public void BuildPropertyNodes(IPropertyViewNode nodeParent) {
			if (nodeParent == null) throw new ArgumentNullException("nodeParent");

			string category = CategoryUtils.HotkeysRootCategory;

			// Create HotkeySubTreeRootNode
			IPropertyViewNode rootNode = Utilities.CreatePropertyViewNode(VisualElem.Strings.PropertyNodeInputHotkeys_Name, VisualElem.Strings.PropertyNodeInputHotkeys_Description, category, PropertyViewAccess.ReadOnly, PropertyViewType.Category, null, null);
			// The root is a read-only category node tagged "KeyboardNode"; every child node uses
			// the same category.
			rootNode.Item.Tag = "KeyboardNode";
			InsertNodeToParent(nodeParent, rootNode);

			// Key node
			bool ambigousKeys; HotkeyRaiseEvents events;
			// Ambiguity means at least two matching hotkeys differ in key or modifiers, so no
			// single key can be shown.
			IHotkey relevantHotkey = GetRelevantHotkey(out ambigousKeys, out events);
			string key, text;
			PropertyViewAccess access;
			if (ambigousKeys) {
				// Both the stored old value and the shown text become the ambiguity placeholder in
				// angle brackets, and the node is made read-only.
				key = text = string.Format("<{0}>", VisualElem.Strings.HotkeyAmbigous);
				access = PropertyViewAccess.ReadOnly;
			} else {
				// Without a matching hotkey the key is empty; the change helper remembers the
				// canonical name while the node shows the provider's localized name, so the old
				// value and the display text can differ.
				string tmp = (relevantHotkey != null) ? relevantHotkey.CanonicalKeyName : string.Empty;
				key = text = tmp;
				if (_ve.HotkeysProvider != null && key != null) text = _ve.HotkeysProvider.GetLocalizedKeyName(key);
				access = PropertyViewAccess.ReadWrite;
			}
			IPropertyViewNode keyNode = Utilities.CreatePropertyViewNode(VisualElem.Strings.PropertyNodeHotkey_Name, VisualElem.Strings.PropertyNodeHotkey_Description, category, access,
				PropertyViewType.InputHelpComboBoxTreeTableView, text,
				new VisualElementHotkeysPropertiesChangedHelper_Key(key, _ve.Id));
			// The autocomplete list is built once here and reused by every editor the factory
			// creates for this node.
			keyNode.Item.EditorFactory = new HotkeysPropertyEditorFactory(GetHotkeysAutocompleteData());
			InsertNodeToParent(rootNode, keyNode);

			// Raise events nodes
			if (!ambigousKeys && !string.IsNullOrEmpty(key)) {
				EnumPropertyWrapper wrapper = new EnumPropertyWrapper(MouseEventStrings);
				// The combined events flags are passed as an integer both to the wrapper and as
				// the old value of the events helper.
				int wrapperValueCast = (int)events;
				wrapper.StandardObject = wrapperValueCast;
				IPropertyViewNode raiseEventsNode = Utilities.CreatePropertyViewNode(VisualElem.Strings.PropertyNodeHotkeyEvents_Name, VisualElem.Strings.PropertyNodeHotkeyEvents_Description, category,
					PropertyViewAccess.ReadWrite,
					PropertyViewType.Enum,
					wrapper.StandardObject,
					new VisualElementHotkeysPropertiesChangedHelper_Events(wrapperValueCast, _ve.Id));
				raiseEventsNode.Item.ObjectWrapper = wrapper;
				InsertNodeToParent(rootNode, raiseEventsNode);

				// Modifier Nodes (up to one per supported modifier)
				AddModifierNodeIfSupported(HotkeyModifiers.Shift, rootNode, relevantHotkey);
				AddModifierNodeIfSupported(HotkeyModifiers.Alt, rootNode, relevantHotkey);
				AddModifierNodeIfSupported(HotkeyModifiers.Control, rootNode, relevantHotkey);
			}

		}


		private void AddModifierNodeIfSupported(HotkeyModifiers modifier, IPropertyViewNode parent, IHotkey optionalKeyData)
		{
			Debug.Assert(parent != null);
			if (SupportsModifier(modifier)) {
				// A modifier counts as set when its flag is present in the hotkey's Modifiers;
				// with no hotkey data every modifier starts unset.
				bool modifierSet = optionalKeyData != null && (optionalKeyData.Modifiers & modifier) != 0;
				// Resource names are built from the enum name, so Shift gives
				// "PropertyNodeHotkeyShift_Name" and "PropertyNodeHotkeyShift_Description", which
				// are then looked up through the resource manager.
				string keyName = string.Format("PropertyNodeHotkey{0}_Name", modifier.ToString());
				string keyDesription = string.Format("PropertyNodeHotkey{0}_Description", modifier.ToString());
				IPropertyViewNode node = Utilities.CreatePropertyViewNode(APEnvironment.Engine.ResourceManager.GetString(typeof(VisualElem.Strings), keyName), APEnvironment.Engine.ResourceManager.GetString(typeof(VisualElem.Strings), keyDesription), parent.Item.Category, PropertyViewAccess.ReadWrite,
					PropertyViewType.Boolean, modifierSet,
					new VisualElementHotkeysPropertiesChangedHelper_Modifier(modifier, modifierSet, _ve.Id));
				InsertNodeToParent(parent, node);
			}
		}


		/// <summary>
		/// Asks the hotkeys-provider whether he supports the indicated hotkey-modifier.
		/// </summary>
		/// <param name="mod">Modifier to look for.</param>
		/// <returns>True when the modifier is contained in the hotkeys-provider's set of allowed input, false otherwise.</returns>
		/// <remarks>When no hotkeys-provider is attached, true is returned generally.</remarks>
		private bool SupportsModifier(HotkeyModifiers mod)
		{
			return _ve.HotkeysProvider == null || (_ve.HotkeysProvider.AvailableModifiers & mod) != 0;
		}

		/// <summary>
		/// Asks the hotkeys-provider for every possible input and sorts it.
		/// </summary>
		/// <returns>Sorted collection of all available autocomplete-data.</returns>
		private IEnumerable<InputHelpComboBoxTreeTableViewEditorData> GetHotkeysAutocompleteData()
		{
			List<InputHelpComboBoxTreeTableViewEditorData> newSource = new List<InputHelpComboBoxTreeTableViewEditorData>();
			IAvailableHotkeysProvider provider = _ve.HotkeysProvider;
			if (provider != null) {
				foreach (string key in provider.AvailableKeys) {
					// Each entry pairs the localized display name with the canonical key name.
					newSource.Add(new InputHelpComboBoxTreeTableViewEditorData(provider.GetLocalizedKeyName(key), key));
				}
			}
			// Sorted by the localized text using culture-sensitive string.Compare; without a
			// provider the returned list is empty.
			newSource.Sort(
				delegate(InputHelpComboBoxTreeTableViewEditorData data1, InputHelpComboBoxTreeTableViewEditorData data2) {
					return string.Compare(data1.Text, data2.Text);
				}
			);
			return newSource;
		}


		/// <summary>
		/// Convenience method, inserts both child and parent.
		/// </summary>
		/// <param name="nodeParent">Parent node.</param>
		/// <param name="node">Child node.</param>
		private void InsertNodeToParent(IPropertyViewNode nodeParent, IPropertyViewNode node)
		{
			Debug.Assert(nodeParent != null);
			Debug.Assert(node != null);

			node.ParentNode = nodeParent;
			nodeParent.AppendChild(node);
		}


		/// <summary>
		/// Finds the relevant hotkey-configuration data, i.e. search for clicked mouse execute actions.
		/// </summary>
		/// <param name="bAmbigousKeys">Whether ambigous keys were found, or only <c>IExecuteMouseAction</c>s <b>without</b> intersecting key.</param>
		/// <param name="events">Relevant hotkey events for the indicated key.</param>
		/// <returns>Relevant hotkey data, or <c>null</c> when 0 or multiple hotkeys with different keys/modifiers were found.</returns>
		private IHotkey GetRelevantHotkey(out bool bAmbigousKeys, out HotkeyRaiseEvents events)
		{
			Debug.Assert(_hotkeys != null);
			IHotkey hotkeyData = null;
			bAmbigousKeys = false;
			events = HotkeyRaiseEvents.None;
			// Only hotkeys for this element whose action is an IExecuteMouseAction take part in
			// the scan.
			foreach (IHotkeyInput hotkeys in _hotkeys.ConfiguredHotkeys) {
				if (hotkeys.ElementId == _ve.Id && hotkeys.InputAction is IExecuteMouseAction) {
					if (hotkeyData == null) {
						hotkeyData = hotkeys.Hotkey;
						// The first match fixes the reference key and modifiers and starts events
						// with that hotkey's single edge.
						events = hotkeys.Hotkey.ReactToKeyDown ? HotkeyRaiseEvents.OnKeyDown : HotkeyRaiseEvents.OnKeyUp;
					} else {
						// A match with a different key or modifiers ends the scan at once:
						// bAmbigousKeys becomes true and the first hotkey found is returned,
						// together with the events gathered so far.
						if (hotkeys.Hotkey.CanonicalKeyName != hotkeyData.CanonicalKeyName || hotkeys.Hotkey.Modifiers != hotkeyData.Modifiers) {
							bAmbigousKeys = true;
							return hotkeyData;
						} else {
							// Matches with the same key and modifiers merge their edges; one
							// reacting to key down and another to key up give OnKeyDown | OnKeyUp.
							if (hotkeys.Hotkey.ReactToKeyDown) events |= HotkeyRaiseEvents.OnKeyDown;
							else events |= HotkeyRaiseEvents.OnKeyUp;
						}
					}
				}
			}
			return hotkeyData;
		}


		/// <summary>
		/// Returns an array that contains all MouseEvent strings for every possible permutation.
		/// </summary>
		private static string[] MouseEventStrings
		{
			get {
				// BuildPropertyNodes hands this array to EnumPropertyWrapper together with the
				// integer value of the events flags; a new array is created on every access.
				return new string[] {
					VisualElem.Strings.HotkeyRaiseMouse_None,
					VisualElem.Strings.HotkeyRaiseMouse_Down,
					VisualElem.Strings.HotkeyRaiseMouse_Up,
					VisualElem.Strings.HotkeyRaiseMouse_DownUp 
				};
			}
		}


		private GenericVisualElem _ve;
		private IHotkeysConfiguration _hotkeys;
	}





	/// <summary>
	/// Helper class for hotkeys (ambigous) data processing.
	/// </summary>
	abstract class VisualElementHotkeysPropertiesChangedHelper
	{
		/// <summary>
		/// Returns the relevant <see cref="VisualElementHotkeyConfigurationChangedValue"/> type for the subclass, which is an implementation of this helper.
		/// </summary>
		protected abstract VisualElementHotkeyConfigurationChangedValue ValueType { get; }


		/// <summary>
		/// Constructor for the child class.
		/// </summary>
		/// <param name="objOld">Old value for the systemservice.</param>
		/// <param name="iElementId">Relevant visualelement for the node((still must be set in this class)).</param>
		protected VisualElementHotkeysPropertiesChangedHelper(object objOld, int iElementId)
		{
			// The old value is fixed here and returned by every HandlePropertiesChanged call on
			// this instance.
			_oldValue = objOld;
			_iElementId = iElementId;
		}



		/// <summary>
		/// Performs the most generic handling logic.
		/// </summary>
		/// <param name="pn">Relevant <see cref="IPropertyViewNode"/>.</param>
		/// <param name="veToUpdate"><see cref="GenericVisualElem"/> to update.</param>
		/// <param name="value">New value to assign.</param>
		/// <returns>Old value.</returns>
		public object HandlePropertiesChanged(IPropertyViewNode pn, GenericVisualElem veToUpdate, object value, ArrayList ElemAccessRights)
		{
			if (veToUpdate == null) throw new ArgumentNullException("veToUpdate");
			// Stored before the event args are created, because CreateEventArgsWithAccessRights
			// reads this field rather than the parameter.
			_ElemAccessRights = ElemAccessRights;
			// The access-rights variant of the event is raised only when CompilerVersions.GE_V35_4
			// is set; otherwise the rights are stored but not sent.
			if (CompilerVersions.GE_V35_4)
				veToUpdate.RaiseHotkeysWithAccessRighsChanged(CreateEventArgsWithAccessRights(value));
			else
				veToUpdate.RaiseHotkeysChanged(CreateEventArgs(value));

			// A null node skips the view update, but the event has already been raised.
			if (pn != null)
				AssignValueToPropertyNode(pn, value);

			return _oldValue;
		}


		/// <summary>
		/// Sets the value of the <c>IPropertyViewNode</c> object. Default implementation assigns the value to the node's DataObject's property. Can be replaced by subclasses.
		/// </summary>
		/// <param name="pn">Relevant node.</param>
		/// <param name="value">Value to assign.</param>
		protected virtual void AssignValueToPropertyNode(IPropertyViewNode pn, object value)
		{
			pn.Item.DataObject = value;
		}



		/// <summary>
		/// Creates a VisualElementHotkeyConfigurationChangedEventArgs for the relevant hotkeys-change.
		/// </summary>
		/// <param name="value">New Value for the node.</param>
		/// <returns>VisualElementHotkeyConfigurationChangedEventArgs with ValueType as reason, containing node Id and a new value.</returns>
		private VisualElementHotkeyConfigurationChangedEventArgs CreateEventArgs(object value)
		{
			return new VisualElementHotkeyConfigurationChangedEventArgs(ValueType, value, _iElementId);
		}

		private VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights CreateEventArgsWithAccessRights(object value)
		{
			return new VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(ValueType, value, _iElementId, _ElemAccessRights);
		}


		/// <summary>
		/// Store for the old value.
		/// </summary>
		private object _oldValue;
		/// <summary>
		/// Store for the visualelement id.
		/// </summary>
		private int _iElementId;
		/// <summary>
		/// Converted Access Rights for the modification.
		/// </summary>
		private ArrayList _ElemAccessRights;
	}



	/// <summary>
	/// Handles key edits; its old value is the canonical key name or the ambiguity placeholder.
	/// </summary>
	class VisualElementHotkeysPropertiesChangedHelper_Key : VisualElementHotkeysPropertiesChangedHelper
	{
		internal VisualElementHotkeysPropertiesChangedHelper_Key(string stOldValue, int iElementId)
			: base(stOldValue, iElementId)
		{ }


		/// <summary>
		/// Hotkey.
		/// </summary>
		protected override VisualElementHotkeyConfigurationChangedValue ValueType { get { return VisualElementHotkeyConfigurationChangedValue.Key; } }
	}



	/// <summary>
	/// Handles events edits; its old value is the integer of the combined events flags.
	/// </summary>
	class VisualElementHotkeysPropertiesChangedHelper_Events : VisualElementHotkeysPropertiesChangedHelper
	{
		internal VisualElementHotkeysPropertiesChangedHelper_Events(int iOldValue, int iElementId)
			: base(iOldValue, iElementId)
		{ }


		/// <summary>
		/// Mouse-execute action events.
		/// </summary>
		protected override VisualElementHotkeyConfigurationChangedValue ValueType { get { return VisualElementHotkeyConfigurationChangedValue.Events; } }


		/// <summary>
		/// Special handling, because PropertyView retains another object for enum-representation.
		/// </summary>
		protected override void AssignValueToPropertyNode(IPropertyViewNode pn, object value)
		{
			// Events nodes are created with an EnumPropertyWrapper, so the new value goes into the
			// wrapper instead of DataObject.
			pn.Item.ObjectWrapper.StandardObject = value;
		}
	}






	/// <summary>
	/// Handles modifier edits, one instance per modifier node; its old value is whether the
	/// modifier was set.
	/// </summary>
	class VisualElementHotkeysPropertiesChangedHelper_Modifier : VisualElementHotkeysPropertiesChangedHelper
	{
		private HotkeyModifiers _relevantModifier;


		internal VisualElementHotkeysPropertiesChangedHelper_Modifier(HotkeyModifiers modifier, bool bSetBefore, int iElementId)
			:base(bSetBefore, iElementId)
		{
			_relevantModifier = modifier;
		}


		/// <summary>
		/// Hotkey modifier.
		/// </summary>
		protected override VisualElementHotkeyConfigurationChangedValue ValueType
		{
			get {
				// Only a single Control, Shift or Alt flag maps to a change kind; a combination
				// such as Shift | Alt throws InvalidOperationException when the first event is
				// raised.
				switch (_relevantModifier) {
					case HotkeyModifiers.Control: {
						return VisualElementHotkeyConfigurationChangedValue.Control;
					}
					case HotkeyModifiers.Shift: {
						return VisualElementHotkeyConfigurationChangedValue.Shift;
					}
					case HotkeyModifiers.Alt: {
						return VisualElementHotkeyConfigurationChangedValue.Alt;
					}
					default:
						throw new InvalidOperationException("Unexpected hotkeys modifier");
				}
			}
		}
	}




	/// <summary>
	/// Handles access-rights edits; its old value is whatever object the creator passes in.
	/// </summary>
	class VisualElementHotkeysPropertiesChangedHelper_AccessRights : VisualElementHotkeysPropertiesChangedHelper
	{

		internal VisualElementHotkeysPropertiesChangedHelper_AccessRights(object stOldValue, int iElementId)
			: base(stOldValue, iElementId)
		{ }


		/// <summary>
		/// Access rights.
		/// </summary>
		protected override VisualElementHotkeyConfigurationChangedValue ValueType { get { return VisualElementHotkeyConfigurationChangedValue.AccessRights; } }
	}
}
