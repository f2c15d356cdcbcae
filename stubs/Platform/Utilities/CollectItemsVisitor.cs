// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class CollectItemsVisitor
    {
        public CollectItemsVisitor(object predicate)
        {
        }
        public IEnumerable<ICFCItem> Result { get; set; }
    }
}
