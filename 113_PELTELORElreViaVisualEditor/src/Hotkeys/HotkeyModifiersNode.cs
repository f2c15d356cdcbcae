/*
 * Diff tree leaf for a hotkey's modifier flags. It compares them as a whole and shows them as a
 * comma-separated list of names, while Value and AssignValue read the flags and write them onto a
 * given hotkey.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal sealed class HotkeyModifiersNode : HotkeyModifiableNode
	{
		internal HotkeyModifiersNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
			: base(provider, hotkey)
		{}

		/// <summary>
		/// Names come in the fixed order Shift, Ctrl, Alt; for example Ctrl|Shift yields the Shift
		/// name, then the Ctrl name. Bits other than these three give no text.
		/// </summary>
		private static IEnumerable<string> SeparateModifierTexts(HotkeyModifiers modifiers)
		{
			if(0 != (modifiers & HotkeyModifiers.Shift))
			{
				yield return HotkeysStrings.Shift_Name;
			}
			if(0 != (modifiers & HotkeyModifiers.Ctrl))
			{
				yield return HotkeysStrings.Ctrl_Name;
			}
			if(0 != (modifiers & HotkeyModifiers.Alt))
			{
				yield return HotkeysStrings.Alt_Name;
			}
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as HotkeyModifiersNode;
			if(null == other)
			{
				return false;
			}

			return _hotkey.Hotkey.Modifiers == other._hotkey.Hotkey.Modifiers;
		}

		public override string GetString()
		{
			return ModifierText(_hotkey.Hotkey.Modifiers);
		}

		protected override void AssignValue(IHotkeyInput hotkey, object value)
		{
			System.Diagnostics.Debug.Assert(null != hotkey, "hotkey != null");
			hotkey.Hotkey.Modifiers = (HotkeyModifiers)value;
		}

		public override object Value
		{
			get
			{
				return _hotkey.Hotkey.Modifiers;
			}
		}

		private static string ModifierText(HotkeyModifiers modifiers)
		{
			// With no modifier set, the result is an empty string.
			return string.Join(", ", SeparateModifierTexts(modifiers));
		}
	}
}
