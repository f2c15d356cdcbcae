using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>Prints the rows of a view's table (all or the selected ones): the caption, then one line per row, its columns separated by tabs.</summary>
	internal abstract class RowsPrintPainter : IPrintPainter
	{
		private readonly Queue<string> _lines;
		private readonly Font _font;
		private readonly Brush _brush;

		protected RowsPrintPainter(string stCaption, IEnumerable<TreeNodeBase> nodes, int nColumnCount, Font font, Brush brush)
		{
			_font = font;
			_brush = brush;
			_lines = new Queue<string>();
			_lines.Enqueue(stCaption ?? string.Empty);
			foreach (TreeNodeBase node in nodes.Where(n => n != null))
				_lines.Enqueue(string.Join("\t", Enumerable.Range(0, nColumnCount).Select(i => node.GetStringValue(i, false))));
		}

		/// <summary>Draws the lines that fit on the page; true while lines remain for another page.</summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			int nLineHeight = (int)Math.Ceiling(_font.GetHeight(g)) + 1;
			int nTop = pageRect.Top;
			while (_lines.Count > 0 && nTop + nLineHeight <= pageRect.Bottom)
			{
				g.DrawString(_lines.Dequeue(), _font, _brush, pageRect.Left, nTop);
				nTop += nLineHeight;
			}
			nConsumedHeight = nTop - pageRect.Top;
			return _lines.Count > 0;
		}
	}
}
