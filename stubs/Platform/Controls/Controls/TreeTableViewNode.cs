// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewNode
    {
        public TreeTableViewNode()
        {
        }
        public PELTELOR.ElreVia.Controls.Collections.TreeTableViewNodeCollection Nodes { get; set; }

        public bool Expanded { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode NextVisibleNode { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableView View { get; set; }

        public System.Collections.Generic.IList<object> CellValues { get; set; }

        public int Index { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode Parent { get; set; }

        public bool Selected { get; set; }

        public bool Displayed { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode PrevNode { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode NextNode { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode PrevVisibleNode { get; set; }

        public bool Visible { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public bool Focused { get; set; }

        public void Expand()
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Rectangle GetBounds(int nColumnIndex, object value)
        {
            throw new System.NotImplementedException();
        }

        public int GetNodeCount(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void EndEdit(int nColumnIndex, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public bool IsEditing(int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public void Focus(int iColumn)
        {
            throw new System.NotImplementedException();
        }

        public void EnsureVisible(int arg0)
        {
            throw new System.NotImplementedException();
        }

        public void CollapseAll()
        {
            throw new System.NotImplementedException();
        }

        public void Collapse()
        {
            throw new System.NotImplementedException();
        }

        public bool IsFocused(out int iColumn)
        {
            throw new System.NotImplementedException();
        }

        public void BeginEdit(int arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Remove()
        {
            throw new System.NotImplementedException();
        }

        public void Focus(int arg0, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
