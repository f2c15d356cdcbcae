// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CollectItemsVisitor
    {
        public CollectItemsVisitor(object predicate)
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.CFCObject.ICFCItem> Result { get; set; }
    }
}
