// The global updates that a library's
// properties name ("NAME, NAME; ..." of visualization and of library updates).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Accumulates across calls with no deduplication, so one update named by two libraries appears
    /// twice.
    /// </summary>
    public class ProfileGlobalUpdatesAttributeHelper
    {
        private readonly List<ProfileSwitchGlobalChangeDescription> _updates = new List<ProfileSwitchGlobalChangeDescription>();

        public IEnumerable<ProfileSwitchGlobalChangeDescription> ResultingUpdates
        {
            get { return _updates; }
        }

        /// <summary>
        /// The last constructor argument separates the two lists: false for visualization updates,
        /// true for library updates. Each entry carries the naming library's title, company and
        /// version.
        /// </summary>
        public void AddUpdatesFromAttribute(string stTitle, string stCompany, Version libraryVersion, string stNecessaryVisuUpdates, string stNecessaryLibUpdates)
        {
            foreach (string stUpdate in SplitNames(stNecessaryVisuUpdates))
                _updates.Add(new ProfileSwitchGlobalChangeDescription(stUpdate, stTitle, stCompany, libraryVersion, false));
            foreach (string stUpdate in SplitNames(stNecessaryLibUpdates))
                _updates.Add(new ProfileSwitchGlobalChangeDescription(stUpdate, stTitle, stCompany, libraryVersion, true));
        }

        /// <summary>
        /// Example: " A, B;;C " yields A, B and C. Null input, or input made only of separators,
        /// yields nothing.
        /// </summary>
        internal static IEnumerable<string> SplitNames(string stValue)
        {
            if (stValue == null)
                yield break;
            foreach (string stPart in stValue.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // RemoveEmptyEntries drops only zero-length parts, so parts made of whitespace
                // alone are skipped here.
                if (stPart.Trim().Length > 0)
                    yield return stPart.Trim();
            }
        }
    }
}
