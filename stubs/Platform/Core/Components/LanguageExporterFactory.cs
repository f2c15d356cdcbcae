// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class LanguageExporterFactory
    {
        public static object CreateInstance(string stLibraryGuid, string stLang, string stDefaultLanguage, System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Components.FullyQualifiedTextlistRow> allModelTexts)
        {
            throw new System.NotImplementedException();
        }
    }
}
