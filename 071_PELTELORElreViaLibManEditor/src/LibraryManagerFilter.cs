using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Built from a device's "library-manager-filter" section. Only subsections named
    /// "filter-entry" become entries.
    /// </summary>
    internal class LibraryManagerFilter
    {
        private FilterEntry[] _filterEntries;

        internal LibraryManagerFilter(ITargetSection section)
        {
            if (section == null)
                throw new ArgumentNullException("section");
            LList<FilterEntry> entryCollection = new LList<FilterEntry>();
            for (int i = 0; i < section.SubSections.Count; i++)
            {
                if (section.SubSections[i].Name == "filter-entry")
                {
                    try
                    {
                        // An entry whose constructor throws is dropped, and the remaining entries
                        // still apply.
                        entryCollection.Add(new FilterEntry(section.SubSections[i]));
                    }
                    catch { /* ignore invalid filter entries */ }
                }
            }

            _filterEntries = entryCollection.ToArray();
        }

        /// <summary>
        /// Only Hide matches give false. No entries, no matches, or any Show match give true.
        /// </summary>
        internal bool Match(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            if (_filterEntries == null || _filterEntries.Length == 0)
                return true; // return true, because there are no filter entries

            bool bHideEntryFound = false;
            bool bShowEntryFound = false;

            // Every entry is evaluated with no early exit, so one Show anywhere outweighs any
            // number of Hide matches.
            foreach (FilterEntry entry in _filterEntries)
            {
                FilterEntryMatch match = entry.Match(library, libraryManager);
                if (match == FilterEntryMatch.Hide)
                {
                    bHideEntryFound = true;
                }
                else if (match == FilterEntryMatch.Show)
                {
                    bShowEntryFound = true;
                }
            }

            if (!bHideEntryFound && !bShowEntryFound)
                return true; // return true, if there is no specified behavior for the given library

            if (bShowEntryFound)
                return true; // return true if there is a show library entry fore the given library

            return false; // return false if there is a hide library entry, or there is one of both types and they have been rejected by rules above
        }
    }
}
