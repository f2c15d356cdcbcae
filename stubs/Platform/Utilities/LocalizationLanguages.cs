// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizationLanguages
    {
        public static object LanguageComparer { get; set; }
    }
}
