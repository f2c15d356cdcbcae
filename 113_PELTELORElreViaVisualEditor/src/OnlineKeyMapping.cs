/*
 * Translates Windows Forms key values into HotkeysKeyCode numbers and modifier flags, both
 * returned as uint. MapKey handles a single key code: letters and top-row digits are mapped by
 * their offset inside contiguous ranges, the other supported keys go through an explicit switch,
 * and anything else gives 0. MapModifieres looks only at the Alt, Control and Shift bits and
 * combines the matching HotkeyModifiers flags, so a key and its modifiers are translated by two
 * separate calls. Neither method keeps state.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class OnlineKeyMapping
    {
        /// <summary>
        /// Converts the windows forms key to its corresponding HotkeysKeyCode
        /// </summary>
        /// <param name="key">windows forms key</param>
        /// <returns>HotkeysKeyCode for the given key, id no code could be found, 0 is returned</returns>
        internal static uint MapKey(Keys key)
        {
            // A value that still carries modifier bits, such as Keys.A | Keys.Control, is larger
            // than every key code tested below and matches no case, so it yields 0; pass the bare
            // key code. Letters use key - Keys.A as an offset from HEK_A, so Keys.C gives HEK_A +
            // 2, and digits use key - Keys.D0 from HEK_0, so Keys.D7 gives HEK_0 + 7; both rely on
            // the HotkeysKeyCode values for these keys being consecutive and in the same order.
            HotkeysKeyCode keyCode;

			// Alphabet
			if (key >= Keys.A && key <= Keys.Z)
				keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_A + (key - Keys.A));
			// Numbers
			else if (key >= Keys.D0 && key <= Keys.D9)
                keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_0 + (key - Keys.D0));
			// Othe keys
			else
			{
				// Keys outside the letter and digit ranges are matched one by one; this includes
				// the numeric keypad digits, which are separate Keys values from D0 to D9.
				switch (key)
				{
					case Keys.Back: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_BACK); break;
					case Keys.Tab: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_TAB); break;
					case Keys.Return: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_RETURN); break;
					case Keys.Pause: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_PAUSE); break;

					case Keys.Escape: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_ESCAPE); break;
					case Keys.Space: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_SPACE); break;
					case Keys.PageUp: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_PAGEUP); break;
					case Keys.PageDown: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_PAGEDOWN); break;
					case Keys.End: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_END); break;
					case Keys.Home: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_HOME); break;
					case Keys.Left: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_LEFT); break;
					case Keys.Up: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_UP); break;
					case Keys.Right: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_RIGHT); break;
					case Keys.Down: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_DOWN); break;
					case Keys.Print: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_PRINT); break;
					case Keys.Insert: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_INSERT); break;
					case Keys.Delete: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_DELETE); break;

					// Numpad keys
					case Keys.NumPad0: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0); break;
					// NumPad1 to NumPad9 are computed as offsets from HEK_NUMPAD0, so NumPad4
					// gives HEK_NUMPAD0 + 4; this assumes the keypad digit codes follow each
					// other.
					case Keys.NumPad1: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 1); break;
					case Keys.NumPad2: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 2); break;
					case Keys.NumPad3: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 3); break;
					case Keys.NumPad4: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 4); break;
					case Keys.NumPad5: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 5); break;
					case Keys.NumPad6: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 6); break;
					case Keys.NumPad7: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 7); break;
					case Keys.NumPad8: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 8); break;
					case Keys.NumPad9: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_NUMPAD0 + 9); break;
					case Keys.Multiply: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_MULTIPLY); break;
					case Keys.Add: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_ADD); break;
					case Keys.Separator: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_SEPARATOR); break;
					case Keys.Subtract: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_SUBTRACT); break;
					case Keys.Decimal: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_DECIMAL); break;
					case Keys.Divide: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_DIVIDE); break;

					// Function keys
					case Keys.F1: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1); break;
					// F2 to F24 are offsets from HEK_F1, where Fn gives HEK_F1 + (n - 1), so F12
					// gives HEK_F1 + 11; this assumes the function key codes are consecutive.
					case Keys.F2: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 1); break;
					case Keys.F3: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 2); break;
					case Keys.F4: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 3); break;
					case Keys.F5: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 4); break;
					case Keys.F6: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 5); break;
					case Keys.F7: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 6); break;
					case Keys.F8: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 7); break;
					case Keys.F9: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 8); break;
					case Keys.F10: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 9); break;
					case Keys.F11: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 10); break;
					case Keys.F12: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 11); break;
					case Keys.F13: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 12); break;
					case Keys.F14: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 13); break;
					case Keys.F15: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 14); break;
					case Keys.F16: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 15); break;
					case Keys.F17: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 16); break;
					case Keys.F18: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 17); break;
					case Keys.F19: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 18); break;
					case Keys.F20: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 19); break;
					case Keys.F21: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 20); break;
					case Keys.F22: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 21); break;
					case Keys.F23: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 22); break;
					case Keys.F24: keyCode = (HotkeysKeyCode)(HotkeysKeyCode.HEK_F1 + 23); break;

					// Unlisted keys, including a modifier key such as ShiftKey pressed alone,
					// return 0, the value that signals that no mapping exists.
					default:
						return 0;
				}
 			}

            // Only reached when one of the branches above assigned keyCode; the enum value is
            // returned as its underlying number.
            return (uint) keyCode;
        }

        /// <summary>
        /// Converts the windows forms modifieres into HotkeysModifiere flags
        /// </summary>
        /// <param name="modifiers">modifier states</param>
        /// <returns>HotkeyModifiers for the given modifiers, 0 if no suitable code mapping was found</returns>
        internal static uint MapModifieres(Keys modifiers)
        {
            // Starts with no flags, so input with none of the three modifier bits set returns 0.
            // Each bit is tested on its own and OR-ed in, so Keys.Control | Keys.Shift gives HOT_C
            // | HOT_S, while a key code in the low bits and any other bits are ignored.
            HotkeyModifiers code = 0;
            if ((modifiers & Keys.Alt) != 0)
                code |= HotkeyModifiers.HOT_A;

            if ((modifiers & Keys.Control) != 0)
                code |= HotkeyModifiers.HOT_C;

            if ((modifiers & Keys.Shift) != 0)
                code |= HotkeyModifiers.HOT_S;

            return (uint)code;
        }
    }
}
