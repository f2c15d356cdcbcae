/*
 * Draws LogModel cells as single-line text on a transparent background in the view's foreground
 * colour, bold for rows without a parent and regular for the rest. When drawing, cell values
 * become text through their TypeConverter; width measuring and string export use ToString instead.
 * The cells offer no editable area.
 */
using System;                            
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class LogNodeRenderer : ITreeTableViewRenderer
	{
		public LogNodeRenderer() 
		{
			// Built once per renderer. The text does not wrap, is centred vertically, ends in an
			// ellipsis when it does not fit, and has no hotkey prefix, so an ampersand is drawn as
			// itself.
			STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
			STRING_FORMAT.Alignment = StringAlignment.Near;
			STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}
		
		/// <summary>
		/// Returns null when the value is null or has no string conversion, and DrawCell then draws
		/// nothing for that cell.
		/// </summary>
		private string ConvertToString(object value)
		{
			if (value != null)
			{
				TypeConverter tc = TypeDescriptor.GetConverter(value);
				if (tc != null && tc.CanConvertTo(typeof(string))) 
					return tc.ConvertToString(value);
			}
			return null;
		}
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");
			
			TreeTableView tableView = node.View;
			string stText = ConvertToString(node.CellValues[nColumnIndex]);
			if (stText != null) 
			{
				Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
				// Moves the text two pixels in from the cell's left edge.
				bounds.X += 2;
				bounds.Width -= 2;
				
				// Brushes and the font are created for each draw and disposed straight away.
				using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(backColorBrush, bounds);
				}
				
				using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
				using (Font f = new Font(tableView.Font, GetFontStyle(node, nColumnIndex)))
				{
					g.DrawString(stText, f, foreColorBrush, bounds, STRING_FORMAT);
				}
				
			}
		}
		
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
	    {
	    	return Rectangle.Empty;
		}
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) 
				throw new ArgumentNullException("node");
			using (Font f = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
			{
				// Measured in the same bold or regular style used for drawing, so root rows are
				// measured at their wider bold width.
				string stText = node.CellValues[nColumnIndex].ToString();    	
				var sizeF = g.MeasureString(stText, f);
				var size = sizeF.ToSize();
				return size.Width;
			}
		}
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{			
			if (node == null) 
				throw new ArgumentNullException("node");
			
			object value = node.CellValues[nColumnIndex];
			if (value == null)
				return string.Empty;
			
			return value.ToString();			
		}
		
		private Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) 
		{
			return new SolidBrush(Color.Transparent);
		}
		
		private Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) 
		{
			return new SolidBrush(node.View.ForeColor);
		}		
		
		/// <summary>
		/// A node.Parent of null marks a root row.
		/// </summary>
		private FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node.Parent == null)
				return FontStyle.Bold;
			
			return FontStyle.Regular;
		}
		
		private readonly StringFormat STRING_FORMAT;
	}
}
