using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Changes the state of a permission of a group with one click: granted becomes denied, denied
	/// becomes cleared, any other state becomes granted. A permission that is not available (Unknown)
	/// is left alone.
	/// </summary>
	internal class RightsTreeTableViewEditor : ITreeTableViewEditor
	{
		internal static readonly RightsTreeTableViewEditor Singleton = new RightsTreeTableViewEditor();

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			bEditComplete = true;
			return null;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			int nColumnIndex;
			TreeTableView view = node.View;
			if (view == null || view.GetFocusedNode(out nColumnIndex) != node)
				return null;
			object value = node.CellValues[nColumnIndex];
			if (!(value is State) || (State)value == State.Unknown)
				return null;
			switch ((State)value)
			{
				case State.Granted:
					return State.Denied;
				case State.Denied:
					return State.Cleared;
				default:
					return State.Granted;
			}
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
