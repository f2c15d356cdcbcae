// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuEnumHorizontalAlignment
    {
        public static object ha_Right { get; set; }
    }
}
