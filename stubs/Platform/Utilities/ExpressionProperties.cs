// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ExpressionProperties
    {
        public static object IsIntermediateResult { get; set; }

        public static object CallResult { get; set; }
    }
}
