/*
 * Paints the cells of the trace tree table. A cell whose TraceTreeData asks for a color gets a
 * small gray-bordered swatch, filled with the data's color when visible and white when hidden, and
 * its text is drawn to the right of it. Every caller shares one instance through Renderer.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	#region TraceTreeTableViewRenderer
	/// <summary>
	/// Summary description for TraceTreeTableViewRenderer
	/// </summary>
	internal sealed class TraceTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region statics

		/// <summary>
		/// Shared by every caller of Renderer.
		/// </summary>
		private static ITreeTableViewRenderer s_renderer = new TraceTreeTableViewRenderer();
		/// <summary>
		/// Fills the swatch of hidden entries, so a hidden variable shows an empty box instead of
		/// its color.
		/// </summary>
		private static System.Drawing.Brush s_brushInvisible = new SolidBrush(System.Drawing.Color.White);

		public static ITreeTableViewRenderer Renderer { get { return s_renderer; } }

		#endregion
	
		#region TraceTreeTableViewRenderer - constructor

		public TraceTreeTableViewRenderer() : base(false) { }

		#endregion

		#region overridden methods

		/// <summary>
		/// Throws when the node, graphics, view or cell data is missing. The 16x6 swatch sits 4 px
		/// from the left edge and is centered vertically. In a 20 px high cell at Top 0, its top is
		/// 0 + 10 - 3 = 7. Text starts 16 + 10 = 26 px right of the cell edge when a swatch is
		/// drawn, and 10 px right otherwise.
		/// </summary>
		public override void DrawCell( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");
			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");
			TraceTreeData treeData = node.CellValues[nColumnIndex] as TraceTreeData;

			if (treeData == null)
				throw new ArgumentException("No node data");
			Rectangle cellRectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.CellBounds);

			string stText;
			if (treeData.ShowColor)
			{
                const int iColorWidth = 16;
                const int iColorHeight = 6;
                using (Brush brush = new SolidBrush(treeData.GetColor()))
				{
					using (Pen pen = new System.Drawing.Pen(System.Drawing.Color.Gray))
					{
                        Rectangle fillRectangle = new Rectangle(cellRectangle.Left + 4, cellRectangle.Top + (cellRectangle.Height / 2) - (iColorHeight / 2), iColorWidth, iColorHeight);
                        if (treeData.Visible)
                            g.FillRectangle(brush, fillRectangle);
                        else
                            g.FillRectangle(s_brushInvisible, fillRectangle);
						g.DrawRectangle(pen, fillRectangle);
					}
				}
				// move cell rectangle to the right to avoid drawing text over the color area
                cellRectangle.Offset(iColorWidth, 0);
			}

			stText = treeData.Text;
			if (stText != null)
			{
				StringFormat sf = GetStringFormat(view, nColumnIndex);
				cellRectangle.X += 10;
				cellRectangle.Width -= 2;
				using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(backColorBrush, cellRectangle);
				}
				using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
				{
					using (Font ctrlFont = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
					{
						g.DrawString(stText, ctrlFont, foreColorBrush, cellRectangle, sf);
					}
				}
			}
		}

		/// <summary>
		/// Reserves 15 extra pixels for the color marker on top of the base text width.
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g) + 15; //15 is the marker lenght
		}

        /// <summary>
        /// Null gives null, but any other value that is not TraceTreeData throws.
        /// </summary>
        protected override string ConvertToString(Object value)
        {
            if (value != null)
            {
                TraceTreeData treeData = value as TraceTreeData;
                if (treeData == null)
                    throw new ArgumentException("No node data");
                return treeData.Text;
            }
            else
                return null;
        }

		/// <summary>
		/// The whole cell, swatch included, counts as editable.
		/// </summary>
		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			return node.GetBounds(nColumnIndex, CellBoundsPortion.CellBounds);
		}

		/// <summary>
		/// Unlike DrawCell, returns an empty string instead of throwing when the cell holds no
		/// TraceTreeData.
		/// </summary>
		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			string text = string.Empty;
			TraceTreeData treeData = node.CellValues[nColumnIndex] as TraceTreeData;
			if (treeData != null)
				text = treeData.Text;
			return text;
		}

		#endregion
	}
	#endregion
}
