// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Collections
{
    public class SelectedTreeTableViewNodeCollection
    {
        public int Count { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode this[int arg0]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
