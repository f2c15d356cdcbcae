/*
 * Paints a small flat button labelled with three dots in the type-details column, for rows whose
 * cell value is the variable node itself. The column width is fixed. Any other cell value, such as
 * the empty string a node returns when its type has no details, leaves the cell blank.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class SymbolConfigTypeInfoButtonRenderer : LabelTreeTableViewRenderer
	{
		internal static readonly SymbolConfigTypeInfoButtonRenderer Singleton = new SymbolConfigTypeInfoButtonRenderer();

		private SymbolConfigTypeInfoButtonRenderer() : base(false) {}

		#region ICellRenderer

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			return 23; // three pixels border
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// Any exception during painting is caught and dropped. The cell then stays blank or
			// partly drawn, and the exception does not leave this method.
			try
			{
				SymbolConfigVariableTreeTableNode treeNode = node.CellValues[nColumnIndex]
					as SymbolConfigVariableTreeTableNode;
				if (treeNode == null)
					return;
                
				Rectangle rtCell = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
				// Shrinks the full cell bounds by one pixel on every side, so the button keeps a
				// gap from neighbouring cells.
				rtCell.X++;
				rtCell.Y++;
				rtCell.Width -= 2;
				rtCell.Height -= 2;
				
				
				ControlPaint.DrawButton(g, rtCell, ButtonState.Flat);
				g.DrawString("...", ((Control)node.View).Font, Brushes.Black, rtCell, _centerFormat);
			}
			catch
			{ }
		}

		#endregion		
	}
}
