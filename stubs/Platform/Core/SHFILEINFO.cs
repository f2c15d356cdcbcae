// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SHFILEINFO
    {
        public SHFILEINFO()
        {
        }
        public System.IntPtr hIcon { get; set; }
    }
}
