#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// This class implements a new library manager dialog, providing a simple
    /// interface for selecting and adding libraries.
    /// </summary>
    public class AddManagedLibraryDialog2 : Form
    {
        #region Private Members


        /// <summary>
        /// Context captured by Initialize. The placeholder lookup and each filter provider receive
        /// these same project and object values.
        /// </summary>
        private int _projectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// True whenever Initialize finds a device identification above the object, even if that
        /// device's target settings define no filter.
        /// </summary>
        private bool _belowDevice;
        private bool _primaryProjectIsLibrary;
        /// <summary>
        /// Filled only when the device's target settings have a "library-management" section with
        /// subsections, and left unchanged otherwise.
        /// </summary>
        private IList<string> _blacklistedLibraries;
        private LibraryManagerFilter _filter;
        #endregion
        #region Components
        private IContainer components;
        private LibraryBrowserControl2 _browserControl;
        private Button _cancelButton;
        private Button _okButton;
        private Button _advancedButton;
        #endregion
        #region Construction / Destruction
        /// <summary>
        /// Creates a new dialog instance.
        /// </summary>
        public AddManagedLibraryDialog2()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Must run before the dialog is shown. The filter callbacks read the fields set here, and
        /// the OK handler uses the project handle and object guid.
        /// </summary>
        public void Initialize(int projectHandle, Guid objectGuid)
        {
            // Remember dialog context
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;

            // Initialize library browser, with callbacks for library filtering 
            _browserControl.Initialize(LibraryBrowserFilterCallback, LibraryBrowserBlacklistCallback);

            // Get device identification
            IDeviceIdentification devIdent = Common.GetDeviceIdentification(Common.GetParentDeviceObject(projectHandle, objectGuid));
            // Reset so that calling Initialize again for an object without a device does not keep
            // the previous device's filter.
            _filter = null;
            _belowDevice = false;

            if (devIdent != null)
            {
                _belowDevice = true;

                // Load filter from target settings
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);                
                // Each level is checked for null because any device may omit the
                // library-management section or its filter subsection. Without a filter,
                // DeviceSpecificFilter uses its fallback rules.
                if (ts != null && ts.Sections != null && ts.Sections["library-management"] != null && ts.Sections["library-management"].SubSections != null)
                {
                    if (ts.Sections["library-management"].SubSections["library-manager-filter"] != null)
                    {
                        ITargetSection ts_filter = ts.Sections["library-management"].SubSections["library-manager-filter"];
                        _filter = new LibraryManagerFilter(ts_filter);
                    }

                    // Get blacklisted libraries from device description
                    _blacklistedLibraries = Common.GetBlacklistedLibrariesFromDeviceDescr(ts);
                }
            }

            // Check whether primary project is a library
            _primaryProjectIsLibrary = APEnvironment.Engine.Projects.PrimaryProject != null &&
               string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Signals whether the legacy dialog should be displayed.
        /// </summary>
        public bool DisplayLegacyDialog
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the result of the dialog if no legacy dialog was displayed.
        /// </summary>
        public AbstractAddInfo AddResult
        {
            get;
            private set;
        }
        #endregion
        #region Event Handler Methods
        private void OnBrowserControlSelectionChanged(object sender, EventArgs e)
        {
            // Enable ok button if a library is selected
            string stLibraryInstanceName;
            Guid instanceId;
            // Enabled state follows the browser's selection. OnOkButtonClick still checks the
            // selection again.
            _okButton.Enabled = (_browserControl.GetSelection(out stLibraryInstanceName, out instanceId)) ? true : false;
        }

        /// <summary>
        /// OK button call back implementation.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Reset result
            AddResult = null;
            DisplayLegacyDialog = false;

            // Find selected library
            string stLibraryInstanceName;
            Guid instanceId;
            if (!_browserControl.GetSelection(out stLibraryInstanceName, out instanceId))
            {
                // DialogResult.None cancels the OK result the button assigns, so the dialog stays
                // open with no result.
                DialogResult = DialogResult.None;
                return;
            }

            IManagedLibraryRepository repository;
            IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(stLibraryInstanceName, out repository);
            if (library == null)
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Parse selected library's display name
            string stTitle;
            AbstractVersion version;
            string stCompany;
            Common.ParseDisplayName(stLibraryInstanceName, out stTitle, out version, out stCompany);
            // Version-independent reference built from the parsed display name. For example, title
            // "MyLib" and company "MyCompany" give "MyLib, * (MyCompany)".
            string stCompilerVersion = string.Format("{0}, * ({1})", stTitle, stCompany);

            // Look for special placeholder libraries
            IProjectInfoObject projectInfo = library.ProjectInfo;
            // Checks run in this order: placeholder property, container flag, interface flag, then
            // a placeholder from the device's target settings. The first match decides the result.
            object placeholder = (projectInfo != null) ? projectInfo.GetValue("Placeholder") : null;
            if (placeholder != null && placeholder is string)
            {
                string placeholderName = (string)placeholder;
                string stDefaultResolution = stCompilerVersion;
                // Redirection is null when the placeholder already resolves within this project,
                // so only an unresolved placeholder gets pointed at the selected library.
                string stRedirectedTarget = !IsPlaceholderDefined(placeholderName) ? stLibraryInstanceName : null; // only write redirect, if not already defined by another project
                AddResult = new AddPlaceholderInfo(placeholderName, stDefaultResolution, stRedirectedTarget, null);
                return;
            }

            // Look for library container
            object isLibraryContainer = (projectInfo != null) ? projectInfo.GetValue("IsContainerLibrary") : null;
            if (isLibraryContainer != null && isLibraryContainer is bool && (bool)isLibraryContainer == true)
            {
                // Container libraries are added by their exact instance name, with no namespace.
                AddResult = new AddLibraryInfo(stLibraryInstanceName, null);
                return;
            }

            // Look for interface library. If present, add it as placeholder so it can be replaced later
            object isInterfaceLibrary = (projectInfo != null) ? projectInfo.GetValue("IsInterfaceLibrary") : null;
            if (isInterfaceLibrary != null && isInterfaceLibrary is bool && (bool)isInterfaceLibrary == true)
            {
                // Interface libraries are added by the version-independent reference instead of
                // the exact instance name.
                AddResult = new AddLibraryInfo(stCompilerVersion, null);
                return;
            }

            // Find placeholder for library (including library namespace)
            IMetaObjectStub parentDevice = Common.GetParentDeviceObject(_projectHandle, _objectGuid);
            IDeviceIdentification deviceIndentification = (parentDevice != null) ? Common.GetDeviceIdentification(parentDevice) : null;
            string stPlaceholder, stDefaultResolution2, stLibNamespace;
            // Without a parent device no target settings are passed. The placeholder and namespace
            // from the device's settings are then used with the version-independent reference.
            if (Common.FindPlaceholderForLibrary(deviceIndentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIndentification) : null, stLibraryInstanceName, out stPlaceholder, out stDefaultResolution2, out stLibNamespace))
            {
                AddResult = new AddPlaceholderInfo(stPlaceholder, stCompilerVersion, null, stLibNamespace);
                return;
            }

            // Just add the library as it is
            AddResult = new AddLibraryInfo(stLibraryInstanceName, null);
        }

        /// <summary>
        /// True when the default placeholder resolver finds a library for the name. Guid.Empty is
        /// passed when no application object is above the dialog's object.
        /// </summary>
        private bool IsPlaceholderDefined(string placeholder)
        {
            IMetaObjectStub applicationObject = GetParentApplicationObject();
            string redirection;
            bool error;
            var resolvedLibraryManger = APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(_projectHandle, applicationObject != null ? applicationObject.ObjectGuid : Guid.Empty, placeholder, null, false, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out redirection, out error);
            return resolvedLibraryManger != null;
        }

        private IMetaObjectStub GetParentApplicationObject()
        {
            int handle = _projectHandle;
            Guid objGuid = _objectGuid;

            // Walks from the dialog's object upward, the object itself included, until a parent
            // guid of Guid.Empty ends the chain. Returns the first stub whose type implements
            // IApplicationObject.
            while (objGuid != Guid.Empty)
            {
                IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objGuid);
                Debug.Assert(parent != null);
                if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
                {
                    return parent;
                }
                objGuid = parent.ParentObjectGuid;
            }

            return null;
        }


        private void OnBrowserControlItemDoubleClick(object sender, EventArgs e)
        {
            // A double-click has no button to supply the OK result, so it is set here first.
            // OnOkButtonClick may then change it to None and keep the dialog open.
            DialogResult = DialogResult.OK;
            OnOkButtonClick(this, EventArgs.Empty);
        }


        /// <summary>
        /// Callback implementation for the library browser control. This callback
        /// will be called by the library browser for each library to decide
        /// whether it is displayed.
        /// </summary>
        /// <param name="library">Library to be matched.</param>
        /// <returns>Returns <c>true</c> if library should be displayed or <c>false</c> otherwise.</returns>
        private bool LibraryBrowserFilterCallback(IManagedLibrary library, bool advanced)
        {
            // Non-IManagedLibrary2 libraries skip every filter and are always shown. For the rest,
            // all three filters must agree, and evaluation stops at the first one that hides.
            if (library == null)
                return false;

            // We're able to display interface only managed libraries
            IManagedLibrary2 library2 = library as IManagedLibrary2;
            if (library2 == null)
                return true;

            return DeviceSpecificFilter(library2) && ApplicationAndUseCaseFilter(library2, advanced) && FilterProviderFilter(library2, advanced);
        }

        /// <summary>
        /// Callback implementation for the library browser to determine, whether a library must not
        /// be available in the header because it is blacklisted in the device description file.
        /// </summary>
        /// <param name="stDisplayName">Library display name</param>
        private bool LibraryBrowserBlacklistCallback(string stDisplayName)
        {
            //Prüfung, ob Bibliothek auf der schwarzen Liste steht
            if (Common.IsLibraryBlacklistedInDeviceDescr(stDisplayName, _blacklistedLibraries))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Per-category result shared by all dialog instances for the life of the process. A
        /// category is looked up and walked only on its first use.
        /// </summary>
        private static LDictionary<Guid, bool> s_categoryIsTarget = new LDictionary<Guid, bool>();
        
        /// <summary>
        /// Order matters: the blacklist applies first, and a device filter, when present, decides
        /// alone. The later rules apply only without one.
        /// </summary>
        private bool DeviceSpecificFilter(IManagedLibrary2 library)
        {
            // Hide blacklisted libraries
            if (library != null && Common.IsLibraryBlacklistedInDeviceDescr(library.DisplayName, _blacklistedLibraries))
                return false;

            // Use filter if set
            if (_filter != null)
                return _filter.Match(library, APEnvironment.ManagedLibraryMgr);

            // If library manager is positioned below a device, display all libraries
            if (_belowDevice)
                return true;

            // Always display target libraries if it has been opened to edit a library
            if (_primaryProjectIsLibrary)
                return true;

            // Categories are optional, which default to display in general
            Guid[] categories = library.CategoryIds;
            // Null and empty category arrays both end up shown, an empty one because the loop
            // never runs.
            if (categories == null)
                return true;

            // Display all libraries that aren't in the target category
            //
            // Since the category tree can be modified by the device descriptions, we must map the category ids to the category names.
            foreach (Guid categoryId in categories)
            {
                bool bIsTenant;
                if (!s_categoryIsTarget.TryGetValue(categoryId, out bIsTenant))
                {
                    ILibraryCategory test = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(categoryId);
                    // False is stored before the walk, so a category with no "Target" ancestor is
                    // also cached and not walked again.
                    s_categoryIsTarget[categoryId] = false;
                    bIsTenant = false;
                    while (test != null)
                    {
                        // Matches by DefaultName rather than id because device descriptions can
                        // change the category tree.
                        if (test.DefaultName == "Target")
                        {
                            s_categoryIsTarget[categoryId] = true;
                            bIsTenant = true;
                            break;
                        }
                        test = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(test.ParentCategoryId);
                    }
                }
                if (bIsTenant)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Separate static cache for the Application and Use Cases check, shared like
        /// s_categoryIsTarget.
        /// </summary>
        private static LDictionary<Guid, bool> s_categoryIsApplicationOrUseCase = new LDictionary<Guid, bool>();

        /// <summary>
        /// Outside advanced mode, a library with categories is shown only if at least one of them
        /// lies below "Application" or "Use Cases".
        /// </summary>
        private bool ApplicationAndUseCaseFilter(IManagedLibrary2 library, bool advanced)
        {
            // no filtering in advanced mode
            if (advanced)
                return true;

            // all libraries with no categories associated shall be displayed - do not filter them
            Guid[] categories = library.CategoryIds;
            if (categories == null || categories.Length == 0)
                return true;

            // display the library, if it is in the application or use cases category - these are tenants for all libraries
            foreach (Guid categoryId in categories)
            {
                bool bIsApplication;
                if (!s_categoryIsApplicationOrUseCase.TryGetValue(categoryId, out bIsApplication))
                {
                    ILibraryCategory test = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(categoryId);
                    s_categoryIsApplicationOrUseCase[categoryId] = false;
                    bIsApplication = false;
                    while (test != null)
                    {
                        if (test.DefaultName == "Application" || test.DefaultName == "Use Cases")
                        {
                            s_categoryIsApplicationOrUseCase[categoryId] = true;
                            bIsApplication = true;
                            break;
                        }
                        test = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(test.ParentCategoryId);
                    }
                }
                if (bIsApplication)
                    return true;
            }
            return false;
        }

        private bool FilterProviderFilter(IManagedLibrary2 library, bool advanced)
        {
            // Every registered provider must accept the library. With no providers, every library
            // passes.
            foreach (var filterProvider in APEnvironment.LibraryFilterProviders)
            {
                if (!filterProvider.DisplayLibrary(_projectHandle, _objectGuid, library.DisplayName, advanced))
                    return false;
            }

            return true;
        }

        private void OnAdvancedButtonClick(object sender, EventArgs e)
        {
            // Signal to display the legacy dialog
            AddResult = null;
            // The advanced button also closes the dialog with OK. Callers must read
            // DisplayLegacyDialog to tell it apart from a real selection.
            DisplayLegacyDialog = true;
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // The dialog closes through the cancel button's own DialogResult. This call only
            // notifies the browser control.
            _browserControl.Cancel();
        }
        #endregion
        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddManagedLibraryDialog2));
            this._browserControl = new PELTELOR.ElreVia.LibManEditor.LibraryBrowserControl2();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._advancedButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _browserControl
            // 
            resources.ApplyResources(this._browserControl, "_browserControl");
            this._browserControl.Cursor = System.Windows.Forms.Cursors.Default;
            this._browserControl.Name = "_browserControl";
            this._browserControl.SelectionChanged += new System.EventHandler(this.OnBrowserControlSelectionChanged);
            this._browserControl.ItemDoubleClick += new System.EventHandler(this.OnBrowserControlItemDoubleClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _advancedButton
            // 
            resources.ApplyResources(this._advancedButton, "_advancedButton");
            this._advancedButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._advancedButton.Name = "_advancedButton";
            this._advancedButton.UseVisualStyleBackColor = true;
            this._advancedButton.Click += new System.EventHandler(this.OnAdvancedButtonClick);
            // 
            // AddManagedLibraryDialog2
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._advancedButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._browserControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddManagedLibraryDialog2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
    }
}
