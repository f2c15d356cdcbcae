// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class StatusField
    {
        public static ISingleton Singleton { get; set; }
    }
}
