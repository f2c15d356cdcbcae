/*
 * Renders label cells as its base class does, but draws the text in a much lighter shade of the
 * view's foreground colour when the view or the row's SDONode is read-only. The shared
 * NormalString instance turns path ellipses off. It uses the same read-only test as the generic
 * and check box renderers, so every column of a locked row fades together.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);
        public MyLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
        }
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
        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }
    }
}
