// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DiffFlags
    {
        public static object IgnoreWhitespace { get; set; }

        public static object IgnoreComments { get; set; }

        public static object IgnoreProperties { get; set; }
    }
}
