// Stand-in for the platform (declared from what its callers use): the languages that the code
// converter converts to (distinct values, which the converter tells apart).
namespace PELTELOR.ElreVia.Core
{
    public class TargetLanguage
    {
        public static readonly object Java = new TargetLanguage();

        public static readonly object CSharp = new TargetLanguage();
    }
}
