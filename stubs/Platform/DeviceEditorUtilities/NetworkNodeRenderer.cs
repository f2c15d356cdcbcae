// Stand-in for the platform's renderer of a network tree's nodes: the picture of the node's
// NetworkNodeData from the image list, then its text in its font style.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceEditorUtilities
{
    public class NetworkNodeRenderer : LabelTreeTableViewRenderer
    {
        private readonly ImageList _networkImageList;

        public NetworkNodeRenderer(ImageList networkImageList)
            : base(false)
        {
            _networkImageList = networkImageList;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;
            Size size = _networkImageList == null ? Size.Empty : _networkImageList.ImageSize;
            if (data != null && _networkImageList != null && data.ImageIndex >= 0 && data.ImageIndex < _networkImageList.Images.Count)
                g.DrawImage(_networkImageList.Images[data.ImageIndex], new Rectangle(rect.Left + 1, rect.Top + (rect.Height - size.Height) / 2, size.Width, size.Height));
            Rectangle label = new Rectangle(rect.Left + size.Width + 3, rect.Top, rect.Width - size.Width - 3, rect.Height);
            DrawBackground(node, nColumnIndex, g, label);
            DrawText(node, nColumnIndex, g, label, GetStringRepresentation(node, nColumnIndex));
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return (_networkImageList == null ? 0 : _networkImageList.ImageSize.Width) + 3 + base.GetPreferredWidth(node, nColumnIndex, g);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            NetworkNodeData data = node.CellValues[nColumnIndex] as NetworkNodeData;
            return data != null ? data.FontStyle : base.GetFontStyle(node, nColumnIndex);
        }
    }
}
