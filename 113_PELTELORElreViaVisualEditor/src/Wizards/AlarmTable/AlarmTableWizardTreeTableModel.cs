/*
 * Table model behind the wizard's grid, with three columns: a tick box, a read-only action label
 * and an editable variable name. Rows are root nodes under the model's sentinel, and Nodes returns
 * a snapshot array of them. Node edits raise two notifications: the base RaiseChanged for the view
 * and AlarmTableWizardChanged for the controller. A nested renderer enforces a minimum column
 * width and greys out text of unticked rows.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
	using System.Drawing;


	public sealed class AlarmTableWizardTreeTableModel : AbstractTreeTableModel
	{
		internal AlarmTableWizardTreeTableModel()
		{
			// Column order must match the node's column indices: 0 tick box, 1 action, 2 variable.
			this.UnderlyingModel.AddColumn(" ", HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox,
				CheckBoxTreeTableViewEditor.CheckBox, true);
			this.UnderlyingModel.AddColumn(Strings.AlarmTableWizardActionColumn_Title, HorizontalAlignment.Left,
				new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.AlarmTableWizardVariableColumn_Title, HorizontalAlignment.Left,
				new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, true);
		}

		internal void AddNode(AlarmTableWizardTreeTableNode node)
		{
			this.UnderlyingModel.AddRootNode(node);
		}

		/// <summary>
		/// Builds a new array on each access; the cast requires every root child to be an
		/// AlarmTableWizardTreeTableNode.
		/// </summary>
		internal AlarmTableWizardTreeTableNode[] Nodes
		{
			get
			{
				int nChildCount = this.UnderlyingModel.Sentinel.ChildCount;
				AlarmTableWizardTreeTableNode[] childNodes = new AlarmTableWizardTreeTableNode[nChildCount];
				for (int nIdx = 0; nIdx < nChildCount; ++nIdx)
				{
					childNodes[nIdx] = (AlarmTableWizardTreeTableNode) this.UnderlyingModel.Sentinel.GetChild(nIdx);
				}
				return childNodes;
			}
		}

		internal void RaiseChanged(AlarmTableWizardTreeTableNode node)
		{
			// The event carries the sentinel as parent and the node's index under it so the view
			// can refresh that row.
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}

		internal delegate void AlarmTableWizardEventHandler();

		internal event AlarmTableWizardTreeTableModel.AlarmTableWizardEventHandler AlarmTableWizardChanged;
    /// <summary>
    /// With no subscriber the call does nothing.
    /// </summary>
    internal void RaiseAlarmTableWizardChanged()
    {
      if (null != AlarmTableWizardChanged)
        AlarmTableWizardChanged();
    }

		private sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
		{
			private int _iMinWidth;
			internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth) : base(false)
			{
				_iMinWidth = iMinWidth;
			}

			public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				int nPrefWidth = base.GetPreferredWidth(node, nColumnIndex, g);
				// Returns the larger of the base preferred width and the minimum, e.g. 120 gives
				// 170 and 200 gives 200.
				return _iMinWidth < nPrefWidth ? nPrefWidth : _iMinWidth;
			}

			protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
			{
				// Reads the tick column as a bool; unticked rows are drawn in dark gray, ticked
				// rows use the base colour.
				if (!(bool) node.CellValues[AlarmTableWizardTreeTableNode.COLIDX_SELECTED])
				{
					return new SolidBrush(Color.DarkGray);
				}
				return base.GetForeColorBrush(node, nColumnIndex);
			}
		}
	}
}
