/*
 * Turns the cross reference model's caption and rows into the lines RowsPrintPainter queues and
 * prints page by page.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>Prints the cross references of the view.</summary>
	internal class CrossRefPainter : RowsPrintPainter
	{
		/// <summary>
		/// Each printed row gets one tab-separated text per entry of Common.Columns.
		/// </summary>
		public CrossRefPainter(CrossReferenceModel model, bool bSelectionOnly, Font font, Brush brush)
			: base(model.Caption, model.GetNodes(bSelectionOnly), Common.Columns.Length, font, brush)
		{
		}
	}
}
