// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A column of a tree-table model or view: header text, alignment, width and tag, with the
    /// renderer and editor of its cells.
    /// </summary>
    public class TreeTableViewColumn : ColumnHeader
    {
        public TreeTableViewColumn()
        {
        }

        public TreeTableViewColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
        {
            Text = stText;
            TextAlign = alignment;
            Renderer = renderer;
            Editor = editor;
            Editable = bEditable;
        }

        public ITreeTableViewRenderer Renderer { get; set; }

        public ITreeTableViewEditor Editor { get; set; }

        public bool Editable { get; set; }
    }
}
