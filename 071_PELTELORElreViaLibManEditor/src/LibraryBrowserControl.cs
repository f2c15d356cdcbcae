/*
 * A WinForms user control that shows managed libraries in a tree-table view fed by a
 * LibraryBrowserModel. A company combo box and the group-by-category and expert-mode check boxes
 * each rebuild the model through DoRefill. Initialize creates the model, restores saved options
 * when a non-empty key is given and fills the company list, and most members depend on that model.
 * Selected names, libraries and repositories are built lazily from the selected nodes and cached.
 * Any selection change, from the tree or from an optional full-text search overlay placed over the
 * control, clears those caches and raises SelectionChanged.
 */
#region Using Directives

using System;
using System.Collections.Generic;      
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;    
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
    #region LibraryBrowserControl
    
    public class LibraryBrowserControl : UserControl
    {
        #region fields

        /// <summary>
        /// When true, the control acts as an insert picker: tree lines are hidden, the timer
        /// applies menu-like expansion and GetSelectedLibraries throws.
        /// </summary>
        private bool _bInsertMode;
        /// <summary>
        /// Key under which the company filter, grouping and expert mode are read and saved through
        /// OptionsHelper; Guid.Empty means nothing is read or saved.
        /// </summary>
        private Guid _persistencyKey;
        /// <summary>
        /// Passed to every model refill; stays null until SetRepositoryFilter assigns it.
        /// </summary>
        private IManagedLibraryRepository _repositoryFilter;
        private LibraryBrowserFilterCallback _filterCallback;
        private LibraryBrowserBlacklistCallback _blacklistCallback;
        /// <summary>
        /// Lazily built selection caches; null means stale, and all three are cleared together on
        /// every selection change.
        /// </summary>
        private string[] _selectedDisplayNames;
        private IManagedLibrary[] _selectedLibraries;
        private IManagedLibraryRepository[] _selectedRepositories;
        private LibraryBrowserModel _model;
        /// <summary>
        /// Set by each tree selection change in insert mode and consumed by the timer tick once the
        /// mouse buttons are released.
        /// </summary>
        private bool _bMenulikeSelectionPending;
        /// <summary>
        /// Non-null only while the full-text overlay is shown on the parent; while it exists,
        /// SelectedDisplayNames reads from it instead of from the tree.
        /// </summary>
        private FulltextSearchControl _fulltextSearchControl;

        private IContainer components;
        private ComboBox _companyComboBox;
        private TreeTableView _libraryView;
        private CheckBox _groupByCategoryCheckBox;
        /// <summary>
        /// Enabled from construction with a 250 ms interval; it drives the menu-like expansion in
        /// insert mode.
        /// </summary>
        private Timer _timer;
        private CheckBox _expertModeCheckBox;

        #endregion

        #region construction / initialization / destruction

        public LibraryBrowserControl()
        {
            InitializeComponent();
        }

        internal void Initialize(
            bool bInsertMode, 
            bool bEnableSimpleMode, 
            Guid persistencyKey, 
            LibraryBrowserFilterCallback filterCallback, 
            LibraryBrowserBlacklistCallback blacklistCallback)
        {
            // On a first call _model is still null, so the CheckedChanged events raised by the
            // assignments below reach DoRefill and return without a refill.
            _bInsertMode = bInsertMode;
            _persistencyKey = persistencyKey;
            _filterCallback = filterCallback;
            _blacklistCallback = blacklistCallback;

            // With a key, the saved grouping and expert mode are restored; without one, the
            // defaults are grouping on and expert mode off.
            if (persistencyKey != Guid.Empty)
            {
                _groupByCategoryCheckBox.Checked = OptionsHelper.GetGroupByCategory(persistencyKey);
                _expertModeCheckBox.Checked = OptionsHelper.GetExpertMode(persistencyKey);
            }
            else
            {
                _groupByCategoryCheckBox.Checked = true;
                _expertModeCheckBox.Checked = false;
            }
            

            // Multi-select is allowed outside insert mode, and in insert mode only while expert
            // mode is off; for example, insert mode with expert mode on gives single selection.
            _libraryView.MultiSelect = !_bInsertMode || !_expertModeCheckBox.Checked;
            _libraryView.ShowLines = !_bInsertMode;
            _libraryView.ShowPlusMinus = !_bInsertMode;
            _libraryView.ShowRootLines = !_bInsertMode;
            // The second argument is true only when simplified library handling is enabled
            // globally and the control is in insert mode.
            _model = new LibraryBrowserModel(bInsertMode, Common.EnableSimplifiedLibraryHandling && bInsertMode);
            _model.AttachToEvents();

            // Refill returns the company names for the combo box; the company argument is null
            // here, and the saved filter is applied afterwards through the combo box.
            string[] companies = _model.Refill(_repositoryFilter, null, _groupByCategoryCheckBox.Checked, _expertModeCheckBox.Checked, _filterCallback, _blacklistCallback);
            Debug.Assert(companies != null);
            
            // Sorting fixes the order, and the "all companies" entry at index 0 shifts every
            // company one place down.
            Array.Sort<string>(companies);
            _companyComboBox.Items.Clear();
            _companyComboBox.Items.Add(Strings.AllCompanies);
            foreach (string company in companies)
            {
                _companyComboBox.Items.Add(company);
            }

            if (persistencyKey != Guid.Empty)
            {
                string companyFilter = OptionsHelper.GetCompanyFilter(persistencyKey);
                // A saved name not in the list gives IndexOf -1 and so index 0, "all companies"; a
                // name at companies[2] selects item 3. The index change raises
                // SelectedIndexChanged, which refills with that company.
                int index = Array.IndexOf(companies, companyFilter);
                _companyComboBox.SelectedIndex = index + 1;
            }
            else
            {
                _companyComboBox.SelectedIndex = 0;
            }

            // The view is bound only after the model has been filled.
            _libraryView.Model = _model;

            // Without simple mode, expert mode is forced on and hidden; the change raises
            // CheckedChanged, which refills and, with a key, saves the setting.
            if (!bEnableSimpleMode)
            {
                _expertModeCheckBox.Checked = true;
                _expertModeCheckBox.Visible = false;
            }

            // Checked after the previous block, so simplified handling in insert mode wins and
            // forces expert mode off.
            if (Common.EnableSimplifiedLibraryHandling && bInsertMode)
            {
                _expertModeCheckBox.Checked = false;
                _expertModeCheckBox.Visible = false;
            }
        }

        /// <summary>
        /// Sets the fulltext search string, clears if a falsy string is passed
        /// </summary>
        internal void SetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            // A null, empty or whitespace-only string closes any open overlay; with no overlay the
            // call does nothing.
            if (String.IsNullOrWhiteSpace(findWhat))
            {
                if (_fulltextSearchControl != null)
                {
                    // shutdown fulltext search
                    _fulltextSearchControl.SelectionChanged -= this.OnFulltextSearchControlSelectionChanged;
                    _fulltextSearchControl.ListDoubleClick -= this.OnFulltextSearchControlListDoubleClick;
                    // Only the overlay is removed from the parent; this control stays where it was
                    // underneath.
                    this.Parent.Controls.Remove(_fulltextSearchControl);
                    _fulltextSearchControl = null;
                    // Calling the tree handler clears the caches and raises SelectionChanged so
                    // listeners re-read from the tree; in insert mode it also arms the pending
                    // expansion.
                    this._libraryView_SelectionChanged(this, EventArgs.Empty);
                }
                return;
            }
            
            if (_fulltextSearchControl == null)
            {
                _fulltextSearchControl = new FulltextSearchControl();
                // The overlay is added to the parent with this control's bounds, so it covers the
                // control exactly, and the anchors make it resize with the parent.
                _fulltextSearchControl.Bounds = this.Bounds;
                _fulltextSearchControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                _fulltextSearchControl.SelectionChanged += this.OnFulltextSearchControlSelectionChanged;
                _fulltextSearchControl.ListDoubleClick += this.OnFulltextSearchControlListDoubleClick;
                this.Parent.Controls.Add(_fulltextSearchControl);
                _fulltextSearchControl.BringToFront();
                // Raising a selection change here makes listeners read the overlay's selection
                // from now on.
                this._libraryView_SelectionChanged(this, EventArgs.Empty);
            }

            // Every non-blank call hands the search text to the overlay, whether it was just
            // created or already open.
            _fulltextSearchControl.SetFulltextSearchString(findWhat, libraryFilter);

        }

        /// <summary>
        /// Forwards the cancel to the overlay only while it is shown.
        /// </summary>
        internal void Cancel()
        {
            if (_fulltextSearchControl != null)
            {
                _fulltextSearchControl.Cancel();
            }
        }

        /// <summary>
        /// A double-click in the overlay is raised as this control's own ListDoubleClick.
        /// </summary>
        private void OnFulltextSearchControlListDoubleClick(object sender, EventArgs e)
        {
            this.OnListDoubleClick(EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the tree handler, this does not arm the insert-mode expansion; it only clears the
        /// caches and notifies listeners.
        /// </summary>
        private void OnFulltextSearchControlSelectionChanged(object sender, EventArgs e)
        {
            _selectedDisplayNames = null;
            _selectedLibraries = null;
            _selectedRepositories = null;
            this.OnSelectionChanged(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region properties

        /// <summary>
        /// Entries read "Title, Version (Company)", e.g. "Foo, 1.2 (Acme)". With the overlay open
        /// the array holds at most one name, and it is empty when nothing is selected.
        /// </summary>
        public string[] SelectedDisplayNames
        {
            get 
            {
                if (_selectedDisplayNames == null)
                {
                    if (_fulltextSearchControl != null)
                    {
                        string selectedLib = _fulltextSearchControl.SelectedDisplayName;
                        if (selectedLib != null)
                        {
                            _selectedDisplayNames = new string[] { selectedLib };
                        }
                        else
                        {
                            _selectedDisplayNames = new string[] { };
                        }
                    }
                    else
                    {
                        LList<string> libNames = new LList<string>();
                        foreach (TreeTableViewNode node in _libraryView.SelectedNodes)
                        {
                            // Version nodes take their title and company from the parent; one
                            // whose parent is not a title/company node adds nothing.
                            LibraryVersionNode libVersionNode = _libraryView.GetModelNode(node) as LibraryVersionNode;
                            if (libVersionNode != null)
                            {
                                LibraryTitleCompanyNode libTitleNode = libVersionNode.Parent as LibraryTitleCompanyNode;
                                if (libTitleNode != null)
                                {
                                    string title = libTitleNode.Title;
                                    string company = libTitleNode.Company;
                                    string version = libVersionNode.Version;
                                                        
                                    string libName = String.Format("{0}, {1} ({2})", title, version, company);

                                    libNames.Add(libName);
                                }
                            }
                            else
                            {
                                // Flattened nodes carry title, version and company themselves; any
                                // other selected node, such as a category, adds no entry.
                                LibraryTitleVersionCompanyNode libTitleVersionCompanyNode = _libraryView.GetModelNode(node) as LibraryTitleVersionCompanyNode;
                                if (libTitleVersionCompanyNode != null)
                                {
                                    string title = libTitleVersionCompanyNode.Title;
                                    string company = libTitleVersionCompanyNode.Company;
                                    string version = libTitleVersionCompanyNode.Version;

                                    string libName = String.Format("{0}, {1} ({2})", title, version, company);

                                    libNames.Add(libName);
                                }
                            }
                        }

                        _selectedDisplayNames = libNames.ToArray();
                    }
                }

                return _selectedDisplayNames; 
            }
        }

        /// <summary>
        /// Reads only the tree selection, never the overlay. The two arrays are parallel, so entry
        /// i of repositories belongs to entry i of libraries. Both caches must be present or both
        /// are rebuilt.
        /// </summary>
        public void GetSelectedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories)
        {
            if (_bInsertMode)
            {
                throw new InvalidOperationException("This method only works if InsertMode is switched off");
            }

            if (_selectedLibraries == null || _selectedRepositories == null)
            {
                LList<IManagedLibrary> libs = new LList<IManagedLibrary>();
                LList<IManagedLibraryRepository> repos = new LList<IManagedLibraryRepository>();

                foreach (TreeTableViewNode node in this._libraryView.SelectedNodes)
                {
                    LibraryVersionNode libVersionNode = _libraryView.GetModelNode(node) as LibraryVersionNode;
                    if (libVersionNode != null)
                    {
                        Debug.Assert(libVersionNode.Library != null);
                        Debug.Assert(libVersionNode.Repository != null);
                        libs.Add(libVersionNode.Library);
                        repos.Add(libVersionNode.Repository);
                    }
                    else
                    {
                        LibraryTitleVersionCompanyNode libTitleModeNode = _libraryView.GetModelNode(node) as LibraryTitleVersionCompanyNode;
                        if (libTitleModeNode != null)
                        {
                            Debug.Assert(libTitleModeNode.Library != null);
                            Debug.Assert(libTitleModeNode.Repository != null);
                            libs.Add(libTitleModeNode.Library);
                            repos.Add(libTitleModeNode.Repository);
                        }
                    }
                }

                _selectedLibraries = libs.ToArray();
                _selectedRepositories = repos.ToArray();
            }

            libraries = _selectedLibraries;
            repositories = _selectedRepositories;
        }

        /// <summary>
        /// Nodes are matched by library DisplayName, so any node whose library shares a display
        /// name with a passed library is selected.
        /// </summary>
        public void SetSelectedLibraries(IManagedLibrary[] libraries, IManagedLibraryRepository[] repositories, bool bFocus)
        {
            try
            {
                _libraryView.BeginUpdate();

                // Clearing first leaves only the matching nodes selected.
                _libraryView.DeselectAll();

                LHashSet<string> displayNames = new LHashSet<string>();
                foreach (IManagedLibrary lib in libraries)
                {
                    displayNames.Add(lib.DisplayName);
                }

                // Expert mode searches version nodes; otherwise it searches flattened
                // title/version/company nodes, the same kinds the selection getters read.
                if (_expertModeCheckBox.Checked)
                {
                    LDictionary<TreeTableViewNode, LibraryVersionNode> nodes = new LDictionary<TreeTableViewNode, LibraryVersionNode>();
                    this.CollectLibraryVersionNodes(_libraryView.Nodes, nodes);
                    foreach (KeyValuePair<TreeTableViewNode, LibraryVersionNode> kvp in nodes)
                    {
                        if (kvp.Value.Library != null && displayNames.Contains(kvp.Value.Library.DisplayName))
                        {
                            kvp.Key.Selected = true;
                            // Each match in turn is focused and scrolled into view, so the one
                            // handled last keeps the focus mark.
                            kvp.Key.Focus(0);
                            kvp.Key.EnsureVisible(0);
                        }
                    }
                }
                else
                {
                    LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode> nodes = new LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode>();
                    this.CollectLibraryTitleCompanyVersionNodes(_libraryView.Nodes, nodes);
                    foreach (KeyValuePair<TreeTableViewNode, LibraryTitleVersionCompanyNode> kvp in nodes)
                    {
                        if (kvp.Value.Library != null && displayNames.Contains(kvp.Value.Library.DisplayName))
                        {
                            kvp.Key.Selected = true;
                            kvp.Key.Focus(0);
                            kvp.Key.EnsureVisible(0);
                        }
                    }
                }
            }
            finally
            {
                // The finally ends the batch update even if a lookup throws.
                _libraryView.EndUpdate();
            }

            // Keyboard focus moves to the tree only when asked, after the update has ended.
            if (bFocus)
            {
                _libraryView.Focus();
            }
        }

        /// <summary>
        /// Walks the whole tree, including collapsed branches, and returns every node of the kind
        /// used by the current mode. Entries missing a library or repository are skipped, which
        /// keeps the two arrays parallel.
        /// </summary>
        public void GetDisplayedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories)
        {
            try
            {
                // The batch update hides the temporary expanding and collapsing that the walk
                // performs.
                this._libraryView.BeginUpdate();

                LList<IManagedLibrary> libs = new LList<IManagedLibrary>();
                LList<IManagedLibraryRepository> repos = new LList<IManagedLibraryRepository>();

                if (_expertModeCheckBox.Checked)
                {
                    LDictionary<TreeTableViewNode, LibraryVersionNode> nodes = new LDictionary<TreeTableViewNode, LibraryVersionNode>();
                    this.CollectLibraryVersionNodes(_libraryView.Nodes, nodes);
                    foreach (LibraryVersionNode node in nodes.Values)
                    {
                        if (node.Library != null && node.Repository != null)
                        {
                            libs.Add(node.Library);
                            repos.Add(node.Repository);
                        }
                    }
                }
                else
                {
                    LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode> nodes = new LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode>();
                    this.CollectLibraryTitleCompanyVersionNodes(_libraryView.Nodes, nodes);
                    foreach (LibraryTitleVersionCompanyNode node in nodes.Values)
                    {
                        if (node.Library != null && node.Repository != null)
                        {
                            libs.Add(node.Library);
                            repos.Add(node.Repository);
                        }
                    }
                }

                libraries = libs.ToArray();
                repositories = repos.ToArray();
            }
            finally
            {
                _libraryView.EndUpdate();
            }
        }

        /// <summary>
        /// Depth-first walk that expands each node before reading its children and then restores
        /// it. Entries are written through the indexer, so a node met twice overwrites its entry
        /// instead of throwing.
        /// </summary>
        private void CollectLibraryVersionNodes(TreeTableViewNodeCollection coll, IDictionary<TreeTableViewNode, LibraryVersionNode> dictToFill)
        {
            Debug.Assert(coll != null);
            Debug.Assert(dictToFill != null);

            foreach (TreeTableViewNode node in coll)
            {
                // Despite its name, the flag holds the node's expanded state; the node is
                // collapsed again only if it was not expanded before, so nodes the user opened
                // stay open.
                bool bCollapsed = node.Expanded;
                try
                {
                    node.Expand();
                    
                    LibraryVersionNode libVersionNode = _libraryView.GetModelNode(node) as LibraryVersionNode;
                    if (libVersionNode != null)
                    {
                        dictToFill[node] = libVersionNode;
                    }

                    this.CollectLibraryVersionNodes(node.Nodes, dictToFill);

                }
                finally
                {
                    if (!bCollapsed)
                    {
                        node.Collapse();
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as CollectLibraryVersionNodes, collecting flattened title/version/company
        /// nodes instead.
        /// </summary>
        private void CollectLibraryTitleCompanyVersionNodes(TreeTableViewNodeCollection coll, IDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode> dictToFill)
        {
            Debug.Assert(coll != null);
            Debug.Assert(dictToFill != null);

            foreach (TreeTableViewNode node in coll)
            {
                bool bCollapsed = node.Expanded;
                try
                {
                    node.Expand();

                    LibraryTitleVersionCompanyNode libTitleModeNode = _libraryView.GetModelNode(node) as LibraryTitleVersionCompanyNode;
                    if (libTitleModeNode != null)
                    {
                        dictToFill[node] = libTitleModeNode;
                    }

                    this.CollectLibraryTitleCompanyVersionNodes(node.Nodes, dictToFill);

                }
                finally
                {
                    if (!bCollapsed)
                    {
                        node.Collapse();
                    }
                }
            }
        }

        #endregion
    
        #region other functions

        /// <summary>
        /// Stores the filter and refills at once; before Initialize, DoRefill returns early and the
        /// filter is used by Initialize's first refill.
        /// </summary>
        public void SetRepositoryFilter(IManagedLibraryRepository repositoryFilter)
        {
            this._repositoryFilter = repositoryFilter;
            this.DoRefill();
        }
 
        /// <summary>
        /// Forwards to the model; pair each call with ResumeUpdate.
        /// </summary>
        public void SuspendUpdate()
        {
            _model.SuspendUpdate();
        }

        public void ResumeUpdate()
        {
            _model.ResumeUpdate();
        }

        /// <summary>
        /// Re-runs the model's event subscription, detaching before attaching; before Initialize it
        /// does nothing.
        /// </summary>
        public void AddedOrRemovedLibraryRepository()
        {
            if (_model != null)
            {
                _model.DetachFromEvents();
                _model.AttachToEvents();
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Raised after the selection caches are cleared, so handlers read fresh values from the
        /// selection members.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raised for double-clicks in the tree and in the full-text overlay.
        /// </summary>
        public event EventHandler ListDoubleClick;

        #endregion

        #region overrides

        /// <summary>
        /// Once the window handle is gone, the model is detached from its events.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            if (_model != null)
            {
                _model.DetachFromEvents();
            }
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        protected virtual void OnListDoubleClick(EventArgs e)
        {
            if (this.ListDoubleClick != null)
            {
                ListDoubleClick(this, e);
            }
        }

        #endregion
        
        #region private implementation        

        /// <summary>
        /// Rebuilds the model from the current combo box, check boxes, repository filter and
        /// callbacks, then saves the options; before Initialize it does nothing.
        /// </summary>
        private void DoRefill()
        {
            if (_model == null)
            {
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                _libraryView.BeginUpdate();

                // The "all companies" entry and an empty selection both become null.
                string comp = _companyComboBox.SelectedItem != null ? _companyComboBox.SelectedItem.ToString() : null;
                if (comp == Strings.AllCompanies)
                {
                    comp = null;
                }

                _model.Refill(_repositoryFilter, comp, _groupByCategoryCheckBox.Checked, _expertModeCheckBox.Checked, _filterCallback, _blacklistCallback);

                // Options are saved only after Refill returns, because an exception jumps straight
                // to the catch.
                if (_persistencyKey != Guid.Empty)
                {
                    OptionsHelper.SetCompanyFilter(_persistencyKey, comp);
                    OptionsHelper.SetGroupByCategory(_persistencyKey, _groupByCategoryCheckBox.Checked);
                    OptionsHelper.SetExpertMode(_persistencyKey, _expertModeCheckBox.Checked);
                }
            }
            catch
            {
            }
            finally
            {
                _libraryView.EndUpdate();
                Cursor = Cursors.Default;
            }
        }

        private void _companyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.DoRefill();
        }

        /// <summary>
        /// Clears all three caches so the next read rebuilds them from the new selection, and in
        /// insert mode arms the timer's expansion.
        /// </summary>
        private void _libraryView_SelectionChanged(object sender, EventArgs e)
        {
            if (_bInsertMode)
            {
                _bMenulikeSelectionPending = true;
            }
            _selectedDisplayNames = null;
            _selectedLibraries = null;
            _selectedRepositories = null;
            this.OnSelectionChanged(EventArgs.Empty);
        }

        private void _groupByCategoryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.DoRefill();
        }

        /// <summary>
        /// Runs every 250 ms but acts only when an insert-mode selection is pending, and waits
        /// while any mouse button is held so the tree is not rearranged mid-click or mid-drag.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (_bInsertMode && _bMenulikeSelectionPending)
            {
                if (Control.MouseButtons != MouseButtons.None)
                {
                    return;
                }

                try
                {
                    _libraryView.BeginUpdate();

                    // Only the first selected node is used.
                    TreeTableViewNode node = _libraryView.SelectedNodes.Count > 0 ? _libraryView.SelectedNodes[0] : null;
                    if (node != null)
                    {
                        // Collapses the node's siblings and itself with all their descendants,
                        // using the top-level nodes at root level, then expands just the chosen
                        // node, which gives accordion-like behaviour.
                        foreach (TreeTableViewNode siblingNode in (node.Parent != null ? node.Parent.Nodes : _libraryView.Nodes))
                        {
                            siblingNode.CollapseAll();
                        }
                        node.Expand();
                        // Scrolling to the last child first and then to the node shows as many
                        // children as fit while keeping the node itself in view.
                        TreeTableViewNode lastNode = node.Nodes.Count > 0 ? node.Nodes[node.Nodes.Count - 1] : null;
                        if (lastNode != null)
                        {
                            lastNode.EnsureVisible(0);
                        }
                        node.EnsureVisible(0);
                    }

                    // Cleared even when nothing is selected; it stays set only when the tick
                    // returned early because a mouse button was down.
                    _bMenulikeSelectionPending = false;
                }
                finally
                {
                    _libraryView.EndUpdate();
                }
            }
        }

        #endregion

        /// <summary>
        /// A tree double-click is re-raised as ListDoubleClick.
        /// </summary>
        private void _libraryView_DoubleClick(object sender, EventArgs e)
        {
            OnListDoubleClick(EventArgs.Empty);
        }

        /// <summary>
        /// Toggling expert mode refills and, with a key, saves the new setting.
        /// </summary>
        private void _expertModeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            DoRefill();
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the child controls, applies their resource layout and text, and wires the event
        /// handlers. The tree starts with multi-select and lines on until Initialize adjusts them,
        /// and the timer is enabled here with a 250 ms interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LibraryBrowserControl));
            this._companyComboBox = new ComboBox();
            this._libraryView = new TreeTableView();
            this._groupByCategoryCheckBox = new CheckBox();
            this._timer = new Timer(this.components);
            this._expertModeCheckBox = new CheckBox();
            Label label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _companyComboBox
            // 
            resources.ApplyResources(this._companyComboBox, "_companyComboBox");
            this._companyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._companyComboBox.FormattingEnabled = true;
            this._companyComboBox.Name = "_companyComboBox";
            this._companyComboBox.SelectedIndexChanged += new EventHandler(this._companyComboBox_SelectedIndexChanged);
            // 
            // _libraryView
            // 
            this._libraryView.AllowColumnReorder = false;
            resources.ApplyResources(this._libraryView, "_libraryView");
            this._libraryView.AutoRestoreSelection = false;
            this._libraryView.BackColor = SystemColors.Window;
            this._libraryView.BorderStyle = BorderStyle.Fixed3D;
            this._libraryView.DoNotShrinkColumnsAutomatically = true;
            this._libraryView.ForceFocusOnClick = false;
            this._libraryView.GridLines = false;
            this._libraryView.HeaderStyle = ColumnHeaderStyle.None;
            this._libraryView.HideSelection = false;
            this._libraryView.ImmediateEdit = false;
            this._libraryView.Indent = 20;
            this._libraryView.KeepColumnWidthsAdjusted = true;
            this._libraryView.Model = null;
            this._libraryView.MultiSelect = true;
            this._libraryView.Name = "_libraryView";
            this._libraryView.NoSearchStrings = false;
            this._libraryView.OnlyWhenFocused = false;
            this._libraryView.OpenEditOnDblClk = false;
            this._libraryView.ReadOnly = false;
            this._libraryView.Scrollable = true;
            this._libraryView.ShowLines = true;
            this._libraryView.ShowPlusMinus = true;
            this._libraryView.ShowRootLines = true;
            this._libraryView.ToggleOnDblClk = false;
            this._libraryView.SelectionChanged += new EventHandler(this._libraryView_SelectionChanged);
            this._libraryView.DoubleClick += new EventHandler(this._libraryView_DoubleClick);
            // 
            // _groupByCategoryCheckBox
            // 
            resources.ApplyResources(this._groupByCategoryCheckBox, "_groupByCategoryCheckBox");
            this._groupByCategoryCheckBox.Name = "_groupByCategoryCheckBox";
            this._groupByCategoryCheckBox.UseVisualStyleBackColor = true;
            this._groupByCategoryCheckBox.CheckedChanged += new EventHandler(this._groupByCategoryCheckBox_CheckedChanged);
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 250;
            this._timer.Tick += new EventHandler(this._timer_Tick);
            // 
            // _expertModeCheckBox
            // 
            resources.ApplyResources(this._expertModeCheckBox, "_expertModeCheckBox");
            this._expertModeCheckBox.Name = "_expertModeCheckBox";
            this._expertModeCheckBox.UseVisualStyleBackColor = true;
            this._expertModeCheckBox.CheckedChanged += new EventHandler(this._expertModeCheckBox_CheckedChanged);
            // 
            // LibraryBrowserControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._expertModeCheckBox);
            this.Controls.Add(this._groupByCategoryCheckBox);
            this.Controls.Add(this._libraryView);
            this.Controls.Add(label1);
            this.Controls.Add(this._companyComboBox);
            resources.ApplyResources(this, "$this");
            this.Name = "LibraryBrowserControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    #endregion
}
