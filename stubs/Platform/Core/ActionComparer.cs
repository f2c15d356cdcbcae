// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ActionComparer
    {
        public static object Default { get; set; }
    }
}
