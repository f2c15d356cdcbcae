// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class CategoryUtils
    {
        public static string HotkeysRootCategory { get; set; }

        public static object ConfiguredInputActionsCategory { get; set; }
    }
}
