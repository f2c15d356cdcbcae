// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class R_LRSave
    {
        public static int Num { get; set; }
    }
}
