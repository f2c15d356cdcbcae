// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Collections
{
    public class TreeTableViewNodeCollection
    {
        public TreeTableViewNodeCollection()
        {
        }
        public int Count { get; set; }

        public void Add(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node)
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode this[int arg0]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
