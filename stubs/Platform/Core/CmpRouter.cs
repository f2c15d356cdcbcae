// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CmpRouter
    {
        public static int DEFAULT_MAX_ROUTERS { get; set; }
    }
}
