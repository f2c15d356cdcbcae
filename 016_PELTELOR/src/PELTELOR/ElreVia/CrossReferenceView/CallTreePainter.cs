/*
 * Turns the call tree model's caption and rows into the lines RowsPrintPainter queues and prints
 * page by page.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>Prints the call tree of the view.</summary>
	internal class CallTreePainter : RowsPrintPainter
	{
		/// <summary>
		/// Each printed row gets one tab-separated text per entry of Common.CallTree_Columns.
		/// </summary>
		public CallTreePainter(CallTreeModel model, bool bSelectionOnly, Font font, Brush brush)
			: base(model.Caption, model.GetNodes(bSelectionOnly), Common.CallTree_Columns.Length, font, brush)
		{
		}
	}
}
