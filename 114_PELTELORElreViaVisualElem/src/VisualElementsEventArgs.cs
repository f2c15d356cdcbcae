/*
 * Event argument types for visual element changes: one holds an element's old and new rectangles,
 * which are set once in the constructor and cannot be changed afterwards; the other carries no
 * data.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
	public class VisualElementRectangleChangedEventArgs : EventArgs
	{
		private Rectangle _rOld;
		private Rectangle _rNew;

		public VisualElementRectangleChangedEventArgs(Rectangle rOld, Rectangle rNew)
		{
			_rOld = rOld;
			_rNew = rNew;			
		}

		public Rectangle OldRectangle
		{
			get
			{
				return _rOld;
			}
		}

		public Rectangle NewRectangle
		{
			get
			{
				return _rNew;
			}
		}
	}

	public class VisualElementDescriptionChangedEventArgs : EventArgs
	{
		public VisualElementDescriptionChangedEventArgs() : base()
		{
		}
	}
}
