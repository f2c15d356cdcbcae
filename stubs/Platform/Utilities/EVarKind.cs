// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class EVarKind
    {
        public static EVarKind Input { get; set; }

        public static object Structure { get; set; }

        public static EVarKind Output { get; set; }

        public static EVarKind? VAR_INPUT { get; set; }

        public static EVarKind? VAR_OUTPUT { get; set; }

        public static EVarKind InOut { get; set; }

        public static EVarKind Property { get; set; }

        public static EVarKind TransitionRet { get; set; }

        public static EVarKind VAR { get; set; }

        public static EVarKind VAR_TEMP { get; set; }

        public static EVarKind Unknown { get; set; }

        public static EVarKind VK_INPUT { get; set; }

        public static EVarKind VK_OUTPUT { get; set; }
        public EVarKind(EVarKind vK_INPUT)
        {
        }
    }
}
