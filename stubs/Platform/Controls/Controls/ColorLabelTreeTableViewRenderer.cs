// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws a Color cell value as a small swatch followed by the colour's name.</summary>
    public class ColorLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly ITreeTableViewRenderer ColorLabel = new ColorLabelTreeTableViewRenderer();

        public ColorLabelTreeTableViewRenderer()
            : base(false)
        {
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            object value = node.CellValues[nColumnIndex];
            int swatch = 0;
            if (value is Color)
            {
                swatch = rect.Height;
                Rectangle box = new Rectangle(rect.Left + 2, rect.Top + 3, swatch - 6, rect.Height - 6);
                using (Brush brush = new SolidBrush((Color)value))
                    g.FillRectangle(brush, box);
                g.DrawRectangle(SystemPens.WindowText, box);
            }
            Rectangle label = new Rectangle(rect.Left + swatch, rect.Top, rect.Width - swatch, rect.Height);
            DrawBackground(node, nColumnIndex, g, label);
            DrawText(node, nColumnIndex, g, label, GetStringRepresentation(node, nColumnIndex));
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g) + 20;
        }

        protected override string ConvertToString(object value)
        {
            if (value is Color)
            {
                Color color = (Color)value;
                return color.IsNamedColor ? color.Name : string.Format("{0}, {1}, {2}", color.R, color.G, color.B);
            }
            return base.ConvertToString(value);
        }
    }
}
