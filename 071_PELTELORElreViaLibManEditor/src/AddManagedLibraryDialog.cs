/*
 * Shows a modal dialog where the user picks managed libraries, or a placeholder name paired with a
 * default library, and exposes the choice as display-name strings through SelectedLibraries. After
 * construction the caller must call Initialize. It climbs from the given object to the nearest
 * device ancestor, reads that device's library filter and blacklist, and hands both library
 * browser controls the same filter callbacks. LibraryBrowserFilterCallback chains the
 * device-specific, application/use-case and filter-provider checks, and two static category caches
 * speed these checks up across all dialog instances. A search box narrows whichever browser is
 * active, and the OK path builds the result from the active tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Dialog for adding a managed library
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_add_library.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Add_Library.htm")]
    public class AddManagedLibraryDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Written only by OnOkButtonClick, so it stays null when the dialog is cancelled or closed
        /// any other way.
        /// </summary>
        private string[] _selectedLibraries;
        /// <summary>
        /// Built in Initialize from the device's "library-manager-filter" subsection. When it is
        /// non-null, its answer replaces the Target-category logic in DeviceSpecificFilter.
        /// </summary>
        private LibraryManagerFilter _filter;
        /// <summary>
        /// Set to true when Initialize finds a device ancestor, which turns off the Target-category
        /// check in DeviceSpecificFilter.
        /// </summary>
        private bool _bBelowDevice;
        /// <summary>
        /// Makes the placeholder combo box fill only once, on its first drop-down. It is set even
        /// when filling threw.
        /// </summary>
        private bool _bPlaceholdersCollected;

        /// <summary>
        /// Passed unchanged to every ILibraryFilterProvider in FilterProviderFilter.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Holds what remains after Initialize's parent walk: the device's GUID when one was found,
        /// Guid.Empty when the walk reached the root, or the caller's value when the project handle
        /// was negative.
        /// </summary>
        private Guid _objectGuid;

        /// <summary>
        /// Each of the two browser controls gets its own key in every Initialize call, both here
        /// and after the repository dialog.
        /// </summary>
        private static readonly Guid GUID_PERSISTENCYKEY = new Guid("{D29042DC-59ED-4894-9AE6-4AEEA9A11397}");
        private static readonly Guid GUID_PERSISTENCYKEY2 = new Guid("{B03F0533-0867-4b3c-BAB1-49EE7BEE05BC}");

        // Dictionary caching categories already checked
        // avoid many severices calls and multiple objects of category
        private static LDictionary<Guid, bool> s_categoryIsTarget = new LDictionary<Guid, bool>();
        /// <summary>
        /// Static, so it is shared by every dialog instance for the life of the process. It maps a
        /// category GUID to whether that category lies under "Application" or "Use Cases".
        /// </summary>
        private static LDictionary<Guid, bool> s_categoryIsApplicationOrUseCase = new LDictionary<Guid, bool>();
        
        /// <summary>
        /// Created in code rather than by the designer; every text change re-filters the active
        /// browser through OnSearchTextBoxTextChanged.
        /// </summary>
        private TextBox _searchTextBox;
        /// <summary>
        /// Assigned only when the device settings contain a library-management section with
        /// subsections; otherwise it keeps its previous value, null on a fresh dialog.
        /// </summary>
        private IList<string> _blacklistedLibraries; // libraries that can be excluded via device description ".specificLibraryId" elements
        private const uint ECM_FIRST = 0x1500; // Edit control messages.
        /// <summary>
        /// Works out to 0x1501, the Win32 edit-control message that sets the grey hint text shown
        /// while the box is empty.
        /// </summary>
        private const uint EM_SETCUEBANNER = (ECM_FIRST + 1);
        /// <summary>
        /// Overload whose lParam is marshalled as a wide string, as EM_SETCUEBANNER expects.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Creates the dialog and adds the search box above the tab control
        /// </summary>
        public AddManagedLibraryDialog()
        {
            // Must run first, because the search box takes its bounds from _tabControl.
            InitializeComponent();

            _searchTextBox = new TextBox();
            _searchTextBox.AcceptsReturn = false;
            _searchTextBox.AcceptsTab = false;
            _searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // A single-line TextBox sizes its own height from its font, so the code below reads
            // Height back instead of assuming 50.
            _searchTextBox.Bounds = new Rectangle(_tabControl.Left, _tabControl.Top, _tabControl.Width, 50);
            _searchTextBox.Enabled = true;
            _searchTextBox.HideSelection = true;
            _searchTextBox.Multiline = false;
            _searchTextBox.TabIndex = 0;
            _searchTextBox.TabStop = true;
            _searchTextBox.TextAlign = HorizontalAlignment.Left;
            _searchTextBox.Visible = true;
            _searchTextBox.TextChanged += new EventHandler(OnSearchTextBoxTextChanged);
            Controls.Add(_searchTextBox);

            // The tab control's original top margin is reused as the gap below the box. Example:
            // Top 8 and box height 20 move the tabs to 36 and shrink them by 28, so the bottom
            // edge stays where it was.
            int nGap = _tabControl.Top;
            _tabControl.Top += _searchTextBox.Height + nGap;
            _tabControl.Height -= _searchTextBox.Height + nGap;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sent from OnLoad, once the edit control's window exists to receive the message.
            SendMessage(_searchTextBox.Handle, EM_SETCUEBANNER, 0, Strings.SearchCue);
        }
        /// <summary>
        /// Returns false to hide a library. The blacklist is checked first; then a device filter,
        /// if present, decides alone; then everything below a device is shown. Otherwise libraries
        /// are shown when no primary project exists or it is a .library file, and hidden when any
        /// category or category ancestor is named "Target".
        /// </summary>
        private bool DeviceSpecificFilter(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            if (library != null)
            {
                if (Common.IsLibraryBlacklistedInDeviceDescr(library.DisplayName, _blacklistedLibraries))
                    return false;
            }

            // apply custom library manager filters from the device description
            if (_filter != null)
                return _filter.Match(library, libraryManager);

            // don't filter for libraries below a device, because the device might not provide an ID and we can't get the target category type
            if (_bBelowDevice)
                return true;

            // don't Target libraries in application projects
            if (APEnvironment.Engine.Projects.PrimaryProject == null ||
                Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) == ".library")
                return true;

            // A library with no category array cannot be in a Target category, so it is shown.
            Guid[] guids = library.CategoryIds;
            if (guids == null)
                return true;

            foreach (Guid guid in guids)
            {
                bool isTarget;
                // A cached true hides the library at once; a cached false moves on to the next
                // category GUID.
                if (s_categoryIsTarget.TryGetValue(guid, out isTarget))
                {
                    if (isTarget)
                    {
                        return false;
                    }
                }
                else
                {
                    // Walks up ParentCategoryId until GetLibraryCategory returns null. Example:
                    // category X whose parent is "Target" hides the library and caches X as true.
                    // Only the starting GUID is cached, not its ancestors.
                    for (ILibraryCategory category = libraryManager.GetLibraryCategory(guid); category != null; category = libraryManager.GetLibraryCategory(category.ParentCategoryId))
                    {
                        if (category.DefaultName == "Target")
                        {
                            s_categoryIsTarget[guid] = true;
                            return false;
                        }
                    }
                    // Reached only after the whole ancestor chain was checked without meeting
                    // "Target".
                    s_categoryIsTarget[guid] = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies only under simplified library handling. A library is shown when it has no
        /// categories, or when any category or its ancestors is named "Application" or "Use Cases";
        /// otherwise it is hidden.
        /// </summary>
        private bool ApplicationAndUseCaseFilter(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            if (!Common.EnableSimplifiedLibraryHandling)
                return true;

            Guid[] guids = library.CategoryIds;
            if (guids == null || guids.Length == 0)
                return true;

            foreach (var guid in guids)
            {
                bool isApplicationOrUseCase;
                // cached?
                if (s_categoryIsApplicationOrUseCase.TryGetValue(guid, out isApplicationOrUseCase))
                {
                    // A cached true answer shows the library without walking the category chain.
                    if (isApplicationOrUseCase)
                        return true;
                }

                for (ILibraryCategory category = libraryManager.GetLibraryCategory(guid); category != null; category = libraryManager.GetLibraryCategory(category.ParentCategoryId))
                {
                    if (category.DefaultName == "Application" || category.DefaultName == "Use Cases")
                    {
                        s_categoryIsApplicationOrUseCase[category.Id] = true;
                        return true;
                    }
                }
                s_categoryIsApplicationOrUseCase[guid] = false;
            }
            // No category led to Application or Use Cases, so the library is hidden.
            return false;
        }

        /// <summary>
        /// Every registered provider must accept the library; the first refusal hides it, and with
        /// no providers everything passes.
        /// </summary>
        private bool FilterProviderFilter(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager, bool bExpertMode)
        {
            foreach (ILibraryFilterProvider filterProvider in APEnvironment.LibraryFilterProviders)
            {
                if (!filterProvider.DisplayLibrary(_nProjectHandle, _objectGuid, library.DisplayName, bExpertMode))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Shared by both browsers. A null library is hidden, while a null manager or objects
        /// lacking the version-2 interfaces pass unfiltered. The &amp;&amp; chain stops at the
        /// first filter that hides, so later filters and their provider calls are skipped.
        /// </summary>
        private bool LibraryBrowserFilterCallback(IManagedLibrary library, IManagedLibraryManager libraryManager, bool bExpertMode)
        {
            if (library == null)
                return false;

            if (libraryManager == null)
                return true;

            IManagedLibrary2 library2 = library as IManagedLibrary2;
            if (library2 == null)
                return true;

            IManagedLibraryManager2 libraryManager2 = libraryManager as IManagedLibraryManager2;
            if (libraryManager2 == null)
                return true;

            return
                DeviceSpecificFilter(library2, libraryManager2) &&
                ApplicationAndUseCaseFilter(library2, libraryManager2) &&
                FilterProviderFilter(library2, libraryManager2, bExpertMode);
        }

        /// <summary>
        /// Returns false for display names that the device description blacklists, hiding them in
        /// the browsers.
        /// </summary>
        private bool LibraryBrowserBlacklistCallback(string stDisplayName)
        {
            if (Common.IsLibraryBlacklistedInDeviceDescr(stDisplayName, _blacklistedLibraries))
                return false;
            return true;
        }

        /// <summary>
        /// Initializes the dialog
        /// </summary>
        /// <param name="stCaption">Dialog caption (null to leave as-is)</param>
        /// <param name="stDescription">Description to be shown (null to leave as-is)</param>
        /// <param name="bShowPlaceholderTab">A value indicating whether to show the placeholder tab</param>
        /// <param name="nProjectHandle">A handle to the project, or -1 to ignore</param>
        /// <param name="objectGuid">A GUID of the object in the project, or <see cref="Guid.Empty"/> to ignore</param>
        internal void Initialize(string stCaption, string stDescription, bool bShowPlaceholderTab, int nProjectHandle, Guid objectGuid)
        {
            // Must be called before the dialog is shown, because the browsers get their callbacks
            // only here.
            IDeviceObject deviceObject = null;

            if (nProjectHandle >= 0)
            {
                // Climbs parent GUIDs until it reaches a device object or Guid.Empty. The code
                // assumes every GUID on the way resolves to a stub.
                while (objectGuid != Guid.Empty)
                {
                    IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    Debug.Assert(objectStub != null);
                    if (typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
                    {
                        deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                        // now will we get our filter
                        break;
                    }
                    else
                    {
                        objectGuid = objectStub.ParentObjectGuid;
                    }
                }
            }


            // Reset on every call so that a filter from an earlier call cannot persist when no
            // device is found.
            _filter = null;
            if (deviceObject != null)
            {
                _bBelowDevice = true;
                ITargetSettings deviceSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                if (deviceSettings != null)
                {
                    // Each level is null-checked before indexing into the next. The blacklist is
                    // read whenever SubSections exists, even when no filter subsection is present.
                    if (deviceSettings.Sections != null && deviceSettings.Sections["library-management"] != null && deviceSettings.Sections["library-management"].SubSections != null)
                    {
                        if (deviceSettings.Sections["library-management"].SubSections["library-manager-filter"] != null)
                        {
                            ITargetSection section = deviceSettings.Sections["library-management"].SubSections["library-manager-filter"];
                            _filter = new LibraryManagerFilter(section);
                        }
                        _blacklistedLibraries = Common.GetBlacklistedLibrariesFromDeviceDescr(deviceSettings);
                    }
                }
            }


            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            // Both browsers share the same callbacks, so the same filtering applies on both tabs.
            _libraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY, new LibraryBrowserFilterCallback(LibraryBrowserFilterCallback), LibraryBrowserBlacklistCallback);
            _defaultLibraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY2, new LibraryBrowserFilterCallback(LibraryBrowserFilterCallback), LibraryBrowserBlacklistCallback);

            if (stCaption != null)
                this.Text = stCaption;

            // Simplified handling always hides the placeholder tab, whatever the caller asked for.
            if (Common.EnableSimplifiedLibraryHandling)
                bShowPlaceholderTab = false;

            _libraryRepositoryButton.Visible = Common.EnableRepositoryDialog;

            // remove the tab control, if no tabs are used
            if (!bShowPlaceholderTab)
            {
                _libraryBrowser.Parent.Controls.Remove(_libraryBrowser); // fix that selected tree items don't receive the focus highlight
                // The tab control's bounds already include the shift made for the search box in
                // the constructor, so the browser takes over exactly that area.
                Rectangle bounds = _tabControl.Bounds;

                Controls.Remove(_tabControl);
                Controls.Add(_libraryBrowser);
                _libraryBrowser.Bounds = bounds;
            }

        }

        /// <summary>
        /// Gets the selected library
        /// </summary>
        public string[] SelectedLibraries
        {
            get
            {
                // Null until OK is pressed. For a placeholder choice it holds one "#name#library"
                // entry.
                return _selectedLibraries;
            }
            
        }

        /// <summary>
        /// Default dispose implementation
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the control states
        /// </summary>
        private void UpdateControlStates()
        {
            // On the library tab, OK needs at least one selection and Details needs exactly one.
            if (_tabControl.SelectedTab == _libraryTabPage)
            {
                _okButton.Enabled = _libraryBrowser.SelectedDisplayNames.Length > 0;
                _detailsButton.Enabled = _libraryBrowser.SelectedDisplayNames.Length == 1;
            }
            else
            {
                // The placeholder tab also needs a valid name in the combo box text before OK is
                // allowed.
                _okButton.Enabled = _defaultLibraryBrowser.SelectedDisplayNames.Length > 0 && IsValidPlaceholderName(_placeholderNameComboBox.Text);
                _detailsButton.Enabled = _defaultLibraryBrowser.SelectedDisplayNames.Length == 1;
            }
        }

        private static bool IsValidPlaceholderName(string name)
        {
            // The name must contain a non-whitespace character and no '#', since '#' separates the
            // fields of the string built in OnOkButtonClick. Examples: "  " gives false, "A#B"
            // gives false, "Foo" gives true.
            return name.Trim().Length > 0 && name.IndexOf('#') < 0;
        }

        #region Vom Designer generiert
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private LibraryBrowserControl _libraryBrowser;
        private LibraryBrowserControl _defaultLibraryBrowser;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _libraryRepositoryButton;
        /// <summary>
        /// Tab index 0 is the library page and 1 is the placeholder page; ActiveLibraryBrowser
        /// relies on this order.
        /// </summary>
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _libraryTabPage;
        private System.Windows.Forms.TabPage _placeholderTabPage;
        private System.Windows.Forms.ComboBox _placeholderNameComboBox;
        private System.Windows.Forms.Button _detailsButton;

        /// <summary>
        /// Initializes all GUI controls
        /// </summary>
        /// <remarks>
        /// Do not change this method's contents by hand!
        /// Always use the Windows Form Editor In Visual Studio (>= 2003)! 
        /// </remarks>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddManagedLibraryDialog));
            System.Windows.Forms.Label label2;
            System.Windows.Forms.GroupBox groupBox1;
            this._defaultLibraryBrowser = new PELTELOR.ElreVia.LibManEditor.LibraryBrowserControl();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._libraryRepositoryButton = new System.Windows.Forms.Button();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._libraryTabPage = new System.Windows.Forms.TabPage();
            this._libraryBrowser = new PELTELOR.ElreVia.LibManEditor.LibraryBrowserControl();
            this._placeholderTabPage = new System.Windows.Forms.TabPage();
            this._placeholderNameComboBox = new System.Windows.Forms.ComboBox();
            this._detailsButton = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._libraryTabPage.SuspendLayout();
            this._placeholderTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._defaultLibraryBrowser);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _defaultLibraryBrowser
            // 
            resources.ApplyResources(this._defaultLibraryBrowser, "_defaultLibraryBrowser");
            this._defaultLibraryBrowser.Name = "_defaultLibraryBrowser";
            this._defaultLibraryBrowser.SelectionChanged += new System.EventHandler(this._defaultLibraryBrowser_SelectionChanged);
            this._defaultLibraryBrowser.ListDoubleClick += new System.EventHandler(this._defaultLibraryBrowser_ListDoubleClick);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _libraryRepositoryButton
            // 
            resources.ApplyResources(this._libraryRepositoryButton, "_libraryRepositoryButton");
            this._libraryRepositoryButton.Name = "_libraryRepositoryButton";
            this._libraryRepositoryButton.Click += new System.EventHandler(this.OnLibraryRepositoryButtonClick);
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._libraryTabPage);
            this._tabControl.Controls.Add(this._placeholderTabPage);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _libraryTabPage
            // 
            this._libraryTabPage.Controls.Add(this._libraryBrowser);
            resources.ApplyResources(this._libraryTabPage, "_libraryTabPage");
            this._libraryTabPage.Name = "_libraryTabPage";
            this._libraryTabPage.UseVisualStyleBackColor = true;
            // 
            // _libraryBrowser
            // 
            resources.ApplyResources(this._libraryBrowser, "_libraryBrowser");
            this._libraryBrowser.Name = "_libraryBrowser";
            this._libraryBrowser.SelectionChanged += new System.EventHandler(this._libraryBrowser_SelectionChanged);
            this._libraryBrowser.ListDoubleClick += new System.EventHandler(this._libraryBrowser_ListDoubleClick);
            // 
            // _placeholderTabPage
            // 
            this._placeholderTabPage.Controls.Add(this._placeholderNameComboBox);
            this._placeholderTabPage.Controls.Add(groupBox1);
            this._placeholderTabPage.Controls.Add(label2);
            resources.ApplyResources(this._placeholderTabPage, "_placeholderTabPage");
            this._placeholderTabPage.Name = "_placeholderTabPage";
            this._placeholderTabPage.UseVisualStyleBackColor = true;
            // 
            // _placeholderNameComboBox
            // 
            resources.ApplyResources(this._placeholderNameComboBox, "_placeholderNameComboBox");
            this._placeholderNameComboBox.FormattingEnabled = true;
            this._placeholderNameComboBox.Name = "_placeholderNameComboBox";
            this._placeholderNameComboBox.Sorted = true;
            this._placeholderNameComboBox.DropDown += new System.EventHandler(this._placeholderNameComboBox_DropDown);
            this._placeholderNameComboBox.TextChanged += new System.EventHandler(this._placeholderNameComboBox_TextChanged);
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.UseVisualStyleBackColor = true;
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // AddManagedLibraryDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._libraryRepositoryButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddManagedLibraryDialog";
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._libraryTabPage.ResumeLayout(false);
            this._placeholderTabPage.ResumeLayout(false);
            this._placeholderTabPage.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// A method that is called when the Ok button is clicked
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // The button's DialogResult closes the dialog after this handler, so the result must
            // be stored here.
            if (_tabControl.SelectedTab == _libraryTabPage)
            {
                _selectedLibraries = _libraryBrowser.SelectedDisplayNames;
            }
            else
            {
                // Placeholder "Foo" with selected library "Lib" gives "#Foo#Lib". Element [0]
                // exists because OK is enabled only with a selection.
                _selectedLibraries = new string[] {
                            string.Format("#{0}#{1}", _placeholderNameComboBox.Text, _defaultLibraryBrowser.SelectedDisplayNames[0])
                };
            }
        }

        /// <summary>
        /// A method that is called when the Library repository button is clicked
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnLibraryRepositoryButtonClick(object sender, EventArgs e)
        {
            // Both browsers are then re-initialized with the same keys and callbacks, so the
            // repository dialog's changes appear in their lists.
            LibraryRepositoryDialog dlg = new LibraryRepositoryDialog();
            dlg.ShowDialog(APEnvironment.FrameForm);

            _libraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY, new LibraryBrowserFilterCallback(LibraryBrowserFilterCallback), LibraryBrowserBlacklistCallback);
            _defaultLibraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY2, new LibraryBrowserFilterCallback(LibraryBrowserFilterCallback), LibraryBrowserBlacklistCallback);
        }

        /// <summary>
        /// Method that is called when the selection is changed
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _libraryBrowser_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Method that is called when an item is double clicked
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _libraryBrowser_ListDoubleClick(object sender, EventArgs e)
        {
            // Recomputes the button states first and accepts only when OK would be enabled.
            // OnOkButtonClick is called directly because setting DialogResult and closing does not
            // raise the button's Click.
            UpdateControlStates();
            if (_okButton.Enabled)
            {
                OnOkButtonClick(sender, e);
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Method that is called when the placeholder name is changed
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _placeholderNameComboBox_TextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Method that is called when an item is double clicked
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _defaultLibraryBrowser_ListDoubleClick(object sender, EventArgs e)
        {
            // Same accept path as the library browser's double-click, applied to the placeholder
            // tab.
            UpdateControlStates();
            if (_okButton.Enabled)
            {
                OnOkButtonClick(sender, e);
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Method that is called when the selection is changed
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _defaultLibraryBrowser_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Collects the placeholders and adds them to the combo box
        /// </summary>
        private void FillPlaceholderComboBox()
        {
            // Gathers placeholder names from device descriptions' "placeholder-libraries" sections
            // and from library profile entries. The combo box is sorted, so the order of
            // collection does not matter.
            IDeviceCatalogueFilter plcFilter = APEnvironment.TryCreatePLCFilter();
            LHashSet<string> placeholders = new LHashSet<string>();

            foreach (IDeviceDescription device in APEnvironment.DeviceRepository.GetAllDevices())
            {
                try
                {
                    // check if we accept this device
                    if (plcFilter != null)
                    {
                        // When a PLC filter exists it alone decides; otherwise a device must be
                        // top-level, visible in the catalogue and of identification type 4096.
                        if (!plcFilter.Match(device))
                            continue;
                    }
                    else
                    {
                        if (!device.AllowTopLevel)
                            continue;

                        if (device.HideInCatalogue)
                            continue;

                        if (device.DeviceIdentification.Type != 4096)
                            continue;
                    }

                    // no TS, no party
                    ITargetSettings deviceSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                    // Null-conditional steps skip devices that lack target settings or the needed
                    // sections, without throwing.
                    ITargetSection la = deviceSettings?.Sections != null ? deviceSettings.Sections["library-management"] : null;
                    ITargetSection placeholdersSection = la?.SubSections != null ? la.SubSections["placeholder-libraries"] : null;
                    if ((placeholdersSection != null && placeholdersSection.Settings != null))
                        // take all placeholders
                        foreach (ITargetSetting placeholder in placeholdersSection.Settings)
                        {
                            string name = placeholder.Name;
                            // Empty or null setting names are skipped.
                            if (!string.IsNullOrEmpty(name))
                                placeholders.Add(name);
                        }
                }
                catch { /* something bad happened while opening the device settings */ }
            }

            // load from profile library
            foreach (ILibraryProfileEntry profileEntry in Common.LibraryProfileMgr.GetEntries())
            {
                if (!string.IsNullOrEmpty(profileEntry.PlaceholderName))
                    placeholders.Add(profileEntry.PlaceholderName);
            }

            // add 'em to the ComboBox
            try
            {
                // BeginUpdate batches the redraw, and EndUpdate sits in finally so the control
                // redraws again even if adding fails.
                _placeholderNameComboBox.BeginUpdate();
                foreach (string placeholder in placeholders)
                    _placeholderNameComboBox.Items.Add(placeholder);
            }
            finally
            {
                _placeholderNameComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Method that is called when the placeholder combo box is opened
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _placeholderNameComboBox_DropDown(object sender, EventArgs e)
        {
            // Filling is delayed until the first drop-down because it scans every device.
            // Exceptions are swallowed and the flag is still set, so a failed fill is not retried.
            if (!_bPlaceholdersCollected)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    FillPlaceholderComboBox();
                }
                catch { }
                finally
                {
                    _bPlaceholdersCollected = true;
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Method that is called when the selected tab is changed
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // reset fulltextsearch
            _searchTextBox.Text = string.Empty;
            // Clearing the box may already raise OnSearchTextBoxTextChanged for the newly active
            // browser; both browsers are then reset explicitly so the previous tab's search is
            // cleared too.
            _libraryBrowser.SetFulltextSearchString(string.Empty, null);
            _defaultLibraryBrowser.SetFulltextSearchString(string.Empty, null);
            UpdateControlStates();
        }

        /// <summary>
        /// Method that is called when the details button is clicked
        /// </summary>
        /// <param name="sender"><see cref="object"/> that called this method</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnDetailsButtonClick(object sender, EventArgs e)
        {
            string[] strDisplayNames;
            // Uses the active tab's selection. The details dialog opens only for exactly one name
            // that FindLibrary resolves to both a library and a repository.
            if (_tabControl.SelectedTab == _libraryTabPage)
            {
                strDisplayNames = _libraryBrowser.SelectedDisplayNames;
            }
            else
            {
                strDisplayNames = _defaultLibraryBrowser.SelectedDisplayNames;
            }

            if (strDisplayNames != null && strDisplayNames.Length == 1)
            {
                IManagedLibraryRepository repository;
                IManagedLibrary library;
                library = APEnvironment.ManagedLibraryMgr.FindLibrary(strDisplayNames[0], out repository);
                if (library != null && repository != null)
                {
                    ManagedLibraryDetailsDialog dlg = new ManagedLibraryDetailsDialog();
                    dlg.Initialize(library, repository, Guid.Empty);
                    dlg.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Limits the find dialog to the names the library browser currently displays, then selects
        /// the chosen library in that browser.
        /// </summary>
        private void OnFindButtonClick(object sender, EventArgs e)
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            try
            {
                Cursor = Cursors.WaitCursor;
                _libraryBrowser.GetDisplayedLibraries(out libraries, out repositories);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            LHashSet<string> displayedLibraries = new LHashSet<string>();
            foreach (IManagedLibrary library in libraries)
                displayedLibraries.Add(library.DisplayName);

            FindLibraryDialog2 dlg = new FindLibraryDialog2();
            {
                string[] filter = new string[displayedLibraries.Count];
                displayedLibraries.CopyTo(filter);
                dlg.LibraryFilter = filter;
            }
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                string strDisplayName = dlg.SelectedLibrary;
                if (strDisplayName != null)
                {
                    IManagedLibraryRepository repository;
                    IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(strDisplayName, out repository);

                    if (library != null && repository != null)
                    {
                        _libraryBrowser.SetSelectedLibraries(new IManagedLibrary[] { library }, new IManagedLibraryRepository[] { repository }, true);
                    }
                }
            }
        }

        private LibraryBrowserControl ActiveLibraryBrowser
        {
            get
            {
                // Index 0 is the library tab; any other index means the placeholder tab's default
                // browser.
                if (_tabControl.SelectedIndex == 0)
                    return _libraryBrowser;
                else
                    return _defaultLibraryBrowser;
            }
        }

        /// <summary>
        /// Collects the display names the active browser currently shows and passes them along with
        /// the search text to narrow that browser.
        /// </summary>
        private void OnSearchTextBoxTextChanged(object sender, EventArgs e)
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            try
            {
                Cursor = Cursors.WaitCursor;
                ActiveLibraryBrowser.GetDisplayedLibraries(out libraries, out repositories);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            LHashSet<string> displayedLibraries = new LHashSet<string>();
            foreach (IManagedLibrary library in libraries)
                displayedLibraries.Add(library.DisplayName);

            string[] filter = new string[displayedLibraries.Count];
            displayedLibraries.CopyTo(filter);

            ActiveLibraryBrowser.SetFulltextSearchString(_searchTextBox.Text, filter);
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Only the active browser is told to cancel.
            ActiveLibraryBrowser.Cancel();
        }
    }
}
