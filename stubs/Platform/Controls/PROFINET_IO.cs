// Stand-in for the platform's PROFINET constants of the scan dialog (declared from what its
// callers use): the kinds of the additional parameters of a scanned device.
namespace PELTELOR.ElreVia.Controls
{
    public static class PROFINET_IO
    {
        public static class IDENT_TYPE
        {
            public const int STRING = 1;
            public const int IP_ADR = 2;
            public const int DIR_IDENT_NR = 3;
        }
    }
}
