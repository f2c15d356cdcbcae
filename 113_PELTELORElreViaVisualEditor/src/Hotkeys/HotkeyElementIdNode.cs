/*
 * Diff tree leaf holding the element id of a hotkey. It compares, shows and reads that id, and
 * writes a new one onto a given hotkey.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal sealed class HotkeyElementIdNode : HotkeyModifiableNode
	{
		internal HotkeyElementIdNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
			: base(provider, hotkey)
		{}

		public override object Value
		{
			get
			{
				return _hotkey.ElementId;
			}
		}

		protected override void AssignValue(IHotkeyInput hotkey, object value)
		{
			// The value must be a boxed int, or the cast throws.
			hotkey.ElementId = (int)value;
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as HotkeyElementIdNode;
			if(null == other)
			{
				return false;
			}

			return _hotkey.ElementId == other._hotkey.ElementId;
		}

		public override string GetString()
		{
			return _hotkey.ElementId.ToString();
		}
	}
}
