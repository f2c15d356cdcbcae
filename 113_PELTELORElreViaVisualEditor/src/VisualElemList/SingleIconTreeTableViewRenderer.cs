using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Renders a single icon, centered in the cell.
	/// </summary>
	public class SingleIconTreeTableViewRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// A single shared renderer instance; it holds no per-cell state, so all padlock columns
		/// can use it.
		/// </summary>
		static private ITreeTableViewRenderer s_Padlock = new SingleIconTreeTableViewRenderer();

		/// <summary>
		/// Draws the node's icon centered in the cell.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		public void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			PELTELOR.ElreVia.Controls.Controls.TreeTableView view = node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.");
			
			PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData icon = node.CellValues[nColumnIndex] as PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData;
			Rectangle cellonly = node.GetBounds(nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.TextBounds);
			if ((icon != null) && (icon.Image != null))
			{
				// Draws nothing unless the cell is more than the icon width plus 4 pixels wide, so
				// a narrow column shows no clipped icon.
				if (cellonly.Width > SystemInformation.SmallIconSize.Width + 4) 
				{
					// Horizontal centering: with a 40-pixel cell and a 16-pixel icon the image
					// starts 20 - 8 = 12 pixels from the cell's left edge.
					int nLeft = (cellonly.Width / 2) - (SystemInformation.SmallIconSize.Width / 2);
					// Vertical centering with one extra pixel down; with a 20-pixel row and a
					// 16-pixel icon the top is 1 + 2 = 3 pixels below the cell top.
					g.DrawImageUnscaled(icon.Image, cellonly.Left + nLeft, cellonly.Top + 1 + (cellonly.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
				}
			}
		}

		/// <summary>
		/// Returns the string representation for the node's value.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public string GetStringRepresentation(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			// The cell shows only an icon, so it has no text for copying or sorting.
			return string.Empty;
		}

		/// <summary>
		/// Returns the preferred width, which is the width of a small icon.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public int GetPreferredWidth(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return SystemInformation.SmallIconSize.Width;
		}

		/// <summary>
		/// Returns the editable area.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public Rectangle GetEditableArea(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			return node.GetBounds(nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.EditWindowBounds);
		}

		/// <summary>
		/// Returns an instance.
		/// </summary>
		static public ITreeTableViewRenderer Padlock {get{return s_Padlock;}}
	}
}
