// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class Abt
    {
        public static ILicensing Licensing { get; set; }
    }
}
