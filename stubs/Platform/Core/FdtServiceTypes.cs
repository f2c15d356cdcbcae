// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FdtServiceTypes
    {
        public static object ReadWrite { get; set; }
    }
}
