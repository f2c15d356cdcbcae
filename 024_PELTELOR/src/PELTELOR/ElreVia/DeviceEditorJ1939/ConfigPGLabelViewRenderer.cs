/*
 * Renders label cells of the PG selection tree table, drawing rows whose model node is a
 * ConfigPGNode in bold and leaving signal rows to the base style; one shared instance without path
 * ellipses is offered through NormalString.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class ConfigPGLabelViewRenderer : LabelTreeTableViewRenderer
    {
        public ConfigPGLabelViewRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // GetModelNode maps the view row back to its model node, so the style depends on the
            // node type and not on the column.
            if (node.View.GetModelNode(node) is ConfigPGNode)
            {
                return FontStyle.Bold;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        public static ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }

        private static ITreeTableViewRenderer s_normalString = new ConfigPGLabelViewRenderer(false);
    }
}
