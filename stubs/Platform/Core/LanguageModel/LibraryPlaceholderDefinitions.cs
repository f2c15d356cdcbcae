// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LibraryPlaceholderDefinitions
    {
        public LibraryPlaceholderDefinitions(string stMainLib, VisualizationProfile content)
        {
        }

        public LibraryPlaceholderDefinitions(string stMainLibrary)
        {
        }
        public string MainLibDisplayName { get; set; }

        public void Merge(LibraryPlaceholderDefinitions addedPlaceholders)
        {
            throw new NotImplementedException();
        }

        public void AddIfNew(string key, string value)
        {
            throw new NotImplementedException();
        }
    }
}
