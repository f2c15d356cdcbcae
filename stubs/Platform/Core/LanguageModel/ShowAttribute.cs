// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ShowAttribute
    {
        public static object Compile { get; set; }

        public static object Always { get; set; }

        public static object Global { get; set; }
    }
}
