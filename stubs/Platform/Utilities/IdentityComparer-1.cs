// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class IdentityComparer<T>
    {
        public static object Instance { get; set; }
    }
}
