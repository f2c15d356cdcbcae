// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCText : PELTELOR.ElreVia.CFCObject.ICFCItem, PELTELOR.ElreVia.Core.Components.ICFCItem4
    {
        long Id { get; }

        string Text { get; set; }

        bool Modifiable { get; set; }

        PELTELOR.ElreVia.CFCObject.IOwningList OwningList { get; }

        void Accept(PELTELOR.ElreVia.CFCObject.AbstractCFCItemVisitor arg0);
    }
}
