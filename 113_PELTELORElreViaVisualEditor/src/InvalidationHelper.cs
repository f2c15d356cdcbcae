using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Counts invalidation requests during the paint process and 
	/// invalidates the editor once
	/// </summary>
	internal class InvalidationHelper
	{
		private int			_iCount;

		/// <summary>
		/// Add one rectangle
		/// </summary>
		public void AddInvalidRectangle(Rectangle r)
		{
			// Only the count is kept; the rectangle itself is ignored and the whole editor is
			// invalidated.
			_iCount++;
		}
		/// <summary>
		/// invalidates the editor if any rectangle was recorded.
		/// </summary>
		public void DoEditorInvalidation(VisualEditor ed)
		{
			// At most one Invalidate per batch; the counter is cleared afterwards.
			if (_iCount > 0)
			{
				ed.Invalidate();
				Reset();
			}
		}
		/// <summary>
		/// remove all rectangles collected.
		/// </summary>
		public void Reset()
		{
			_iCount = 0;
		}

		public void NotifyAfterRealPaint()
		{
		}
	}
}
