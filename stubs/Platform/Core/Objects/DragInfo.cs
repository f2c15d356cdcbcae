// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DragInfo
    {
        public static IDragType DragType { get; set; }
    }
}
