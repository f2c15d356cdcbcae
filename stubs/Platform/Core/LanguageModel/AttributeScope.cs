// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AttributeScope
    {
        public static object Parameter { get; set; }

        public static object Method { get; set; }
    }
}
