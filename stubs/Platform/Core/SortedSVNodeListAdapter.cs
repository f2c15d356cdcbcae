// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SortedSVNodeListAdapter
    {
        public SortedSVNodeListAdapter(object children)
        {
        }
        public int Count { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ISVNode this[int i]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
