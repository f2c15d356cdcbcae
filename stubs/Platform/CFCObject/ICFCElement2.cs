// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement2 : PELTELOR.ElreVia.CFCObject.ICFCElement, PELTELOR.ElreVia.CFCObject.ICFCItem
    {
        PELTELOR.ElreVia.CFCObject.ICFCPage OwningPage { get; set; }

        long OwningPageId { get; }

        PELTELOR.ElreVia.CFCObject.PageArea PageArea { get; set; }

        long Id { get; }

        System.Collections.Generic.IList<object> Outputs { get; }

        System.Collections.Generic.IList<object> Inputs { get; }

        System.Drawing.Rectangle Bounds { get; set; }
    }
}
