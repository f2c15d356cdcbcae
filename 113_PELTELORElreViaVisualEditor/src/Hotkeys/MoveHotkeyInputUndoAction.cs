using System.Diagnostics;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Represents an action to move a hotkeys input in hotkeys configuration.
    /// </summary>
    public class MoveHotkeyInputUndoAction : SingleHotkeyInputUndoAction
    {

        /// <summary>
        /// Both indices are fixed when the action is built. Undo runs the same move with the
        /// indices swapped, for example 2→4 on redo and 4→2 on undo.
        /// </summary>
        private int _iOldIndex;
        private int _iNewIndex;


        /// <summary>
        /// Initializes a new instance of <see cref="MoveHotkeyInputUndoAction"/>.
        /// </summary>
        /// <param name="editor">The editor for which to create the action.</param>
        /// <param name="node">The node representing the hotkey to move in the editor.</param>
        /// <param name="iOffset">The offset by which to move the hotkey. May be negative!</param>
        public MoveHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node, int iOffset)
            : base(editor, node)
        {
            _iOldIndex = node.GetIndex(node);
            // The new index is not range-checked here. Offsets that point outside the list show up
            // only when the move runs.
            _iNewIndex = _iOldIndex + iOffset;
        }


        /// <summary>
        /// Undo action.
        /// </summary>
        /// <returns>Should return null.</returns>
        protected override object DoUndo()
        {
            MoveHotkey(_iNewIndex, _iOldIndex);
            return null;
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <returns>Should return null.</returns>
        protected override object DoRedo()
        {
            MoveHotkey(_iOldIndex, _iNewIndex);
            return null;
        }

        private void MoveHotkey(int iOldIndex, int iNewIndex)
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);

            // A move is done as remove, then insert of the removed input. The removed input's
            // id is kept and reapplied below, so references by id survive the move.
            IHotkeyInput oldInput = hotkeys.RemoveHotkeyAt(iOldIndex);
            Debug.Assert(oldInput != null);

            HotkeyInputId = oldInput.Id;

            // The removed input itself is reinserted, so all of its own data is kept.
            IHotkeyInput newInput = hotkeys.InsertHotkeyAt(iNewIndex, oldInput);

            // Restore id
            hotkeys.SetHotkeyInputId(newInput, HotkeyInputId);

            // The view is updated after the configuration, with the same indices, so both stay in
            // the same order.
            Editor.MoveNodes(iOldIndex, iNewIndex);
        }

    }

}
