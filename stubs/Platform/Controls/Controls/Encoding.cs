// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Encoding
    {
        public static IASCII ASCII { get; set; }
    }
}
