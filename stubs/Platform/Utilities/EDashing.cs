// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class EDashing
    {
        public static object Solid { get; set; }

        public static object Dash { get; set; }

        public static object SOLID { get; set; }

        public static object DOTTED { get; set; }

        public static object Plain { get; set; }
    }
}
