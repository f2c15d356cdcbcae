// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class EditorPositions
    {
        public static IUnnamed Unnamed { get; set; }
    }
}
