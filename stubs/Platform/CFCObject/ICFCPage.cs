// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPage : ICFCItem
    {
        long Id { get; }

        ICFCText Description { get; }

        ICFCText Name { get; }

        int MarginWidth { get; set; }

        Rectangle Bounds { get; set; }

        ICFCItemList OwningList { get; }
    }
}
