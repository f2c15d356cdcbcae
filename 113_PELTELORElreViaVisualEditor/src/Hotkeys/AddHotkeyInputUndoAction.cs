using System.Diagnostics;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Represents an action to add a hotkeys input to hotkeys configuration.
    /// </summary>
    public class AddHotkeyInputUndoAction : SingleHotkeyInputUndoAction
    {

        /// <summary>
        /// Set by the first redo. Later redos reuse the id captured then, so undo entries that
        /// refer to this input by id keep working.
        /// </summary>
        private bool _bFirstRedoDone;
        bool _bInsertToView;
        int _iInsertIndex = -1;


        /// <summary>
        /// Initializes a new instance of <see cref="AddHotkeyInputUndoAction"/>.
        /// </summary>
        /// <param name="editor">The editor for which to create the action.</param>
        /// <param name="node">The node representing the hotkey to add to the editor.</param>
        public AddHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node)
            : base(editor, node)
        {
        }


        /// <summary>
        /// Initializes a new instance of <see cref="AddHotkeyInputUndoAction"/>.
        /// </summary>
        /// <param name="editor">The editor for which to create the action.</param>
        /// <param name="bInsertToView">Determines if the new input is added to the view on the first redo.</param>
        /// <param name="hotkeyOrg">The original hotkey to be added.</param>
        /// <param name="iInsertIndex">The index at which to insert the hotkey, or a negative value to append it.</param>
        public AddHotkeyInputUndoAction(HotkeysEditor editor, bool bInsertToView, IHotkeyInput hotkeyOrg, int iInsertIndex)
            : base(editor, hotkeyOrg)
        {
            // When false, the first redo changes only the configuration. Later redos always add
            // the input to the view.
            _bInsertToView = bInsertToView;
            _iInsertIndex = iInsertIndex;
        }


        /// <summary>
        /// Undo action.
        /// </summary>
        /// <returns>Should return null.</returns>
        protected override object DoUndo()
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);

            // The input is removed by id, not by index, so earlier moves of other inputs do not
            // affect which one is removed.
            hotkeys.RemoveHotkeyInput(HotkeyInputId);

            Editor.RemoveNodeFromView(HotkeyInputId);

            return null;
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <returns>Should return the unique id of the newly created hotkeys input.</returns>
        protected override object DoRedo()
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);

            IHotkeyInput newInput;
            // A negative index appends. Any other index is passed through unchecked, so it must be
            // valid for the configuration at the time of the redo.
            if (_iInsertIndex < 0)
                newInput = hotkeys.AddHotkeyInput(hotkeys.CreateHotkey(NewCanonicalKeyName, NewKewModifiers, NewReactToKeyDown, NewInputAction, NewVisualizationElementId));
            else
                newInput = hotkeys.InsertHotkeyAt(_iInsertIndex, hotkeys.CreateHotkey(NewCanonicalKeyName, NewKewModifiers, NewReactToKeyDown, NewInputAction, NewVisualizationElementId));
            if (NewAccessRights != null && newInput is IHotkeyInput2)
                ((IHotkeyInput2)newInput).AccessRights = NewAccessRights;

            // CreateHotkey produces an input with a fresh id. After the first redo the original id
            // is written back so that the id stays the same across undo and redo cycles.
            if (_bFirstRedoDone)
                // replace with original id
                hotkeys.SetHotkeyInputId(newInput, HotkeyInputId);
            else
                HotkeyInputId = newInput.Id;

            // The view is updated on the first redo only when bInsertToView was set. It is always
            // updated on a re-redo, because undo removed the node from the view.
            if (_bFirstRedoDone || _bInsertToView)
                Editor.AddInputToView(newInput, _iInsertIndex);

            _bFirstRedoDone = true;

            return newInput.Id;
        }

    }

}
