using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// A tree view cell renderer that draws the cell as a button.
	/// </summary>
	internal class MyButtonTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Creates a <see cref="MyButtonTreeTableViewRenderer"/>.
		/// </summary>
		/// <param name="bPathEllipses">
		/// Specifies whether long strings should be shortened by placing path ellipses (...) between them.
		/// </param>
		public MyButtonTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{}

		/// <summary>
		/// Draws a non-empty cell as a raised button with its text on top. A null or empty value
		/// paints nothing, so rows without a value show no button.
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// get displayed string
			string stValue = ConvertToString (node.CellValues [nColumnIndex]);
			if (!string.IsNullOrEmpty(stValue))
			{
				// get string format
				StringFormat format = GetStringFormat (view, nColumnIndex);

				// get bounds
				Rectangle rect = node.GetBounds (nColumnIndex, CellBoundsPortion.Cell);
				// a little bit of space between cells
				rect.X += 1;
				// Insets the cell by one pixel on each side. A cell less than 3 pixels wide or
				// high ends up empty and is skipped below.
				rect.Width -= 2;
				rect.Y += 1;
				rect.Height -= 2;

				// do nothing for empty rectangles
				if (rect.Width <= 0)
				{
					return;
				}
				if (rect.Height <= 0)
				{
					return;
				}

				// paint background
				using (Brush brushBack = GetBackColorBrush (node, nColumnIndex))
				{
					g.FillRectangle (brushBack, rect);
				}

				// The button frame is drawn after the background fill so the fill does not cover
				// it, and before the text so the label stays visible.
				ControlPaint.DrawButton(g, rect, ButtonState.Normal);
				
				// paint text
				using (Brush brushFore = GetForeColorBrush (node, nColumnIndex))
				using (Font font = new Font (view.Font, GetFontStyle (node, nColumnIndex)))
				{
					g.DrawString(stValue, font, brushFore, rect, format);
				}
			}
		}

		/// <summary>
		/// The normal <see cref="MyButtonTreeTableViewRenderer"/> without path ellipses.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}
		/// <summary>
		/// This one instance is shared by every column that uses NormalString.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new MyButtonTreeTableViewRenderer (false);
	}
}
