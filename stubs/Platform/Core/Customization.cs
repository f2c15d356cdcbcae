// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class Customization
    {
        public static IOem Oem { get; set; }
    }
}
