/*
 * Draws the check-state cell only for PG rows; for any other row, such as a signal row, this
 * renderer draws nothing.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class PGOnlyCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node.View.GetModelNode(node) is ConfigPGNode)
                base.DrawCell(node, nColumnIndex, g);
        }
        public static PGOnlyCheckboxTreeTableViewRenderer Singleton = new PGOnlyCheckboxTreeTableViewRenderer();
    }
}
