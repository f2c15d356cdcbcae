// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws a text of several lines in the row height, the lines joined by spaces.</summary>
    public class MultilineTextTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public MultilineTextTreeTableViewRenderer()
            : base(false)
        {
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            DrawBackground(node, nColumnIndex, g, rect);
            string stText = GetStringRepresentation(node, nColumnIndex).Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            DrawText(node, nColumnIndex, g, rect, stText);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return MeasureText(node, nColumnIndex, g, GetStringForPreferredWidth(node, nColumnIndex));
        }

        /// <summary>The longest line of the text.</summary>
        public string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
        {
            string longest = string.Empty;
            foreach (string line in GetStringRepresentation(node, nColumnIndex).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                if (line.Length > longest.Length)
                    longest = line;
            }
            return longest;
        }
    }
}
