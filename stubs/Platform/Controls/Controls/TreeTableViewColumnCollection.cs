// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The columns a TreeTableView shows. It is a ListView column collection (callers read it as
    /// one), owned by a list view that is never shown; its items are TreeTableViewColumns.
    /// </summary>
    public class TreeTableViewColumnCollection : ListView.ColumnHeaderCollection
    {
        internal TreeTableViewColumnCollection()
            : base(new ListView())
        {
        }

        public new TreeTableViewColumn this[int index]
        {
            get { return (TreeTableViewColumn)base[index]; }
        }

        public override ColumnHeader Add(string text, int width, HorizontalAlignment textAlign)
        {
            TreeTableViewColumn column = new TreeTableViewColumn();
            column.Text = text;
            column.Width = width;
            column.TextAlign = textAlign;
            Add(column);
            return column;
        }

        public override ColumnHeader Add(string text, int width)
        {
            return Add(text, width, HorizontalAlignment.Left);
        }

        public override ColumnHeader Add(string text)
        {
            return Add(text, -1, HorizontalAlignment.Left);
        }
    }
}
