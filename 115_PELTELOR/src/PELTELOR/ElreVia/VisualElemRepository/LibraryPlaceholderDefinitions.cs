// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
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
