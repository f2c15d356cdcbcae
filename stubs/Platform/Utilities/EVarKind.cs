// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class EVarKind
    {
        public static PELTELOR.ElreVia.Utilities.EVarKind Input { get; set; }

        public static object Structure { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind Output { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind? VAR_INPUT { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind? VAR_OUTPUT { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind InOut { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind Property { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind TransitionRet { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind VAR { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind VAR_TEMP { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind Unknown { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind VK_INPUT { get; set; }

        public static PELTELOR.ElreVia.Utilities.EVarKind VK_OUTPUT { get; set; }
        public EVarKind(PELTELOR.ElreVia.Utilities.EVarKind vK_INPUT)
        {
        }
    }
}
