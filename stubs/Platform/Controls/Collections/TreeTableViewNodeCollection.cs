// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Controls.Collections
{
    public class TreeTableViewNodeCollection
    {
        public TreeTableViewNodeCollection()
        {
        }
        public int Count { get; set; }

        public void Add(TreeTableViewNode node)
        {
            throw new NotImplementedException();
        }

        public bool Contains(TreeTableViewNode node)
        {
            throw new NotImplementedException();
        }
        public TreeTableViewNode this[int arg0]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
