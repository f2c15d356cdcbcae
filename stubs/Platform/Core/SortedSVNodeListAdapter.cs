// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class SortedSVNodeListAdapter
    {
        public SortedSVNodeListAdapter(object children)
        {
        }
        public int Count { get; set; }

        public ISVNode this[int i]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
