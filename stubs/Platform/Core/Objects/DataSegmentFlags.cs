// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DataSegmentFlags
    {
        public static Enum Code { get; set; }
        public static object Datasegment { get; set; }

        public static object HoldProtection { get; set; }
    }
}
