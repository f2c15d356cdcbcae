// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement2 : ICFCElement, ICFCItem
    {
        ICFCPage OwningPage { get; set; }

        long OwningPageId { get; }

        PageArea PageArea { get; set; }

        long Id { get; }

        IList<object> Outputs { get; }

        IList<object> Inputs { get; }

        Rectangle Bounds { get; set; }
    }
}
