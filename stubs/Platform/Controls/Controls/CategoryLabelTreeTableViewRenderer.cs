// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws category rows (nodes with children) in bold, other rows like a plain label.</summary>
    public class CategoryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly ITreeTableViewRenderer CategoryString = new CategoryLabelTreeTableViewRenderer();

        public CategoryLabelTreeTableViewRenderer()
            : base(false)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            FontStyle style = base.GetFontStyle(node, nColumnIndex);
            ITreeTableNode modelNode = node.View != null ? node.View.GetModelNode(node) : null;
            bool bCategory = modelNode != null ? modelNode.HasChildren : node.Nodes.Count > 0;
            return bCategory ? style | FontStyle.Bold : style;
        }
    }
}
