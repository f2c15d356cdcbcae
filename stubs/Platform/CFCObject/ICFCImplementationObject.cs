// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCImplementationObject : PELTELOR.ElreVia.Utilities.IReducedImplementationObject
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.CFCObject.ICFCItem> Items { get; }

        object OwnerObject { get; set; }

        PELTELOR.ElreVia.CFCObject.ICFCItem Find(long id);

        void Accept(object visitor);

        int GetExecutionOrder(PELTELOR.ElreVia.CFCObject.ICFCItem item);

        object Clone();
    }
}
