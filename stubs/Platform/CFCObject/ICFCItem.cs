// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItem : ICloneable, ICFCPin
    {
        long Id { get; set; }

        ICFCItemList OwningList { get; set; }

        Rectangle Bounds { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; }

        void Accept(AbstractCFCItemVisitor assignVis);
    }
}
