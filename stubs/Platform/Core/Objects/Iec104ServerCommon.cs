// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class Iec104ServerCommon
    {
        public static IAllServerTypes AllServerTypes { get; set; }
    }
}
