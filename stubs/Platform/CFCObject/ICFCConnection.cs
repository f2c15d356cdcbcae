// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCConnection : PELTELOR.ElreVia.CFCObject.ICFCItem, System.ICloneable
    {
        long Id { get; }

        PELTELOR.ElreVia.CFCObject.ICFCPin SourcePin { get; set; }

        PELTELOR.ElreVia.CFCObject.ICFCPin DestinationPin { get; set; }

        long SourcePinId { get; }

        long DestinationPinId { get; }

        void Accept(PELTELOR.ElreVia.CFCObject.AbstractCFCItemVisitor assignVisitor);

        string GetExpression(int arg0);
    }
}
