// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectSourceFlags
    {
        public static object Temporary { get; set; }

        public static object Persistent { get; set; }

        public static object PushesNodes { get; set; }
    }
}
