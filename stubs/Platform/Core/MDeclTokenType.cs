// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MDeclTokenType
    {
        public static object WhiteSpace { get; set; }
        public static object Lit { get; set; }

        public static object UnexpectedChar { get; set; }

        public static object BlockComment { get; set; }

        public static object LineComment { get; set; }

        public static object EOF { get; set; }

        public static object Id { get; set; }

        public static object Colon { get; set; }

        public static object AssignOp { get; set; }
    }
}
