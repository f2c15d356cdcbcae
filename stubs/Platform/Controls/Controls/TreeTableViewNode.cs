// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewNode
    {
        public TreeTableViewNode()
        {
        }
        public TreeTableViewNodeCollection Nodes { get; set; }

        public bool Expanded { get; set; }

        public TreeTableViewNode NextVisibleNode { get; set; }

        public TreeTableView View { get; set; }

        public IList<object> CellValues { get; set; }

        public int Index { get; set; }

        public TreeTableViewNode Parent { get; set; }

        public bool Selected { get; set; }

        public bool Displayed { get; set; }

        public TreeTableViewNode PrevNode { get; set; }

        public TreeTableViewNode NextNode { get; set; }

        public TreeTableViewNode PrevVisibleNode { get; set; }

        public bool Visible { get; set; }

        public Rectangle Bounds { get; set; }

        public bool Focused { get; set; }

        public void Expand()
        {
            throw new NotImplementedException();
        }

        public Rectangle GetBounds(int nColumnIndex, object value)
        {
            throw new NotImplementedException();
        }

        public int GetNodeCount(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void EndEdit(int nColumnIndex, bool arg1)
        {
            throw new NotImplementedException();
        }

        public bool IsEditing(int nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public void Focus(int iColumn)
        {
            throw new NotImplementedException();
        }

        public void EnsureVisible(int arg0)
        {
            throw new NotImplementedException();
        }

        public void CollapseAll()
        {
            throw new NotImplementedException();
        }

        public void Collapse()
        {
            throw new NotImplementedException();
        }

        public bool IsFocused(out int iColumn)
        {
            throw new NotImplementedException();
        }

        public void BeginEdit(int arg0)
        {
            throw new NotImplementedException();
        }

        public void Remove()
        {
            throw new NotImplementedException();
        }

        public void Focus(int arg0, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
