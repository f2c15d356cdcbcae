using System;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Represents an action to edit a hotkeys input in hotkeys configuration.
    /// </summary>
    public class EditHotkeyInputUndoAction : SingleHotkeyInputUndoAction
    {

        /// <summary>
        /// Clone of the input taken just before the last redo overwrote it. Undo needs it, so undo
        /// before any redo fails the assert.
        /// </summary>
        private IHotkeyInput _storedOldInput;


        /// <summary>
        /// Initializes a new instance of <see cref="EditHotkeyInputUndoAction"/>.
        /// </summary>
        /// <param name="editor">The editor for which to create the action.</param>
        /// <param name="node">The node representing the hotkey to edit in the editor.</param>
        public EditHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node)
            : base(editor, node)
        {
        }


        /// <summary>
        /// Undo action.
        /// </summary>
        /// <returns>Should return null.</returns>
        protected override object DoUndo()
        {
            Debug.Assert(_storedOldInput != null);

            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);
            IHotkeyInput input = hotkeys.GetHotkey(HotkeyInputId);
            Debug.Assert(input != null);

            input.Hotkey.CanonicalKeyName = _storedOldInput.Hotkey.CanonicalKeyName;
            input.Hotkey.Modifiers = _storedOldInput.Hotkey.Modifiers;
            input.Hotkey.ReactToKeyDown = _storedOldInput.Hotkey.ReactToKeyDown;
            input.InputAction = _storedOldInput.InputAction;
            input.ElementId = _storedOldInput.ElementId;
            // Access rights are restored, even when they were null, whenever the live input
            // supports IHotkeyInput2.
            if (input is IHotkeyInput2)
            {
                IHotkeyInput2 input2 = (IHotkeyInput2)input;
                input2.AccessRights = ((IHotkeyInput2)_storedOldInput).AccessRights;
                Editor.RefreshNode(input2);
            }
            else
            {
                Editor.RefreshNode(input);
            }

            return null;
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <returns>Should return the unique id of the modified hotkeys input, i.e. the same id as stored in <see cref="SingleHotkeyInputUndoAction.HotkeyInputId"/>.</returns>
        protected override object DoRedo()
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);
            IHotkeyInput input = hotkeys.GetHotkey(HotkeyInputId);
            Debug.Assert(input != null);

            // The clone is taken on every redo, so the input must implement ICloneable.
            _storedOldInput = (IHotkeyInput)((ICloneable)input).Clone();

            input.Hotkey.CanonicalKeyName = NewCanonicalKeyName;
            input.Hotkey.Modifiers = NewKewModifiers;
            input.Hotkey.ReactToKeyDown = NewReactToKeyDown;
            input.InputAction = NewInputAction;
            input.ElementId = NewVisualizationElementId;
            // Access rights are written only when the input supports IHotkeyInput2. Plain inputs
            // keep only key, modifiers, action and element.
            if (input is IHotkeyInput2)
            {
                var input2 = input as IHotkeyInput2;
                input2.AccessRights = NewAccessRights;
                Editor.RefreshNode(input2);
            }
            else
            {
                Editor.RefreshNode(input);
            }

            return null;
        }

    }
}
