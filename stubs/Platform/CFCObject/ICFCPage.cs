// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPage : PELTELOR.ElreVia.CFCObject.ICFCItem
    {
        long Id { get; }

        PELTELOR.ElreVia.CFCObject.ICFCText Description { get; }

        PELTELOR.ElreVia.CFCObject.ICFCText Name { get; }

        int MarginWidth { get; set; }

        System.Drawing.Rectangle Bounds { get; set; }

        PELTELOR.ElreVia.CFCObject.ICFCItemList OwningList { get; }
    }
}
