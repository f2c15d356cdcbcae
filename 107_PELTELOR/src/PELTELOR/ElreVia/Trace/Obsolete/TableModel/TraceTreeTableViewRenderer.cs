using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
	///<summary>
	/// Own renderer for TraceTreeTableView.
	///</summary>
	public class TraceTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		///<summary/>
		public TraceTreeTableViewRenderer() : base(false) {}

		///<summary>
		/// Draws cell.
		///</summary>
		public override void DrawCell(TreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Cell values must be TraceTreeData, otherwise the renderer throws.
			TraceTreeData data = node.CellValues[nColumnIndex] as TraceTreeData;
			if (data == null)
				throw new ArgumentException("No node data");

			// draw bounds
			Rectangle r = node.GetBounds(nColumnIndex,
				CellBoundsPortion.ValuePortion);

			//if color
			if (data.ShowColor)
			{
				int w = 16;
				int h = 6;

				Pen p = Pens.Gray;
				// Draw color
				using (Brush b = new SolidBrush(data.GetColor()))
				{
					// The swatch sits 4 px from the left and is centred vertically. For a row 18
					// px high, it spans y = Top+6 to Top+12.
					Rectangle colR = new Rectangle(r.Left + 4, r.Top + r.Height / 2 - h / 2,w,h);
					g.FillRectangle(b, colR);
					g.DrawRectangle(p, colR);
				}

				// The text rectangle moves right by the swatch width only, so it overlaps the 4 px
				// left margin.
				r.Offset(w, 0);
			}

			string stValue = data.Text;

			if (stValue != null)
			{ // Display the string value.
				StringFormat format = GetStringFormat(view, nColumnIndex);
				r.X += 2;
				r.Width -= 2;

				using (Brush b = GetBackColorBrush(node, nColumnIndex))
				{
					// The background is filled only under the text area, after the swatch has been
					// drawn.
					g.FillRectangle(b, r);
				}

				using (Brush b = GetForeColorBrush(node, nColumnIndex))
				{
					using (Font fFont = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
					{
						g.DrawString(stValue, fFont, b, r, format);
					}
				}
			}
		}

		///<summary>
		/// Returns the width preferred by target node and column.
		///</summary>
		///<param name="node">Node to get preferred width for</param>
		///<param name="nColumnIndex">Index of column to get preferred width for</param>
		///<param name="g">Graphics object that can be used to measure string sizes.</param>
		///<returns></returns>
		public override int GetPreferredWidth(TreeTableViewNode node, 
			int nColumnIndex, Graphics g)
		{
			// The extra 15 px leaves room for the swatch beside the base text width.
			return base.GetPreferredWidth(node, nColumnIndex, g)+15;
		}

		///<summary>
		/// Converts natively formatted value object into string for display.
		///</summary>
		protected override string ConvertToString(object value)
		{
			if (value == null)
				return null;

			TraceTreeData data = value as TraceTreeData;
			// A non-null value that is not TraceTreeData is rejected. A null value gives null.
			if (data == null)
				throw new ArgumentException("No node data");

			return data.Text;
		}

		///<summary>
		/// Gets the area that shall be used to position an editor on.
		///</summary>
		///<param name="node">Node that gets edited.</param>
		///<param name="nColumnIndex">Index of column that gets edited.</param>
		///<param name="g">Graphics object that can be used to measure string sizes.</param>
		///<returns></returns>
		public override Rectangle GetEditableArea(TreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			return node.GetBounds(nColumnIndex,
				CellBoundsPortion.ValuePortion);
		}

		///<summary>
		/// Gets the folded value of target node and column as string.
		///</summary>
		public override string GetStringRepresentation(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			string stData = string.Empty;
			// Unlike DrawCell, a missing value gives an empty string instead of throwing.
			TraceTreeData data = node.CellValues[nColumnIndex] as TraceTreeData;
			if (data!=null)
				stData = data.Text;
			return stData;
		}

		#region properties

		/// <summary>
		/// A single shared renderer instance, used by the model's column definition.
		/// </summary>
		private static ITreeTableViewRenderer s_renderer =
			new TraceTreeTableViewRenderer();
		///<summary>
		/// TraceTreeTableViewRenderer.
		///</summary>
		public static ITreeTableViewRenderer Renderer
		{
			get
			{
                return s_renderer;
			}
		}

		#endregion
	}
}
