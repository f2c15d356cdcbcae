/*
 * Presents up to ten recent project files taken from the shared OptionsHelper pick list, which
 * holds the actual entries. The observable collection is rebuilt from that list on every read of
 * RecentProjects and after each add or remove. Before each rebuild, the pick list itself is pruned
 * of entries whose file is gone, unless a ".~u" file sits beside it, and of paths inside a
 * "\pdq\temp\" folder.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.OptionPages;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class RecentProjectsManager
    {
        public ObservableCollection<IFileInfoWrapper> RecentProjects
        {
            get
            {
                // Every read prunes the pick list and checks files on disk, so this getter changes
                // stored state.
                PopulateRecentProjects();
                return recentProjects;
            }
        }
        private int maxRecentProjects = 10;
        private ObservableCollection<IFileInfoWrapper> recentProjects = new ObservableCollection<IFileInfoWrapper>();
        public RecentProjectsManager()
        {

        }

        /// <summary>
        /// this adds to the begginning of the recent projects list
        /// </summary>
        /// <param name="path"></param>
        public void AddToRecentProjects(string path)
        {
            OptionsHelper.PickList.Add(path, false);
            PopulateRecentProjects();
        }

        private void CleanUpRecentProjects()
        {
            Boolean removed = true;
            var pickList = OptionsHelper.PickList;

            // A scan stops at the first entry to remove and restarts after removing it, because
            // Remove shifts later indices; the loop ends on a pass that finds nothing, so three
            // stale entries take four passes.
            while (removed)
            {
                var i = 0;
                removed = false;
                for (i = 0; i < pickList.Count; i++)
                {
                    var pl = pickList.GetPath(i);
                    if (!File.Exists(pl))
                    {
                        // A path whose own file is missing is kept if the same path with ".~u"
                        // appended exists.
                        if (!File.Exists(pl + ".~u"))
                        {
                            removed = true;
                            break;
                        }
                    }
                    // Lowercased so the folder test ignores case; such entries are removed even
                    // when the file exists.
                    if (pl.ToLowerInvariant().Contains(@"\pdq\temp\"))
                    {
                        removed = true;
                        break;
                    }                    
                }
                if (removed)
                {
                    pickList.Remove(i);
                }
            }
        }

        public void PopulateRecentProjects()
        {
            try
            {
                // Cleared first, so on an exception the collection keeps only what was added
                // before it.
                recentProjects.Clear();
                var fileList = OptionsHelper.PickList;
                CleanUpRecentProjects();
                for (int i = 0; i < fileList.Count; i++)
                {
                    FileInfo fi = new FileInfo(fileList.GetPath(i));
                    recentProjects.Add(new FileInfoWrapper(fi));

                    // With 15 surviving entries, only the first 10 are shown.
                    if (recentProjects.Count >= maxRecentProjects)
                    {
                        break;
                    }
                }
            }
            catch
            {

            }
        }
        public void RemoveFromRecentProjects(IFileInfoWrapper fileInfoWrapper)
        {

            Boolean removed = true;
            var pickList = OptionsHelper.PickList;

            // Uses the same restart scheme as the cleanup, so every entry whose path matches,
            // ignoring case, is removed.
            while (removed)
            {
                var i = 0;
                removed = false;

                for (i = 0; i < pickList.Count; i++)
                {
                    var pl = pickList.GetPath(i);
                    if (pl.ToLowerInvariant().Equals(fileInfoWrapper.FullName.ToLowerInvariant()))
                    {
                        removed = true;
                        break;
                    }
                }

                if (removed)
                {
                    pickList.Remove(i);
                }

            }

            PopulateRecentProjects();
        }
    }
}
