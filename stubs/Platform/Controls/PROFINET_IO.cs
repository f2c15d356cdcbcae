// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls
{
    public class PROFINET_IO
    {
        public static IIDENT_TYPE IDENT_TYPE { get; set; }
    }
}
