/*
 * Paints the name column of the symbol configuration tree: an optional check box, then the node's
 * icon, then the name in the node's colour. For nodes flagged Bold, the part after the last
 * backslash is set in bold. GetPreferredWidth and GetEditableArea repeat that layout to size the
 * column and to find the text area, and GetStringRepresentation returns the plain name.
 * GetPreferredWidth and GetEditableArea cast the cell value directly to SymbolConfigSymbolData,
 * while DrawCell and GetStringRepresentation accept other values and do nothing with them.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class ColoredSymbolConfigRenderer : ITreeTableViewRenderer
	{
		internal static readonly ColoredSymbolConfigRenderer Singleton = new ColoredSymbolConfigRenderer();

		#region ICellRenderer Members

		/// <summary>
		/// One format is shared by measuring and drawing: single line, left-aligned, vertically
		/// centred, with an ellipsis when cut off. Trailing spaces are counted so a prefix's
		/// measured width matches where the next segment starts.
		/// </summary>
		static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
		{
			Alignment = StringAlignment.Near,
			FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
			HotkeyPrefix = HotkeyPrefix.None,
			LineAlignment = StringAlignment.Center,
			Trimming = StringTrimming.EllipsisCharacter
		};

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			TreeTableView view = node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.");
			
			SymbolConfigSymbolData data = (SymbolConfigSymbolData)node.CellValues[nColumnIndex];
			
			int width = data.Icon.Width + 4;
			
			int len;
			// Only bold names are split at the last backslash. For other names len stays -1, and
			// the whole name is measured with the bold font below.
			if (data.Bold)
				len = data.Name.LastIndexOf('\\');
			else
				len = -1;
			
			if (len >= 0)
			{
				// For a bold name Lib\Pou\Var, len is 7, so the prefix Lib\Pou\ is measured in the
				// view font and Var in bold.
				string prefix = data.Name.Substring(0, len + 1);
				width += (int)g.MeasureString(prefix, view.Font, -1, STRING_FORMAT).Width;
			}
			// The bold font is created on each call and disposed right after measuring.
			using (Font boldFont = new Font(view.Font, FontStyle.Bold))
			{
				string main;
				if (len >= 0)
					main = data.Name.Substring(len + 1);
				else
					main = data.Name;

				width += (int)g.MeasureString(main, boldFont, -1, STRING_FORMAT).Width;
			}

			if (data.CheckBoxPresent)
			{
				// The width of Checkbox_Checked is used for the check-box slot whatever the actual
				// check state.
				width += Common.Checkbox_Checked.Width;
			}
			return width;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");

			SymbolConfigSymbolData data = (SymbolConfigSymbolData)node.CellValues[nColumnIndex];

			Rectangle rtCell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContentArea);

			// Skips the icon plus a 4-pixel gap, then the check-box slot, so the editable area
			// begins at the name text.
			rtCell.X += data.Icon.Width + 4;
			rtCell.Width -= data.Icon.Width + 4;

			if (data.CheckBoxPresent)
			{
				rtCell.X += Common.Checkbox_Checked.Width;
				rtCell.Width -= Common.Checkbox_Checked.Width;
			}

			return rtCell;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			TreeTableView view = node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.");
			
			SymbolConfigSymbolData data = node.CellValues[nColumnIndex] as SymbolConfigSymbolData;
			Rectangle rtCell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContentArea);
			if (data != null)
			{
				if (data.CheckBoxPresent)
				{
					// The image depends on the check state, the enabled flag and the wildcard
					// flag. It is drawn unscaled at the left edge, vertically centred, and the
					// remaining rectangle shrinks by its width.
					Image img = Common.ImageForCheckState(data.Checkstate, data.CheckBoxEnabled, data.CheckstateAsWildCard);
					Rectangle rectIcon = new Rectangle(rtCell.Left, rtCell.Top + (rtCell.Height - img.Height) / 2, img.Width, img.Height);
					g.DrawImageUnscaled(img, rectIcon);

					rtCell.X += img.Width;
					rtCell.Width -= img.Width;
				}

				// The symbol icon sits 3 pixels into the remaining area. Afterwards its width plus
				// 6 pixels is removed, so the text starts 3 pixels after the icon.
				Rectangle rectSymbolIcon = new Rectangle(
					rtCell.Left + 3,
					rtCell.Top + (rtCell.Height - data.Icon.Height) / 2,
					data.Icon.Width,
					data.Icon.Height);
				g.DrawIcon(data.Icon, rectSymbolIcon);
				rtCell.X += data.Icon.Width + 6;
				rtCell.Width -= data.Icon.Width + 6;

				using (Brush brush = new SolidBrush(data.Color))
				{
					int len;
					// Non-bold names get len = Length - 1, so the whole name is drawn as the
					// regular-weight prefix and nothing in bold. An empty name gives -1 and draws
					// no text.
					if (data.Bold)
						len = data.Name.LastIndexOf('\\');
					else
						len = data.Name.Length - 1;

					if (len >= 0)
					{
						// prefix
						string prefix = data.Name.Substring(0, len + 1);
						g.DrawString(prefix, view.Font, brush, rtCell, STRING_FORMAT);
						// The prefix is measured with the same format, so the bold part starts
						// right where the prefix ends.
						int width = (int)g.MeasureString(prefix, view.Font, -1, STRING_FORMAT).Width;

						rtCell.X += width;
						rtCell.Width -= width;
					}

					// For a bold name without a backslash, len is -1, so no prefix is drawn and
					// the whole name goes out in bold.
					if (data.Bold)
					{
						// mainpart
						using (Font boldFont = new Font(view.Font, FontStyle.Bold))
						{
							string main;
							if (len >= 0)
								main = data.Name.Substring(len + 1);
							else
								main = data.Name;
							
							g.DrawString(main, boldFont, brush, rtCell, STRING_FORMAT);
						}
					}
				}
			}
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null) throw new ArgumentNullException("node");

			SymbolConfigSymbolData data = node.CellValues[nColumnIndex] as SymbolConfigSymbolData;
			// Values that are not symbol data give an empty string rather than an exception.
			if (data == null) { return string.Empty; }

			return data.Name;
		}

		#endregion
	}
}
