// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class SetResetRef
    {
        public static object SetReset { get; set; }

        public static object Set { get; set; }

        public static object Reset { get; set; }
    }
}
