/*
 * Diff tree leaf for whether a hotkey reacts on key down or key up. It compares that flag, shows
 * it as a key-down or key-up name, and reads or writes it through Value and AssignValue.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal sealed class HotkeyUpDownNode : HotkeyModifiableNode
	{
		internal HotkeyUpDownNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
			: base(provider, hotkey)
		{}

		public override string GetString()
		{
			// Value boxes ReactToKeyDown: true gives the key-down name, false the key-up name.
			bool down = (bool)Value;
			if(false == down)
			{
				return HotkeysStrings.KeyUp_Name;
			}
			else
			{
				return HotkeysStrings.KeyDown_Name;
			}
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as HotkeyUpDownNode;
			if(null == other)
			{
				return false;
			}

			return _hotkey.Hotkey.ReactToKeyDown == other._hotkey.Hotkey.ReactToKeyDown;
		}

		protected override void AssignValue(IHotkeyInput hotkey, object value)
		{
			System.Diagnostics.Debug.Assert(null != hotkey, "hotkey != null");
			hotkey.Hotkey.ReactToKeyDown = (bool)value;
		}

		public override object Value
		{
			get
			{
				return _hotkey.Hotkey.ReactToKeyDown;
			}
		}
	}
}
