// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws an IconLabelTreeTableViewCellData: the small image, then the label.</summary>
    public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static new readonly ITreeTableViewRenderer NormalString = new IconLabelTreeTableViewRenderer(false);

        public IconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            IconLabelTreeTableViewCellData data = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            int imageWidth = SystemInformation.SmallIconSize.Width;
            if (data != null && data.Image != null)
            {
                Size size = SystemInformation.SmallIconSize;
                g.DrawImage(data.Image, new Rectangle(rect.Left + 1, rect.Top + (rect.Height - size.Height) / 2, size.Width, size.Height));
            }
            Rectangle label = new Rectangle(rect.Left + imageWidth + 3, rect.Top, rect.Width - imageWidth - 3, rect.Height);
            DrawBackground(node, nColumnIndex, g, label);
            DrawText(node, nColumnIndex, g, label, GetStringRepresentation(node, nColumnIndex));
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return SystemInformation.SmallIconSize.Width + 3 + base.GetPreferredWidth(node, nColumnIndex, g);
        }

        protected override string ConvertToString(object value)
        {
            IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
            return data != null ? ConvertToString(data) : base.ConvertToString(value);
        }

        public string ConvertToString(IconLabelTreeTableViewCellData label)
        {
            return label != null && label.Label != null ? label.Label.ToString() : string.Empty;
        }
    }
}
