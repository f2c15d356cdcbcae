/*
 * Draws tree-table cells as single-line text over a filled background, with the background for the
 * online-status column chosen from the matching EventNode: white when the event is inactive, light
 * green when its online status is OK, red otherwise. DrawCell flattens line breaks, fills the cell
 * with the brush from GetBackColorBrush and then draws the text with the base renderer's fore
 * brush and font style.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    public class ColoredLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region ctor
		
        /// <summary>
        /// Keeps the model so GetBackColorBrush can map a view node back to its EventNode.
        /// </summary>
        public ColoredLabelTreeTableViewRenderer(EventModel eventModel)
			: base(false)
		{
            _eventModel = eventModel;
		}
		
		#endregion

		#region reading drawing

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// A null node or graphics, or a node without a view, throws before anything is drawn.
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");
			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");
			
			object oValue = node.CellValues[nColumnIndex];
			string sText = ConvertToString(oValue);
			
			if (sText != null)
			{
                // zeilenumbrüche entfernen
                sText = sText.Replace("\r\n", "  ");
                // Runs after the CRLF pass, so a CRLF pair becomes two spaces rather than four;
                // for example "a\r\nb" becomes "a  b".
                sText = sText.Replace("\r", "  ");
                sText = sText.Replace("\n", "  ");

                StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                Rectangle rcCellValueBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.LabelAndValue);
                // Moves the left edge 2 px to the right and shrinks the width by the same amount,
                // so the right edge stays put.
                rcCellValueBounds.X += 2;
                rcCellValueBounds.Width -= 2;
                // background...
                g.FillRectangle(GetBackColorBrush(node, nColumnIndex), rcCellValueBounds);
                // text...
                using (Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    g.DrawString(sText, font, foreBrush, rcCellValueBounds, stringFormat);
			}
		}
		#endregion
		
        private EventModel _eventModel;

        /// <summary>
        /// These brushes are shared by every instance, which is why DrawCell does not dispose the
        /// background brush.
        /// </summary>
        private static Brush _brushOK = new SolidBrush(Color.LightGreen);
        private static Brush _brushERROR = new SolidBrush(Color.Red);
        private static Brush _brushInaktive = new SolidBrush(Color.White);

        /// <summary>
        /// Returns red for a null node and for every column other than COLIDX_ONLINESTATUS. For the
        /// status column, inactive wins over the online status, and a view node that maps to no
        /// EventNode gets green.
        /// </summary>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null || nColumnIndex != EventNode.COLIDX_ONLINESTATUS)
                return _brushERROR;

            EventNode eventnode = _eventModel.GetModelNode(node);
            if (eventnode != null)
            {
                if(eventnode.SystemEvent.Active == false)
                    return _brushInaktive;
                if (eventnode.Onlinestatus == true)
                    return _brushOK;

                return _brushERROR;
            }

            return _brushOK;
        }
	}
}
