using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// undo action for removing an input
	/// </summary>
	public class RemoveHotkeyInputUndoAction
		: AbstractUndoAction
	{
		public RemoveHotkeyInputUndoAction(HotkeysEditor editor, HotkeyIdentificationAndLocation[] hotkeys)
			: base(editor)
		{
			if(hotkeys==null)
				throw new ArgumentNullException("hotkeys");

			// sort them ascending
			Array.Sort<HotkeyIdentificationAndLocation>(
				hotkeys, 
				delegate(HotkeyIdentificationAndLocation hk1, HotkeyIdentificationAndLocation hk2) { return hk1.Index-hk2.Index; }
				);

			_hotkeyInfoToDelete = hotkeys;
		}

		protected override object DoUndo()
		{
			IHotkeysConfiguration modifiableHotkeys = GetModifiableHotkeys();
			System.Diagnostics.Debug.Assert(modifiableHotkeys != null);
			// _storedInputs is filled only by DoRedo, so undo assumes a redo has run before it.
			System.Diagnostics.Debug.Assert(_storedInputs != null);
			System.Diagnostics.Debug.Assert(_hotkeyInfoToDelete != null);
			System.Diagnostics.Debug.Assert(_storedInputs.Length == _hotkeyInfoToDelete.Length);

			// re-insert at positions
			// this works because we sort the positions ascending when we create the undo action

			for(int i=0; i<_storedInputs.Length; ++i)
			{
				// Indices are positions in the list before removal. Inserting from low to high
				// restores them: for removed rows 2 and 5, row 2 is back in place before inserting
				// at 5.
				HotkeyIdentificationAndLocation info = _hotkeyInfoToDelete[i];
				IHotkeyInput input = _storedInputs[i];
				// undo action should not get the hotkeys view-items to be re-created
				// with other ids, so use the input id here!
				IHotkeyInput addedHotkey = modifiableHotkeys.InsertHotkeyAt(info.Index, input);
				// The original id is restored so the view items and other undo entries still match
				// this hotkey.
				modifiableHotkeys.SetHotkeyInputId(addedHotkey, input.Id);
				// transparently add the view item
				Editor.AddInputToView(addedHotkey, info.Index);
			}

			return null;
		}

		protected override object DoRedo()
		{
			IHotkeysConfiguration modifiableHotkeys = GetModifiableHotkeys();
			System.Diagnostics.Debug.Assert(modifiableHotkeys != null);
			System.Collections.Generic.List<IHotkeyInput> storedInputsList = new System.Collections.Generic.List<IHotkeyInput>();
			System.Collections.Generic.List<HotkeyIdentificationAndLocation> hotkeysToDeleteList = new System.Collections.Generic.List<HotkeyIdentificationAndLocation>();

			foreach(HotkeyIdentificationAndLocation info in _hotkeyInfoToDelete)
			{
				IHotkeyInput hotkey = modifiableHotkeys.GetHotkey(info.Id);
				if(hotkey != null)
				{
					// The clone is taken before removal, so undo holds its own copy.
					storedInputsList.Add((IHotkeyInput) hotkey.Clone());
				}
				// Removal goes by id, not index, so the positions shifting during this loop do not
				// matter.
				modifiableHotkeys.RemoveHotkeyInput(info.Id);
				// transparently remove the view item
				Editor.RemoveNodeFromView(info.Id);
				hotkeysToDeleteList.Add(info);
			}

			_storedInputs = storedInputsList.ToArray();
			_hotkeyInfoToDelete = hotkeysToDeleteList.ToArray();

			return null;
		}

		private HotkeyIdentificationAndLocation[] _hotkeyInfoToDelete;
		// the hotkeys we have deleted, for undo restore
		private IHotkeyInput[] _storedInputs;
	}
}
