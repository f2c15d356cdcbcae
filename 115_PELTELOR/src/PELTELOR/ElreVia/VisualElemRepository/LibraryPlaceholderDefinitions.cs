// The placeholders to define while elements
// of a main element library are installed: the main library's own placeholder and those of the
// libraries of the profile.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibraryPlaceholderDefinitions : IEnumerable<LibraryPlaceholderDefinition>
    {
        /// <summary>
        /// Placeholder to resolution, compared without case; _order keeps the placeholders in the
        /// order they were first added, which is the order enumeration yields.
        /// </summary>
        private readonly Dictionary<string, string> _dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _order = new List<string>();

        public LibraryPlaceholderDefinitions(string stMainLibrary)
        {
            MainLibDisplayName = stMainLibrary;
            // The main library's placeholder is added first, so no profile library with the same
            // placeholder can replace it later.
            if (stMainLibrary != null)
                AddIfNew(LibrariesInformationUtil.VisuLibraryPlaceholderName(stMainLibrary), stMainLibrary);
        }

        /// <summary>With the placeholders of the profile's libraries (a profile, or a content of a profile).</summary>
        public LibraryPlaceholderDefinitions(string stMainLib, object profile)
            : this(stMainLib)
        {
            VisualizationProfile vp = profile as VisualizationProfile;
            // A content object is matched to the loaded profile whose internal content is that
            // same object; the loop does not stop at a match, so with several matches the last one
            // is used.
            if (vp == null && profile is RepositoryContent)
            {
                foreach (VisualizationProfile candidate in VisualProfileManagerProfiles())
                {
                    if (candidate.IsProfileLoaded && candidate.RepositoryProfileInternal._Content == profile)
                        vp = candidate;
                }
            }
            // Newly created profiles add nothing, and library entries with no placeholder name are
            // skipped.
            if (vp != null && !vp.NewlyCreated)
            {
                foreach (SingleLibraryInformation lib in vp._Libraries)
                {
                    if (!string.IsNullOrEmpty(lib.PlaceholderName))
                        AddIfNew(lib.PlaceholderName, lib.DisplayName);
                }
            }
        }

        private static IEnumerable<VisualizationProfile> VisualProfileManagerProfiles()
        {
            foreach (object profile in Profiles.VisualProfileManager.Singleton.AvailableProfiles)
            {
                if (profile is VisualizationProfile)
                    yield return (VisualizationProfile)profile;
            }
        }

        /// <summary>
        /// Settable after construction, but setting it does not change the placeholders already
        /// added.
        /// </summary>
        public string MainLibDisplayName { get; set; }

        public int Count
        {
            get { return _order.Count; }
        }

        public void AddIfNew(string stPlaceholder, string stResolution)
        {
            // The first resolution for a placeholder always stays: a later one for the same name,
            // in any case, is ignored; a null placeholder is ignored too, while a null resolution
            // is stored.
            if (stPlaceholder == null || _dict.ContainsKey(stPlaceholder))
                return;
            _dict[stPlaceholder] = stResolution;
            _order.Add(stPlaceholder);
        }

        public void Merge(LibraryPlaceholderDefinitions other)
        {
            if (other == null)
                return;
            // Built on AddIfNew, so entries already here win over those of other.
            foreach (LibraryPlaceholderDefinition def in other)
                AddIfNew(def.Placeholder, def.Resolution);
        }

        public IEnumerator<LibraryPlaceholderDefinition> GetEnumerator()
        {
            foreach (string stPlaceholder in _order)
                yield return new LibraryPlaceholderDefinition(stPlaceholder, _dict[stPlaceholder]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
