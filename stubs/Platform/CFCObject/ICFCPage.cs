// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPage : ICFCItem
    {

        ICFCText Description { get; }

        ICFCText Name { get; }

        int MarginWidth { get; set; }
    }
}
