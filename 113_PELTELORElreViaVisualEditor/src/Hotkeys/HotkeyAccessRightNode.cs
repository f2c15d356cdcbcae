/*
 * Diff tree leaf for one access-right entry of a hotkey, holding the group name and operable flag
 * and showing them on one line. Two such nodes match flatly only when both values are equal.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal sealed class HotkeyAccessRightNode : HotkeyRelatedDiffNode
	{
		private IVisuAccessRightHotkeyInfo _rights;

		internal HotkeyAccessRightNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey, IVisuAccessRightHotkeyInfo rights)
			: base(provider, hotkey)
		{
			System.Diagnostics.Debug.Assert(null != rights, "rights != null");
			_rights = rights;
		}

		internal IVisuAccessRightHotkeyInfo Rights
		{
			get { return _rights; }
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as HotkeyAccessRightNode;

			// A node of another type makes the cast yield null, so it never matches.
			return null != other && _rights.GroupName == other._rights.GroupName && _rights.IsOperable == other._rights.IsOperable;
		}

		public override string GetString()
		{
			return string.Format("{0}: {1}", _rights.GroupName,
				((_rights.IsOperable) ? HotkeysStrings.Operable : HotkeysStrings.NotOperable));
		}
	}
}
