// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Draws the value as text with a drop-down arrow at the right of the cell, and a description
    /// text when the value is empty.
    /// </summary>
    public class DropDownEditableTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private readonly short _nBorderLength;
        private readonly string _stDescription;

        public DropDownEditableTreeTableViewRenderer(bool bPathEllipses, short nBorderLength, string stDescription)
            : base(bPathEllipses)
        {
            _nBorderLength = nBorderLength;
            _stDescription = stDescription;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            int button = System.Math.Min(rect.Height, rect.Width);
            Rectangle text = new Rectangle(rect.Left + _nBorderLength, rect.Top, rect.Width - button - _nBorderLength, rect.Height);
            DrawBackground(node, nColumnIndex, g, rect);
            string stText = GetStringRepresentation(node, nColumnIndex);
            DrawText(node, nColumnIndex, g, text, string.IsNullOrEmpty(stText) ? _stDescription : stText);
            if (node.Selected && button > 4)
                ControlPaint.DrawComboButton(g, new Rectangle(rect.Right - button, rect.Top, button, rect.Height), ButtonState.Flat);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g) + 20 + _nBorderLength;
        }
    }
}
