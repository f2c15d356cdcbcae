/*
 * Builds and keeps up to date the tree of libraries shown by a library browser, fed from the
 * managed library repositories. Refill collects libraries from one repository or from all of them,
 * filters them by callback, by company and (outside expert mode) down to the highest version per
 * title and company, then builds either a category hierarchy or flat root nodes and sorts once.
 * Dictionaries keyed by formatted strings let repeated adds reuse existing nodes, while flat node
 * lists let uninstall events find every node of a library. Install events are applied at once, or
 * queued while SuspendUpdate is in effect and replayed by ResumeUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Tree model with a single column; it owns the root-level lookup tables, and child nodes call
    /// back into it to raise insert and remove events and to drop emptied root nodes.
    /// </summary>
    class LibraryBrowserModel: AbstractTreeTableModel
    {
        /// <summary>
        /// bOmitVersions only reaches the renderer and is not kept by the model; bInsertMode is
        /// also stored because it decides whether "*" version nodes are added and whether duplicate
        /// display names across repositories are skipped.
        /// </summary>
        public LibraryBrowserModel(bool bInsertMode, bool bOmitVersions)
        {
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new LibraryBrowserTreeTableViewRenderer(bInsertMode, bOmitVersions), TextBoxTreeTableViewEditor.TextBox, false);
            _bInsertMode = bInsertMode;
        }

        /// <summary>
        /// Subscribes to the repositories returned at this moment, so a repository that appears
        /// later gets no handlers until this is called again.
        /// </summary>
        public void AttachToEvents()
        {
            foreach (IManagedLibraryRepository repos in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                repos.Installed += OnInstalled;
                repos.Uninstalled += OnUninstalled;
            }
        }

        public void DetachFromEvents()
        {
            foreach (IManagedLibraryRepository repos in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                repos.Installed -= OnInstalled;
                repos.Uninstalled -= OnUninstalled;
            }
        }

        /// <summary>
        /// Nestable counter; while it is above zero OnInstalled queues its events instead of
        /// changing the tree.
        /// </summary>
        public void SuspendUpdate()
        {
            ++_nSuspendUpdate;
        }

        /// <summary>
        /// Replays every queued install event, applying the repository filter as it stands now
        /// rather than when the event arrived, and passes false so the "*" placeholder is not
        /// suppressed; the queue is then cleared and the tree sorted once instead of once per
        /// event.
        /// </summary>
        public void ResumeUpdate()
        {
            --_nSuspendUpdate;
            if (_nSuspendUpdate < 0)
                throw new InvalidOperationException("Unbalanced calls to SuspendUpdate/ResumeUpdate");

            // handle deferred installations
            foreach (ManagedLibraryEventArgs e in _deferredInstalledEventArgs)
                if (_repositoryFilter == null || _repositoryFilter == e.Repository)
                {
                    if (_bGroupByCategory) AddNodesForLibrary_GroupByCategory(e.Library, e.Repository, false);
                    else AddNodesForLibrary_Flat(e.Library, e.Repository, false);
                }

            _deferredInstalledEventArgs.Clear();
            Sort(null, true, LibraryBrowserComparer.Singleton);
        }

        /// <summary>
        /// Rebuilds the whole tree and returns the distinct non-empty companies of the libraries
        /// that survived every filter; for example, with company filter "Acme" the result holds at
        /// most "Acme".
        /// </summary>
        public string[] Refill(IManagedLibraryRepository repositoryFilter, string stCompanyFilter, bool bGroupByCategory, bool bExpertMode, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback)
        {
            _repositoryFilter = repositoryFilter;
            _bGroupByCategory = bGroupByCategory;
            _bExpertMode = bExpertMode;
            
            // Lookup tables must be emptied together with the root nodes, or a later add would
            // find and reuse a node that is no longer in the tree.
            _allVersionNodes.Clear();
            _allTitleCompanyVersionNodes.Clear();
            _categoryNodes.Clear();
            _titleCompanyNodes.Clear();
            _titleVersionCompanyNodes.Clear();

            UnderlyingModel.ClearRootNodes();

            LList<IManagedLibrary> allLibraries;
            LList<IManagedLibraryRepository> allLibrariesRepos;
            LHashSet<string> companies = new LHashSet<string>();
            IList<string> allBlacklistedLibraries = new LList<string>();

            // Single-repository path: a failure to list libraries shows a warning and continues
            // with an empty list instead of aborting the refill.
            if (repositoryFilter != null)
            {
                // only show libraries from the selected repository
                try
                {
                    allLibraries = new LList<IManagedLibrary>(APEnvironment.ManagedLibraryMgr.GetAllLibraries(repositoryFilter));
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Warning(ex.Message, "CannotGetAllLibraries", new object[] { ex });
                    allLibraries = new LList<IManagedLibrary>();
                }

                // filter disallowed libraries
                if (filterCallback != null)
                {
                    // Walks backwards so RemoveAt does not shift items that are still to be
                    // checked.
                    for (int i = allLibraries.Count - 1; i >= 0; i--)
                        if (!filterCallback(allLibraries[i], APEnvironment.ManagedLibraryMgr, bExpertMode))
                            allLibraries.RemoveAt(i);
                }

                // we know all libraries are from the same repository
                allLibrariesRepos = new LList<IManagedLibraryRepository>();
                // allLibrariesRepos is kept parallel to allLibraries, same count and same index,
                // which the later RemoveAt pairs and Refill_* rely on.
                foreach (IManagedLibrary lib in allLibraries)
                    allLibrariesRepos.Add(repositoryFilter);
            }
            else
            {
                // all repositories: we must be careful not to allow duplicates, e.g. libraries that are stored in two different repos
                IManagedLibraryRepository[] allRepos = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
                Debug.Assert(allRepos != null);
                // Holds display names already taken, consulted only in insert mode, where the
                // first repository listing a display name wins.
                LHashSet<string> addedLibraries = new LHashSet<string>();

                allLibraries = new LList<IManagedLibrary>();
                allLibrariesRepos = new LList<IManagedLibraryRepository>();
                foreach (IManagedLibraryRepository repos in allRepos)
                {
                    // A failure in one repository skips the rest of that repository only;
                    // libraries already added from it stay in the lists.
                    try
                    {
                        IManagedLibrary[] libs = APEnvironment.ManagedLibraryMgr.GetAllLibraries(repos);
                        Debug.Assert(libs != null);
                        foreach (IManagedLibrary lib in libs)
                        {
                            if (_bInsertMode && addedLibraries.Contains(lib.DisplayName)) continue;

                            // library disallowed?
                            if (filterCallback != null && !filterCallback(lib, APEnvironment.ManagedLibraryMgr, bExpertMode))
                            {
                                // remember blacklisted libraries so we can display them with an error message
                                if (blacklistCallback != null && !blacklistCallback(lib.DisplayName))
                                {
                                    // Rejected libraries are recorded as "Title|Company" when
                                    // blacklistCallback returns false; a surviving library with
                                    // the same title and company is later marked blacklisted,
                                    // which suppresses its "*" node.
                                    string stBlacklistEntry = lib.Title + "|" + lib.Company;
                                    if (!allBlacklistedLibraries.Contains(stBlacklistEntry))
                                        allBlacklistedLibraries.Add(stBlacklistEntry);
                                }
                                continue;
                            }

                            allLibraries.Add(lib);
                            allLibrariesRepos.Add(repos);
                            addedLibraries.Add(lib.DisplayName);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // filter for company if applicable
            if (stCompanyFilter != null)
            {
                // Exact comparison, so a null or differently cased company is removed; both
                // parallel lists lose the same index.
                for (int i = allLibraries.Count - 1; i >= 0; i--)
                    if (stCompanyFilter != allLibraries[i].Company)
                    {
                        allLibraries.RemoveAt(i);
                        allLibrariesRepos.RemoveAt(i);
                    }
            }

            if (!_bExpertMode)
            {
                // search for libraries of same title and company but higher version
                LDictionary<string, Version> highestVersions = new LDictionary<string, Version>();

                foreach (IManagedLibrary lib in allLibraries)
                {
                    string key = string.Format("{0};{1}", lib.Title, lib.Company);
                    Version maxVersion;
                    // On a missing key TryGetValue leaves maxVersion null, so the first library
                    // seen sets the initial maximum.
                    highestVersions.TryGetValue(key, out maxVersion);
                    if (maxVersion == null || maxVersion < lib.Version)
                        highestVersions[key] = lib.Version;
                }

                for (int i = allLibraries.Count - 1; i >= 0; i--)
                {
                    string key = string.Format("{0};{1}", allLibraries[i].Title, allLibraries[i].Company);
                    Version maxVersion = highestVersions[key];
                    // Version's != compares by value, so an equal version from another repository
                    // is not removed.
                    if (allLibraries[i].Version != maxVersion)
                    {
                        allLibraries.RemoveAt(i);
                        allLibrariesRepos.RemoveAt(i);
                    }
                }
            }

            // Collected after all filtering, so the returned companies match what the tree
            // actually shows.
            foreach (IManagedLibrary lib in allLibraries)
                if (!string.IsNullOrEmpty(lib.Company))
                    companies.Add(lib.Company);
            
            if (bGroupByCategory)
                Refill_GroupByCategory(allLibraries, allLibrariesRepos, allBlacklistedLibraries);
            else
                Refill_Flat(allLibraries, allLibrariesRepos, allBlacklistedLibraries);

            Sort(null, true, LibraryBrowserComparer.Singleton);

            string[] arrCompanies = new string[companies.Count];
            companies.CopyTo(arrCompanies);
            return arrCompanies;
        }

        /// <summary>
        /// Called by child nodes when a root node has become empty; the key is found by scanning
        /// for the node because nodes do not store their root-level key, and the node is dropped
        /// from whichever table holds it.
        /// </summary>
        public void Remove(ITreeTableNode ttn)
        {
            UnderlyingModel.RemoveRootNode(ttn);

            if (ttn is LibraryCategoryNode)
            {
                string key = null;
                foreach (KeyValuePair<string, LibraryCategoryNode> kvp in _categoryNodes)
                    if (kvp.Value == ttn)
                    {
                        key = kvp.Key;
                        break;
                    }

                if (key != null) _categoryNodes.Remove(key);
            }

            if (ttn is LibraryTitleCompanyNode)
            {
                string key = null;
                foreach (KeyValuePair<string, LibraryTitleCompanyNode> kvp in _titleCompanyNodes)
                    if (kvp.Value == ttn)
                    {
                        key = kvp.Key;
                        break;
                    }

                if (key != null) _titleCompanyNodes.Remove(key);
            }

            if (ttn is LibraryTitleVersionCompanyNode)
            {
                string key = null;
                foreach (KeyValuePair<string, LibraryTitleVersionCompanyNode> kvp in _titleVersionCompanyNodes)
                    if (kvp.Value == ttn)
                    {
                        key = kvp.Key;
                        break;
                    }

                if (key != null) _titleVersionCompanyNodes.Remove(key);
            }
        }

        /// <summary>
        /// Expects the two lists to be parallel; each library is checked against the blacklist by
        /// its "Title|Company" key before its nodes are added.
        /// </summary>
        private void Refill_GroupByCategory(IList<IManagedLibrary> libraries, IList<IManagedLibraryRepository> repositories, IList<string> blacklistedLibraries)
        {
            Debug.Assert(libraries != null);
            Debug.Assert(repositories != null);
            Debug.Assert(libraries.Count == repositories.Count);

            for (int i = 0; i < libraries.Count; ++i)
            {
                IManagedLibrary library = libraries[i];
                IManagedLibraryRepository repos = repositories[i];

                bool bBlacklisted = false;
                if (blacklistedLibraries != null && blacklistedLibraries.Count > 0)
                {
                    bBlacklisted = blacklistedLibraries.Contains(library.Title + "|" + library.Company);
                }

                AddNodesForLibrary_GroupByCategory(library, repos, bBlacklisted);
            }
        }

        private void Refill_Flat(IList<IManagedLibrary> libraries, IList<IManagedLibraryRepository> repositories, IList<string> blacklistedLibraries)
        {
            Debug.Assert(libraries != null);
            Debug.Assert(repositories != null);
            Debug.Assert(libraries.Count == repositories.Count);

            for (int i = 0; i < libraries.Count; ++i)
            {
                IManagedLibrary library = libraries[i];
                IManagedLibraryRepository repos = repositories[i];

                bool bBlacklisted = false;
                if (blacklistedLibraries != null && blacklistedLibraries.Count > 0)
                {
                    bBlacklisted = blacklistedLibraries.Contains(library.Title + "|" + library.Company);
                }

                AddNodesForLibrary_Flat(library, repos, bBlacklisted);
            }
        }

        /// <summary>
        /// Each category string is a path split on '|': the first segment picks or creates a root
        /// category node, each further segment a nested child, so "Util|String" yields root "Util"
        /// with child "String". A library without categories goes under the empty category, shown
        /// as Miscellaneous, and a library with several categories gets nodes under each.
        /// </summary>
        private void AddNodesForLibrary_GroupByCategory(IManagedLibrary library, IManagedLibraryRepository repos, bool bSuppressNewestVersionNode)
        {
            ICollection<string> categories;
            if (library is IManagedLibrary2)
                categories = Common.GetCategories((IManagedLibrary2)library);
            else
                categories = null;

            if (categories == null || categories.Count == 0)
                categories = new string[] { string.Empty };

            foreach (string stCategories in categories)
            {
                string[] cats = stCategories.Split(new char[] { '|' });
                Debug.Assert(cats.Length > 0);

                LibraryCategoryNode lcn = null;
                for (int i = 0; i < cats.Length; ++i)
                    if (i == 0)
                    {
                        if (!_categoryNodes.TryGetValue(cats[i], out lcn))
                        {
                            lcn = new LibraryCategoryNode(this, null, cats[i]);
                            UnderlyingModel.AddRootNode(lcn);
                            _categoryNodes[cats[i]] = lcn;
                        }
                    }
                    else
                    {
                        Debug.Assert(lcn != null);
                        lcn = lcn.AddCategory(cats[i]);
                    }

                // Expert mode gives a title-company node with one child per version; otherwise a
                // single title-version-company leaf is added.
                if (_bExpertMode)
                {
                    Debug.Assert(lcn != null);
                    LibraryTitleCompanyNode ltcn = lcn.AddTitleCompany(library.Title, library.Company);
                    Debug.Assert(ltcn != null);
                    AddVersionNode(ltcn, library, repos, bSuppressNewestVersionNode);
                }
                else
                {
                    AddTitleVersionCompanyNode(lcn, library, repos);
                }
            }
        }

        private void AddNodesForLibrary_Flat(IManagedLibrary library, IManagedLibraryRepository repos, bool bSuppressNewestVersionNode)
        {
            if (_bExpertMode)
            {
                string key = string.Format("{0} ({1})", library.Title, library.Company);
                LibraryTitleCompanyNode ltcn;
                if (!_titleCompanyNodes.TryGetValue(key, out ltcn))
                {
                    ltcn = new LibraryTitleCompanyNode(this, null, library.Title, library.Company);
                    UnderlyingModel.AddRootNode(ltcn);
                    _titleCompanyNodes[key] = ltcn;
                }

                Debug.Assert(ltcn != null);
                AddVersionNode(ltcn, library, repos, bSuppressNewestVersionNode);
            }
            else
            {
                // Interface libraries use "*" as version, so all their versions share one key and
                // only the first one added gets a node.
                string stVersion = IsInterfaceLibrary(library) ? "*" : library.Version.ToString();
                string key = string.Format("{0}, {1} ({2})", library.Title, stVersion, library.Company);
                LibraryTitleVersionCompanyNode ltvcn;
                if (!_titleVersionCompanyNodes.TryGetValue(key, out ltvcn))
                {
                    ltvcn = new LibraryTitleVersionCompanyNode(this, null, library.Title, stVersion, library.Company, library, repos, Common.EnableSimplifiedLibraryHandling);

                    UnderlyingModel.AddRootNode(ltvcn);
                    _titleVersionCompanyNodes[key] = ltvcn;
                    // Only newly created leaves are recorded; OnUninstalled finds them here by
                    // library.
                    _allTitleCompanyVersionNodes.Add(ltvcn);
                }
            }
        }

        /// <summary>
        /// Adds the concrete version node unless this is an interface library in insert mode, and
        /// in insert mode also a "*" placeholder with no library or repository, unless suppressed.
        /// AddVersion reuses nodes by version string, so one placeholder exists per title-company
        /// node.
        /// </summary>
        private void AddVersionNode(LibraryTitleCompanyNode ltcn, IManagedLibrary library, IManagedLibraryRepository repos, bool bSuppressNewestVersionNode)
        {
            Debug.Assert(ltcn != null);
            Debug.Assert(library != null);

            if (!_bInsertMode || !IsInterfaceLibrary(library))
            {
                // Recorded so OnUninstalled can find this node by its library.
                _allVersionNodes.Add(ltcn.AddVersion(library.Version.ToString(), library, repos));
            }

            if (_bInsertMode && !bSuppressNewestVersionNode)
                _allVersionNodes.Add(ltcn.AddVersion("*", null, null));
        }

        private void AddTitleVersionCompanyNode(LibraryCategoryNode lcn, IManagedLibrary library, IManagedLibraryRepository repos)
        {
            Debug.Assert(lcn != null);
            Debug.Assert(library != null);

            // Same "*" rule for interface libraries as in the flat layout.
            string stVersion = IsInterfaceLibrary(library) ? "*" : library.Version.ToString();

            LibraryTitleVersionCompanyNode ltvcn =
                lcn.AddTitleVersionCompany(
                    library.Title,
                    stVersion.ToString(),
                    library.Company,
                    library,
                    repos);

            // The node returned may be one that already existed under this category for the same
            // key.
            _allTitleCompanyVersionNodes.Add(ltvcn);
        }

        /// <summary>
        /// One of the installed libraries was uninstalled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUninstalled(object sender, ManagedLibraryEventArgs e)
        {
            // With a repository filter, events from other repositories are ignored.
            if (_repositoryFilter != null)
                if (e.Repository != _repositoryFilter)
                    return;

            // remove all nodes that reference the uninstalled library
            for (int i = _allVersionNodes.Count - 1; i >= 0; --i)
                if (_allVersionNodes[i].Library == e.Library)
                {
                    // Removal may cascade upward through parents that become empty; the loop runs
                    // backwards because entries are removed from the list it walks.
                    _allVersionNodes[i].Remove();
                    _allVersionNodes.RemoveAt(i);
                }

            for (int i = _allTitleCompanyVersionNodes.Count - 1; i >= 0; --i)
                if (_allTitleCompanyVersionNodes[i].Library == e.Library)
                {
                    _allTitleCompanyVersionNodes[i].Remove();
                    _allTitleCompanyVersionNodes.RemoveAt(i);
                }
        }

        /// <summary>
        /// A new library was installed in one of the repositories.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInstalled(object sender, ManagedLibraryEventArgs e)
        {
            // Repository filtering for queued events happens at replay time in ResumeUpdate.
            if (_nSuspendUpdate == 0)
            {
                if (_repositoryFilter != null && _repositoryFilter != e.Repository)
                    return;
                if (_bGroupByCategory) AddNodesForLibrary_GroupByCategory(e.Library, e.Repository, false);
                else AddNodesForLibrary_Flat(e.Library, e.Repository, false);

                Sort(null, true, LibraryBrowserComparer.Singleton);
            }
            else
                _deferredInstalledEventArgs.Add(e);
        }


        /// <summary>
        /// True only when the project info holds a boxed bool true under "IsInterfaceLibrary"; a
        /// missing project info, a missing value or a non-bool value all give false.
        /// </summary>
        static bool IsInterfaceLibrary(IManagedLibrary library)
        {
            return library != null && library.ProjectInfo != null &&
                library.ProjectInfo.GetValue("IsInterfaceLibrary") is bool && (bool)library.ProjectInfo.GetValue("IsInterfaceLibrary");
        }


        private IManagedLibraryRepository _repositoryFilter;
        private bool _bGroupByCategory;
        private bool _bExpertMode;
        private bool _bInsertMode;

        /// <summary>
        /// Nesting depth of SuspendUpdate calls not yet matched by ResumeUpdate.
        /// </summary>
        private int _nSuspendUpdate;

        /// <summary>
        /// Flat lists of nodes that carry a library, searched by OnUninstalled; the "*"
        /// placeholders are in _allVersionNodes too but carry a null library.
        /// </summary>
        private LList<LibraryVersionNode> _allVersionNodes = new LList<LibraryVersionNode>();
        private LList<LibraryTitleVersionCompanyNode> _allTitleCompanyVersionNodes = new LList<LibraryTitleVersionCompanyNode>();
        private LList<ManagedLibraryEventArgs> _deferredInstalledEventArgs = new LList<ManagedLibraryEventArgs>();

        /// <summary>
        /// Root-level lookup tables keyed by first category segment, "Title (Company)" and "Title,
        /// Version (Company)" respectively; Remove drops entries when root nodes empty out.
        /// </summary>
        private LDictionary<string, LibraryCategoryNode> _categoryNodes = new LDictionary<string, LibraryCategoryNode>();
        private LDictionary<string, LibraryTitleCompanyNode> _titleCompanyNodes = new LDictionary<string, LibraryTitleCompanyNode>();
        private LDictionary<string, LibraryTitleVersionCompanyNode> _titleVersionCompanyNodes = new LDictionary<string, LibraryTitleVersionCompanyNode>();
    }
}
