// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItem : System.ICloneable, PELTELOR.ElreVia.CFCObject.ICFCPin
    {
        long Id { get; set; }

        PELTELOR.ElreVia.CFCObject.IOwningList OwningList { get; set; }

        System.Drawing.Rectangle Bounds { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; }

        void Accept(PELTELOR.ElreVia.CFCObject.AbstractCFCItemVisitor assignVis);
    }
}
