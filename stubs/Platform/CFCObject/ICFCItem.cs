// Stand-in for the platform's CFC object (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>An item of a CFC implementation: element, pin, text, connection, page, parameter.</summary>
    public interface ICFCItem : ICloneable
    {
        long Id { get; set; }

        ICFCItemList OwningList { get; set; }

        Rectangle Bounds { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; }

        void Accept(AbstractCFCItemVisitor visitor);
    }
}
