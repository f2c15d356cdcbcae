/*
 * Draws long-valued time cells as an icon followed by the formatted span, and shortens the text
 * with an ellipsis when it is too wide. GetStringRepresentation formats Int64 values through a
 * TimeFormatter configured with the same resolution flag. Other value types fall back to ToString.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimeRenderer : IPropertyViewRenderer
	{
		private TimeFormatter _timeFormatter;
		private Icon _icon;
		internal TimeRenderer(bool bMicroseconds)
		{
			_timeFormatter = new TimeFormatter(bMicroseconds);
			// A null icon is tolerated. In that case the text uses the full cell.
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TimeSmall.ico");
		}
		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			// Null values and empty strings draw nothing. A zero time formats to an empty string,
			// so it leaves the cell blank.
			if(nodeDescription.Value != null)
			{
				String stText = GetStringRepresentation(nodeDescription, nColumnIndex);
				if(!String.IsNullOrEmpty(stText))
				{
					Rectangle cell = nodeDescription.Bounds;
					if(_icon != null)
					{
						// The icon sits 1 pixel in from the top-left corner. The text then starts
						// 2 pixels past the icon and 2 pixels lower, and its width shrinks by the
						// same amount.
						Rectangle iconCell = nodeDescription.Bounds;
						iconCell.X += 1;
						iconCell.Y += 1;
						iconCell.Width = _icon.Width;
						iconCell.Height = _icon.Height;
						g.DrawIcon(_icon, iconCell);
						cell.X += _icon.Width + 2;
						cell.Y += 2;
						cell.Width -= _icon.Width + 2;
					}
					stText = GetTruncatedText(stText, cell.Width, nodeDescription.Font);
					using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
						g.DrawString(stText, nodeDescription.Font, brush, cell);
				}
			}
		}
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			// Editing covers the whole cell, icon included.
			return nodeDescription.Bounds; //entire cell
		}
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds.Width;
		}
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if(nodeDescription.Value == null)
			{
				return string.Empty;
			}
			else
			{
				if(nodeDescription.Value is Int64)
				{
					Int64 liValue = (Int64)nodeDescription.Value;
					return _timeFormatter.GetTimeString(liValue);
				}
				else
				{
					return nodeDescription.Value.ToString();
				}
			}
		}
		/// <summary>
		/// Measures the text with TextRenderer using the cell font. Text that fits is returned
		/// unchanged.
		/// </summary>
		internal String GetTruncatedText(String stText, int iColWidth, Font font)
		{
			int iTextWidth = TextRenderer.MeasureText(stText, font).Width;

			if(iTextWidth > iColWidth)
			{
				StringBuilder sb = new StringBuilder();
				// The ellipsis is appended, then characters before it are removed from the end one
				// at a time. Each result is measured again. "1h30m" may become "1h30...", then
				// "1h3...", and so on.
				sb.Append(stText).Append("...");
				int iPos = stText.Length - 1;
				// The loop also stops once every original character is gone, leaving just "...",
				// even if that is still too wide.
				while(iTextWidth > iColWidth &&
					iPos >= 0)
				{
					sb.Remove(iPos, 1);
					stText = sb.ToString();
					iTextWidth = TextRenderer.MeasureText(stText, font).Width;
					--iPos;
				}
			}
			return stText;
		}
	}
}
