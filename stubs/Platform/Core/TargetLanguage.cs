// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TargetLanguage
    {
        public static object Java { get; set; }

        public static object CSharp { get; set; }
    }
}
