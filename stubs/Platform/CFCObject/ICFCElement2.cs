// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement2 : ICFCElement
    {
        ICFCPage OwningPage { get; set; }

        long OwningPageId { get; }

        PageArea PageArea { get; set; }
    }
}
