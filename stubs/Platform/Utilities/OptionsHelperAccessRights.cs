// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class OptionsHelperAccessRights
    {
        public static object POULibUserMgmtUsage { get; set; }

        public static Guid POULibUserMgmtManagerGuid { get; set; }

        public static string POULibUserMgmtUsageSpecify { get; set; }

        public static object UseGroupHierarchy { get; set; }
    }
}
