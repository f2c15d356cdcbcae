// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class SafetyApplication
    {
        public static IEL6900Indices EL6900Indices { get; set; }

        public static IEL6900Management EL6900Management { get; set; }

        public static ISFU_ERR_CODE SFU_ERR_CODE { get; set; }

        public static ISFU_ERR_PARAM SFU_ERR_PARAM { get; set; }

        public static IEL6900ManagementIndex EL6900ManagementIndex { get; set; }

        public static IEL6900StatusIndex EL6900StatusIndex { get; set; }

        public static ISFU_CMD SFU_CMD { get; set; }
    }
}
