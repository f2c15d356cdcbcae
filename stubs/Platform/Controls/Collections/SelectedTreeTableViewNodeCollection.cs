// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Controls.Collections
{
    public class SelectedTreeTableViewNodeCollection
    {
        public int Count { get; set; }

        public TreeTableViewNode this[int arg0]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
