// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LibraryPlaceholderDefinitions
    {
        public LibraryPlaceholderDefinitions(string stMainLib, PELTELOR.ElreVia.Core.VisualizationProfile content)
        {
        }

        public LibraryPlaceholderDefinitions(string stMainLibrary)
        {
        }
        public string MainLibDisplayName { get; set; }

        public void Merge(PELTELOR.ElreVia.Core.LanguageModel.LibraryPlaceholderDefinitions addedPlaceholders)
        {
            throw new System.NotImplementedException();
        }

        public void AddIfNew(string key, string value)
        {
            throw new System.NotImplementedException();
        }
    }
}
