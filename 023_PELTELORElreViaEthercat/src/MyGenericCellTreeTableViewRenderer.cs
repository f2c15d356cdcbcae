/*
 * Renders generic cells as its base class does, but lightens the text colour when the view or the
 * row's SDONode is read-only, so locked rows look disabled. A single shared instance is exposed
 * through Generic and used for the SDO value column.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    class MyGenericCellTreeTableViewRenderer : GenericCellTreeTableViewRenderer
    {
        static ITreeTableViewRenderer s_Generic = new MyGenericCellTreeTableViewRenderer();
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            SDONode n = node.View.GetModelNode(node) as SDONode;
            if (node.View.ReadOnly || (n != null && n.ReadOnly))
            {
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            }
            else
                return base.GetForeColorBrush(node, nColumnIndex);
        }
        public static ITreeTableViewRenderer Generic
        {
            get { return s_Generic; }
        }
    }
}
