/*
 * Edits one drive-customization object, chosen by project handle and object Guid, and exposes its
 * macros, soft parameters, enums, unit selectors, soft menus and diagram items to a WPF view
 * model. Reads use the read copy. Setting IsDirty from false to true fetches a modifiable copy
 * through GetDriveCustomization(true), which also rebuilds the soft menu manager and the diagram
 * links, so many edit methods set IsDirty before they change data. Most edits then mirror soft
 * parameters and enums into the device parameter set provider and resync the menu linked list.
 * SetObject must run before Reload or any member that reads MetaObject, and Dispose unhooks the
 * global handlers and commits a modifiable copy.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common;
using EvreZo.Common.ParameterTreeBrowser;
using EvreZo.Common.PouTreeBrowser;
using EvreZo.Common.SoftParameters;
using EvreZo.Common.Plugin.DriveCustomization.ChildWindows;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.Plugin.DriveCustomization.UserControls;
using EvreZo.Common.Plugin.DriveCustomization.ViewModels;
using Seldelio.Common.Properties;
using Seldelio.Common.Constants;
using Seldelio.Common.Localisation;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml.Serialization;
using Telerik.Windows.Diagrams.Core;
using System.Windows.Interop;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using PELTELOR.ElreVia.ApplicationObject;
using SoftParameter = EvreZo.Common.Plugin.DriveCustomization.Models.SoftParameter;
using IDiagramItem = EvreZo.Common.SoftParameters.IDiagramItem;
using static Seldelio.Common.Constants.SoftParameter;

namespace EvreZo.Common.Plugin.DriveCustomization
{
    // The part's namespace EvreZo.Common.Plugin.Resources would be found first here.
    using Resources = Seldelio.Common.Properties.Resources;

    /// <summary>
    /// Editor for one drive-customization object. Equals and GetHashCode use only the project
    /// handle and object Guid, so two instances opened on the same object compare equal.
    /// </summary>
    [TypeGuid("{C85D9585-EEAB-4A22-94B4-0598F4743CC8}")]
    public class DriveCustomizationEditor : IEditor, IEditorView, IPrintable, IDisposable, IDriveCustomizationEditor3, IHasOnlineMode
    {
        #region Events
        // Event notifiers
        public event EventHandler OnGetObjectToModify;
        /// <summary>
        /// Raised by Save after the object has been written back. It only fires when the meta
        /// object was modifiable at the start of Save.
        /// </summary>
        public event EventHandler OnEditorSave;
        /// <summary>
        /// Raised by ImportRepository only after the file was deserialized and applied without an
        /// exception.
        /// </summary>
        public event EventHandler OnImportRepository;
        #endregion

        #region Constants
        /// <summary>
        /// Identifier handed to the WPF wrapper that hosts the single editor page built in Reload.
        /// </summary>
        private const string SOFTPARAMPAGEIDENTIFIER = "Drive Customization Editor";
        #endregion
        #region Fields
        /// <summary>
        /// Created once in SetObject from the host device and null until then. Most soft parameter,
        /// enum and validity rule members check it for null or cast it to IManageSoftParameters.
        /// </summary>
        private IParameterSetProvider deviceParameterSetProvider;
        private IAC30Common13 common;
        /// <summary>
        /// Holds either the read copy or the modifiable copy. GetObjectToRead only fills it when it
        /// is null, so a modifiable copy stays in place until Save or Dispose clears it.
        /// </summary>
        private IMetaObject metaObject;
        private IApplicationObject5 applicationObject;
        private Guid objectGuid;
        private IObjectManager objectManager;
        private int nProjectHandle;
        private MainUC mainUC;
        private MainVM mainVM;
        private WpfUserControlWrapper mainWpfWrapper;
        private HostedWpfEditorPage mainWpfPage;
        /// <summary>
        /// Holds the one hosted page once Reload has run; Control and Panes return it.
        /// </summary>
        private Control[] pages;
        /// <summary>
        /// Set by the host. An empty OnlineApplication Guid is what marks the view model as
        /// offline.
        /// </summary>
        private OnlineState onlineState;
        /// <summary>
        /// Replaced on every modifiable load by GetDriveCustomization. It is only created when a
        /// device parameter set provider exists, so members that call it directly need SetObject to
        /// have found a host device.
        /// </summary>
        private SoftMenuManager softMenuManager;
        private IDiagramToolBoxManager diagramToolBoxManager;
        private SoftParameterEnumDutManager softParameterEnumDutManager;
        private LanguageModelProvider languageModelProvider;
        /// <summary>
        /// Refilled by GetFixedRuleNamesForOlderDevices on every FixedValidityRules read. It stays
        /// empty for devices at version 1.9 or later.
        /// </summary>
        private Dictionary<int, string> fixedRuleNamesForOlderDevices = new Dictionary<int, string>();
        private IDriveCustomization1 driveCustomization = null;
        /// <summary>
        /// One graph source per macro Id. DiagramGraphSource creates entries on demand, and
        /// ResequenceDiagrams rekeys them after a macro is deleted.
        /// </summary>
        private Dictionary<ushort, IGraphSource> diagramGraphSources = new Dictionary<ushort, IGraphSource>();
        private ObservableCollection<IDiagramToolBoxItem> diagramToolBoxItems = new ObservableCollection<IDiagramToolBoxItem>();
        /// <summary>
        /// Starts true, so the first IsDirty = true is not a change and does not trigger a
        /// modifiable reload. Only a change from false to true does, for example after Save has set
        /// the flag to false.
        /// </summary>
        private bool isDirty = true;

        #endregion

        #region private enums
        // Items that should not be displayed in the controls
        List<int> excludedFixedValidityRules = new List<int>
        {
            32782,
            32783,
            32784,
            32786,
            32787,
            32788,
            32789,
            32794,
            32795,
            32796,
            32797,
            32798,
            32799,
            32800,
            32802,
            32805,
            32806,
            32807,
            32808,
            32809,
            32810,
            32811,
            32812,
            32814,
            32816,
            32817,
            32818,
            32819,
            32820,
            32822,
            32823,
            32824,
            32825,
            32826,
            32829,
            32830,
        };
        #region Implement IDriveCustomizeEditor - IDriveCustomizeEditor1 members

        /// <summary>
        /// Set by the login and logout handlers for this editor's application only. While it is
        /// true, GetDriveCustomization(true) takes the read path instead of fetching a modifiable
        /// copy.
        /// </summary>
        public bool AppLoggedIn { get; set; }

        /// <summary>
        /// Like the other collection properties below, this returns null rather than throwing when
        /// no drive customization is loaded.
        /// </summary>
        public ObservableCollection<IMacro> ApplicationMacros
        {
            get
            {
                return driveCustomization == null ? null : driveCustomization.ApplicationMacros;
            }
        }

        /// <summary>
        /// Builds a new manager on every read from the current project handle, application Guid and
        /// host device. Each caller therefore works with the object given to SetObject, and two
        /// reads give two separate instances.
        /// </summary>
        internal SoftParameterManager SoftParameterMappingManager
        {
            get
            {
                return new SoftParameterManager(
                    this.ProjectHandle,
                    this.ApplicationGuid,
                    this.HostDevice);
            }
        }

        public IApplicationObject5 ApplicationObject
        {
            get
            {
                // Looked up once from the meta object's parents, then cached for the editor's
                // lifetime; ApplicationGuid and the browsers go through this cache.
                if (this.applicationObject == null)
                {
                    this.applicationObject = ElreviaObjectHelper.GetParentApplicationObject(this.MetaObject);
                }

                return this.applicationObject;
            }
        }

        public Guid ApplicationGuid
        {
            get
            {
                return this.ApplicationObject.ApplicationGuid;
            }
        }
        
        public bool ApplyApplicationRuleValidity
        {
            get
            {
                return driveCustomization.ApplyApplicationRuleValidity;
            }
            set
            {
                // Pushes the value to every soft menu in the linked list so each menu's validity
                // rule follows the drive-customization flag. Unlike the IsCustom setters, it does
                // not mark the editor dirty.
                driveCustomization.ApplyApplicationRuleValidity = value;
                foreach (ISoftMenuNew softMenu in driveCustomization.SoftMenusLinkedList)
                {
                    softMenu.SoftValidityRule.EnableApplicationRuleValidity = value;
                }
            }
        }
        public IParameterSetProvider DeviceParameterSetProvider
        {
            get { return deviceParameterSetProvider; }
        }

        public ObservableCollection<IDiagramItem> DiagramItems
        {
            get
            {
                return driveCustomization == null ? null : driveCustomization.DiagramItems;
            }
        }

        /// <summary>
        /// Goes through DiagramToolBoxManager, so reading this property creates the manager if it
        /// does not exist yet.
        /// </summary>
        public ObservableCollection<EvreZo.Common.Plugin.DriveCustomization.Models.ToolBox> DiagramToolBoxItems
        {
            get
            {
                return this.DiagramToolBoxManager.ToolBoxes;
            }
        }

        public IDiagramToolBoxManager DiagramToolBoxManager
        {
            get
            {
                if (diagramToolBoxManager == null)
                {
                    diagramToolBoxManager = new DiagramToolBoxManager();
                }

                return diagramToolBoxManager;
            }
        }


        /// <summary>
        /// Rebuilt on every read. It takes the device rule manager's rules with Id 32768 or more,
        /// drops those listed in excludedFixedValidityRules, and for devices older than 1.9 assigns
        /// the names from GetFixedRuleNamesForOlderDevices. For example, rule 32785 on a 1.8 device
        /// gets the name from that table, and rules with an Id below 32768 never appear. Without a
        /// device parameter set provider the result is an empty list.
        /// </summary>
        public List<IValidityRule1> FixedValidityRules
        {
            get
            {
                // FixedValidityRules
                if (deviceParameterSetProvider != null) // Must have a deviceParameterSetProvider (and valid Host Device to have access to this data)
                {
                    IValidityRuleManager2 ruleManager = ((IValidityRuleManagerFactory)deviceParameterSetProvider).ValidityRuleManager as IValidityRuleManager2;
                    // Only use the standard rule Ids
                    List<IValidityRule1> rules1 = ruleManager.Rules.Where(r => r.Id >= 32768).ToList();

                    // Take out the rules that (for now at least) we don't want to make available to the user (until they have a purpose)
                    List<IValidityRule1> availableRules = rules1.Where(r => excludedFixedValidityRules.Contains(r.Id) == false).ToList();

                    // Call GetFixedRuleNamesForOlderDevices to collect the rule names for older devices before changing it to the namesin the most updated rule provider
                    GetFixedRuleNamesForOlderDevices();
                    // This section is added to get the correct names for a few rules that are for Older Devices. Although the actual rule Id's are unchanged, the rule names for some ids have changed between fw v1.8 and v1.9 (e.g. 32785)
                    if (fixedRuleNamesForOlderDevices.Count > 0)
                    {
                        foreach (IValidityRule1 r in availableRules)
                        {
                            // Only rules found in the older-name table are renamed; every other
                            // rule keeps the name the rule manager gave it.
                            if (fixedRuleNamesForOlderDevices.ContainsKey(r.Id))
                            {
                                r.Name = fixedRuleNamesForOlderDevices[r.Id];
                            }
                        }
                    }

                    return availableRules;
                }
                else
                {
                    return new List<IValidityRule1>();
                }
            }
        }

        /// <summary>
        /// True when the host device's version string parses to 1.9 or later. Version compares
        /// field by field, so "1.10" counts as later than "1.9" and gives true, while "1.8.3" gives
        /// false. A missing device or an unparseable string lands in the catch and gives false.
        /// </summary>
        public bool FW1V9FeatureSupport
        {
            get
            {
                try
                {// May need to change this to use the device params
                    Version HostDeviceVersion = Version.Parse(HostDevice.DeviceIdentification.Version);
                    if (HostDeviceVersion >= new Version(1, 9))
                    {
                        return true;
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public IDeviceObject HostDevice
        {
            get
            {
                // Resolved through MetaObject on every read, so it triggers GetObjectToRead when
                // no meta object is held yet.
                return ElreviaObjectHelper.GetDeviceObject(this.MetaObject);
            }
        }

        public bool IsCustomTopMenu
        {
            get
            {
                return driveCustomization.IsCustomTopMenu;
            }
            set
            {
                // IsDirty is set before the assignment because setting it true may replace
                // driveCustomization with a freshly fetched modifiable copy. Writing afterwards
                // makes the value land on that copy.
                IsDirty = true;
                driveCustomization.IsCustomTopMenu = value;
            }
        }

        public bool IsCustomGkpWizard
        {
            get
            {
                return driveCustomization.IsCustomGkpWizard;
            }
            set
            {
                // Same order as in IsCustomTopMenu: the editor is marked dirty first so the value
                // is written to the modifiable copy.
                this.IsDirty = true;
                driveCustomization.IsCustomGkpWizard = value;
            }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // Only a change from false to true reloads anything. isDirty is stored first
                // because GetDriveCustomization(true) reads IsDirty itself and only fetches a
                // modifiable copy while it is true. Setting false, or setting true while already
                // true, only stores the value.
                bool oldDirty = isDirty;
                isDirty = value;

                if (oldDirty != value)
                {
                    if (value == true)
                    {
                        GetDriveCustomization(true);
                    }
                }
            }
        }

        public ObservableCollection<ILanguage> Languages
        {
            get { return driveCustomization == null ? null : driveCustomization.Languages; }
        }

        public IMetaObject MetaObject
        {
            get
            {
                // Reading this property loads the read copy through GetObjectToRead when nothing
                // is held yet, using the handle and Guid passed to SetObject.
                this.GetObjectToRead();
                return this.metaObject;
            }
        }

        internal IObjectManager ObjectManager
        {
            get
            {
                // Defaults lazily to the global object manager; the setter lets a different
                // manager be used instead.
                if (this.objectManager == null)
                {
                    this.objectManager = SystemInstances.ObjectMgr;
                }

                return this.objectManager;
            }
            set
            {
                this.objectManager = value;
            }
        }

        public OnlineState OnlineState
        {
            get { return onlineState; }
            set
            {
                onlineState = value;
                if (mainVM != null)
                {
                    // The view model is only updated once Reload has built it; before that the
                    // value is read from onlineState when Reload creates the view model.
                    mainVM.IsOffline = onlineState.OnlineApplication == Guid.Empty;
                }
            }
        }
        IParameterTreeBrowser parameterTreeBrowser;
        public IParameterTreeBrowser ParameterTreeBrowser
        {
            get
            {
                if (parameterTreeBrowser == null)
                {
                    // Created on first use from the device parameter set provider.
                    // NewSoftParameter() sets the field back to null, so the next read builds a
                    // new browser.
                    parameterTreeBrowser = common.GetParameterTreeBrowserFactory(deviceParameterSetProvider).CreateParameterTreeBrowser();
                }

                return parameterTreeBrowser;
            }
        }

        public ObservableCollection<ISoftMenuNew> SoftMenuHierarchical
        {
            get
            {
                // Null until the soft menu manager exists, and that manager needs a device
                // parameter set provider.
                return softMenuManager == null ? null : softMenuManager.HierarchicalMenuAllApplications;
            }
        }

        public ObservableCollection<ISoftMenuNew> SoftMenuLinkedList
        {
            get
            {
                return driveCustomization.SoftMenusLinkedList;
            }
        }

        public ObservableCollection<ISoftParameter> SoftParameters
        {
            get
            {
                return driveCustomization == null ? null : driveCustomization.SoftParameters;
            }
        }

        public ObservableCollection<ISoftParameterEnum> SoftParameterEnums
        {
            get
            {
                return driveCustomization == null ? null : driveCustomization.SoftParameterEnums;
            }
        }
        public ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors
        {
            get
            {
                return driveCustomization == null ? null : driveCustomization.SoftParameterUnitSelectors;
            }
        }
        #endregion
        #endregion

        #region Ctor
        public DriveCustomizationEditor(IAC30Common common)
        {
            // The object is kept as IAC30Common13 and its lazy-library event is subscribed below,
            // so the passed object must implement that interface. Dispose removes every handler
            // added here, so an editor that is never disposed keeps receiving these events.
            this.common = common as IAC30Common13;
            SystemInstances.LanguageModelMgr.BeforeClearAll += LanguageModelMgr_BeforeClearAll;
            ((ILanguageModelManager22)SystemInstances.LanguageModelMgr).AfterClearAll += OnlineMgr_AfterClearAll;
            SystemInstances.LanguageModelMgr.AfterCompile += LanguageModelMgr_AfterCompile;
            SystemInstances.OnlineMgr.BeforeApplicationLogin += OnlineMgr_BeforeApplicationLogin;
            SystemInstances.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;
            this.common.AC30Common_AfterLazyLibraryLoaded += Common_AC30Common_AfterLazyLibraryLoaded;
            softParameterEnumDutManager = new SoftParameterEnumDutManager();
        }

        private void OnlineMgr_AfterClearAll(object sender, EventArgs e)
        {
            // Runs after the language model has been cleared and recreates the enum DUT objects
            // for the current drive customization. It pairs with the before-clear handler, which
            // removed the peer folders.
            softParameterEnumDutManager.CreateParameterEnumDUTObjects(driveCustomization,true);
        }


        private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            // Logouts of other applications are ignored; only this editor's application Guid
            // resets AppLoggedIn.
            if (e.GuidObject == this.ApplicationGuid)
            {
                AppLoggedIn = false;
            }
        }

        private void Common_AC30Common_AfterLazyLibraryLoaded(object sender, EventArgs e)
        {
            //If Driver Customization was being edited before the Library fully loaded it will not have all necessary function and variable objects
            SoftParameterMappingManager.CheckGvlMappings(SoftParameters);
        }

        private void OnlineMgr_BeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            // Fires before a login starts. From then until logout, GetDriveCustomization(true)
            // uses the read path.
            if (e.ObjectGuid == this.ApplicationGuid)
            {
                AppLoggedIn = true;
            }
        }

        private void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
        {
            try
            {
                // Rechecks the global variable mappings of the soft parameters only after this
                // editor's own application compiles. Any exception, for example when nothing is
                // loaded yet, is swallowed.
                if (e.ApplicationGuid == this.ApplicationGuid)
                {
                    SoftParameterMappingManager.CheckGvlMappings(this.SoftParameters);
                }
            }
            catch { }
        }

        private void LanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
        {
            try
            {//Remove the 2 System Folders when languagemodel is cleared to ensure that they are recreated from the original collections
                //  which ensures that they have the default values after message stores etc are cleared
                RemoveFolders();
            }
            catch { }
        }
        #endregion

        #region Public Methods
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // Fetches a modifiable copy when none is held or when the held copy is only a read
                // copy. An exception returns null and leaves the field as it was.
                if (this.metaObject == null || !this.ObjectManager.IsObjectToModify(this.metaObject))
                {
                    this.metaObject = this.ObjectManager.GetObjectToModify(this.nProjectHandle, this.objectGuid);
                }

                return this.metaObject;
            }
            catch
            {
                return null;
            }
        }

        public IMetaObject GetObjectToRead()
        {
            // Fetches the read copy only when no meta object is held; an existing modifiable copy
            // is returned unchanged.
            if (this.metaObject == null)
            {
                this.metaObject = this.ObjectManager.GetObjectToRead(this.nProjectHandle, this.objectGuid);
            }

            return this.metaObject;
        }




        public Guid ObjectGuid
        {
            get
            {
                return this.objectGuid;
            }
        }

        public int ProjectHandle
        {
            get { return this.nProjectHandle; }
        }

        public void Reload()
        {
            // The view model, WPF control and hosted page are built on the first call only, and
            // that first call loads a modifiable copy through GetDriveCustomization(true), so
            // SetObject must have run. Every call, first or later, rechecks the soft parameters'
            // global variable mappings.
            if (mainVM == null)
            {
                this.driveCustomization = GetDriveCustomization(true);

                mainVM = new MainVM(this);
                mainVM.IsOffline = onlineState.OnlineApplication == Guid.Empty;
                mainUC = new MainUC();
                mainUC.DataContext = mainVM;
                mainWpfWrapper = new WpfUserControlWrapper(
                    mainUC,
                    Resources.PC_Black16,
                    Strings.SoftParameterEditor,
                    SOFTPARAMPAGEIDENTIFIER,
                    false
                    );
                mainWpfPage = new HostedWpfEditorPage(mainWpfWrapper);
            }

            if (pages == null)
            {
                pages = new Control[] { this.mainWpfPage };
            }

            SoftParameterMappingManager.CheckGvlMappings(this.SoftParameters);
        }

        public void Save(bool bCommit)
        {
            // Does nothing unless a modifiable copy is held. Otherwise it saves the device
            // provider, writes the object back and clears the dirty flag, which does not reload.
            // Errors from SetObject are swallowed, so IsDirty is cleared and OnEditorSave is
            // raised even when the write fails.
            if (this.metaObject != null && this.metaObject.IsToModify)
            {
                if (deviceParameterSetProvider != null)
                {
                    deviceParameterSetProvider.Save();
                }
                try
                {
                    this.ObjectManager.SetObject(this.metaObject, bCommit, this.Editor);
                }
                catch
                {
                }
                IsDirty = false;
                // If the object manager no longer marks the copy as modifiable, it is dropped so
                // the next read fetches the object again.
                if (!this.metaObject.IsToModify)
                {
                    this.metaObject = null;
                }
                if (OnEditorSave != null)
                {
                    //Notify DriveCustomizationFactory to commit changes to object. VersionCompatibilityManager required because
                    //compatibility mode somtimes sets editor documents to read-only. 
                    OnEditorSave(this, new EventArgs());
                }

                ((IManageSoftParameters1)deviceParameterSetProvider)?.UpdateApplicationMenus();
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The handle and Guid must be stored first, because HostDevice goes through
            // MetaObject, which fetches the object with them. The device parameter set provider is
            // made only once per editor. The read copy is then loaded and, if it has no macros
            // yet, filled with defaults.
            this.nProjectHandle = nProjectHandle;
            this.objectGuid = objectGuid;
            if (deviceParameterSetProvider == null)
            {
                deviceParameterSetProvider = common.CreateParameterSetProvider(null, this.HostDevice);
            }

            GetDriveCustomization(false);
            // We now need to initialise the DriveCustomization (on its 1st reading, not by checking isToModify.)
            IntializeDriveCustomization();
        }
        #endregion
        #region IEditor Implementation

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public string Caption
        {
            get
            {
                if (deviceParameterSetProvider != null)
                {
                    try
                    {
                        // Appends the device name when the provider can supply it; any exception
                        // falls back to the plain caption.
                        return Strings.DriveCustomization + " : " + deviceParameterSetProvider.GetDevice(false).MetaObject.Name;
                    }
                    catch { }
                }
                return Strings.DriveCustomization;
            }
        }

        public Control Control
        {
            get
            {
                // Returns the hosted page docked to fill its container, or null before Reload has
                // built pages.
                if (pages != null)
                {
                    if (pages[0] != null)
                    {
                        pages[0].Dock = DockStyle.Fill;
                        return pages[0];
                    }
                }
                return null;
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public string Description
        {
            get { return Strings.SoftParameterManagerDescription; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public Icon LargeIcon
        {
            get { return Resources.PC_Black; }
        }

        public Control[] Panes
        {
            get { return pages; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        public Icon SmallIcon
        {
            get { return Resources.PC_Black16; }
        }

        #endregion
        #region ITextEditor Implementation

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // These text-editor members are stubs. Positions always compare equal, GetSelection
            // always reports position -1 and length 0, and Mark, Select and UnmarkAll do nothing.
            return 0;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public void GetSelection(out long lPosition, out int nLength)
        {
            lPosition = -1;
            nLength = 0;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Browse for a function and return its name
        /// </summary>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public bool BrowseToFunction(out string functionName)
        {
            // The out value is set to empty first; the mapping manager's own out parameter then
            // assigns the result.
            functionName = string.Empty;
            return SoftParameterMappingManager.BrowseToFunction(out functionName);
        }

        internal string BrowseToGV(List<TypeClass> filterTypes)
        {
            return SoftParameterMappingManager.BrowseToVariableOfType(filterTypes);

        }
        internal void BrowseToGVForSoftParameter(ISoftParameter6 softParameter)
        {
            SoftParameterMappingManager.BrowseToVariable(softParameter);
        }

        internal void CheckValuePointerTypeForSoftParameter(ISoftParameter6 softParameter, bool setDefault = true)
        {
            SoftParameterMappingManager.CheckValuePointerTypeForSoftParameter(softParameter, setDefault);
        }

        internal void SetParameterDefault(ISoftParameter5 selectedParameter)
        {
            SoftParameterMappingManager.SetParameterDefault(selectedParameter);
        }

        internal void SetParameterDefault(IVariable variable, Guid gvlObjectGuid, string defaultValue)
        {
            SoftParameterMappingManager.SetParameterDefault(variable, gvlObjectGuid, defaultValue);
        }

        internal void ClearAllValuePointers()
        {
            // Clears the override on every soft parameter without marking the editor dirty or
            // touching the device provider.
            foreach (ISoftParameter5 softParameter in this.SoftParameters)
            {
                softParameter.ValuePointerOverride = null;
            }
        }

        public bool EditGVL(TypeClass variableType, ref string variableFullName)
        {
            // Opens a POU tree browser scoped to this editor's application. variableFullName goes
            // in and comes back by reference.
            IPouTreeBrowser pouTreeBrowser = common.GetPouTreeBrowserFactory().CreatePouTreeBrowser(ApplicationObject);
            return pouTreeBrowser.EditGVL(variableType, ref variableFullName);
        }


        #endregion

        #region IPrintable Members

        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            // Position and length are ignored; the painter always covers the whole drive
            // customization.
            return new DriveCustomizationPrintPainter(driveCustomization);
        }

        #endregion

        #region IDriveCustomize Methods

        public string CreateSoftValidityFunction()
        {
            // Uses "SoftValidityRule" as the base name for the generated function.
            return CreateSoftValidityFunction("SoftValidityRule");
        }

        public string CreateSoftValidityFunction(string baseName)
        {
            return ElreviaObjectHelper.CreateSoftValidityFunction(baseName, ApplicationObject.MetaObject, this.MetaObject.ParentObjectGuid, this.MetaObject.ProjectHandle);
        }

        public IGraphSource DiagramGraphSource(ushort macroId)
        {
            // Creates a graph source the first time a macro Id is requested and returns the cached
            // one afterwards. Each macro keeps its source until ResequenceDiagrams or an import
            // rebuilds the dictionary.
            if (!diagramGraphSources.ContainsKey(macroId))
            {
                diagramGraphSources.Add(macroId,new ContainerGraphSource(this, macroId));
            }

            return diagramGraphSources[macroId];
        }

        public override bool Equals(object obj)
        {
            // Two DriveCustomizationEditors are Equal if they are from the same device/library
            DriveCustomizationEditor otherEditor = obj as DriveCustomizationEditor;
            if (otherEditor != null)
                return this.nProjectHandle == otherEditor.nProjectHandle && this.objectGuid == otherEditor.objectGuid;
            return false;
        }

        internal void FilterSoftMenuByApplication(ushort applicationNo)
        {
            // Needs the soft menu manager, which only exists once a device parameter set provider
            // has been created.
            softMenuManager.FilterByApplication(applicationNo);
        }

        internal IDriveCustomization1 GetDriveCustomization(bool bToModify)
        {
            // A modifiable copy is fetched only when one is requested, no application login is
            // active and IsDirty is true; otherwise the read path runs and keeps whatever meta
            // object is already held. The method returns null when no meta object could be
            // obtained. On success it rebuilds the language model provider and, when a device
            // provider exists, links that provider and replaces the soft menu manager on the
            // modify path before raising OnGetObjectToModify. The diagram links are refreshed
            // last.
            if (bToModify && AppLoggedIn == false && IsDirty == true)
            {
                // The fetch is skipped when the held copy is already modifiable, so repeated calls
                // reuse it.
                if (metaObject == null || metaObject.IsToModify == false)//added tempGet relates to FW1.9 issue
                {
                    GetObjectToModify();
                }
            }
            else
            {
                GetObjectToRead();
            }

            if (metaObject == null)
            {
                return null;
            }
            else
            {
                // Every later member reads this field, so assigning it here redirects all of them
                // to the object just loaded.
                driveCustomization = metaObject.Object as IDriveCustomization1;
                languageModelProvider = new LanguageModelProvider(driveCustomization);
                languageModelProvider.FW1V9FeatureSupport = FW1V9FeatureSupport;

                if (deviceParameterSetProvider != null) // Must have a deviceParameterSetProvider (and valid Host Device to have access to this data)
                {
                    driveCustomization.ParameterSetProvider = deviceParameterSetProvider; // Used for accessing deviceParameters in the DriveCustomization Validation

                    if (bToModify == true)
                    { // Must get fresh deviceparameters only when we are modifying the script. (Otherwise we can get a valid SoftParameterAtObject that had a variable that is no longer required to be in the parameterlist.)
                        if (softMenuManager != null)
                        {
                            softMenuManager.Dispose();
                            softMenuManager = null;
                        }
                    }

                    if (softMenuManager == null)
                    {
                        softMenuManager = new SoftMenuManager(driveCustomization, deviceParameterSetProvider);
                    }

                    if (bToModify == true && OnGetObjectToModify != null)
                    {
                        OnGetObjectToModify(this, new EventArgs());
                    }
                }
                UpdateDiagramItemsAndToolBoxItems();
                return driveCustomization;
            }
        }
        private void GetFixedRuleNamesForOlderDevices()
        {
            try
            {
                fixedRuleNamesForOlderDevices.Clear();
                // Fills the older-name table only when FW1V9FeatureSupport is false. A device
                // whose version cannot be read also counts as older and gets the table, while
                // devices at 1.9 or later leave it empty.
                if (!FW1V9FeatureSupport)
                {
                    fixedRuleNamesForOlderDevices.Add(32768, "ALWAYS2");
                    fixedRuleNamesForOlderDevices.Add(32769, "BACNET_IP");
                    fixedRuleNamesForOlderDevices.Add(32770, "ETHERNET OPTIONS");
                    fixedRuleNamesForOlderDevices.Add(32771, "CANOPEN");
                    fixedRuleNamesForOlderDevices.Add(32772, "CONTROLNET");
                    fixedRuleNamesForOlderDevices.Add(32773, "DEVICENET");
                    fixedRuleNamesForOlderDevices.Add(32774, "ETHERCAT");
                    fixedRuleNamesForOlderDevices.Add(32775, "ETHERNET_IP");
                    fixedRuleNamesForOlderDevices.Add(32776, "MODBUS_RTU");
                    fixedRuleNamesForOlderDevices.Add(32777, "MODBUS_TCP");
                    fixedRuleNamesForOlderDevices.Add(32778, "PROFIBUS_DPV1");
                    fixedRuleNamesForOlderDevices.Add(32779, "PROFINET_IO");
                    fixedRuleNamesForOlderDevices.Add(32780, "GPIO_OPTION");
                    fixedRuleNamesForOlderDevices.Add(32781, "ANIN1_4_20MA");
                    fixedRuleNamesForOlderDevices.Add(32785, "COMMS_REQUIRED");
                    fixedRuleNamesForOlderDevices.Add(32790, "VHZ_CONTROL");
                    fixedRuleNamesForOlderDevices.Add(32791, "VECTOR_CONTROL");
                    fixedRuleNamesForOlderDevices.Add(32792, "INDUCTION MOTOR");
                    fixedRuleNamesForOlderDevices.Add(32793, "IM_VECTOR");
                    fixedRuleNamesForOlderDevices.Add(32801, "PMAC_MOTOR");
                    fixedRuleNamesForOlderDevices.Add(32803, "THERMISTOR");
                    fixedRuleNamesForOlderDevices.Add(32804, "RTC_FITTED");

                    fixedRuleNamesForOlderDevices.Add(32813, "BACNET_MSTP");
                    fixedRuleNamesForOlderDevices.Add(32815, "ENCODER_OPTION");
                    fixedRuleNamesForOlderDevices.Add(32821,"sd card present");
                    fixedRuleNamesForOlderDevices.Add(32827, "MODBUS_RTU_ANYBUS");
                    fixedRuleNamesForOlderDevices.Add(32828, "BC_OPTION");
                }
            }
            catch { }
        }

        public override int GetHashCode()
        {
            // A hash code is created from the properties that define 'Equals'.
            // No problem to have a conflict if properties are not equal.
            return this.nProjectHandle.GetHashCode() ^ this.objectGuid.GetHashCode();
        }

        internal string GetLanguageModel()
        {
            // The cast needs driveCustomization to be loaded and to implement
            // ILanguageModelProvider.
            return ((ILanguageModelProvider)driveCustomization).GetLanguageModel();
        }

        #endregion

        #region Private Methods

        private void IntializeDriveCustomization()
        {
            // Runs only for a drive customization with no macros. It switches to a modifiable copy
            // and builds the standard menu scaffolding. It then adds the ApplicationSelect enum,
            // which also inserts the default macro, a parameter-editor menu under parent 10004,
            // the selected-macro soft parameter with a menu entry under parent 1, and a
            // right-click folder under parent 10000. Finally it initialises the manager and
            // commits with Save(true).
            if (driveCustomization.ApplicationMacros.Count == 0)
            { // We have an uninitialised/empty DriveCustomization
              // Now reset to modifyable version (so we can add comtent
                GetDriveCustomization(true);

                // Add the base SoftMenu entries
                LegacyMenuConverter.CreateStandardMenuScaffolding(SoftMenuLinkedList);

                //Add SelectedMacro parameter enum and soft parameter
                ISoftParameterEnum aspe = NewSoftParameterEnum(SoftParameterEnumType.ApplicationSelect);
                // The enum is added before the soft parameter so that AddSoftParameter can find it
                // in SoftParameterEnums when it looks up the parameter's EnumId.
                AddSoftParameterEnum(aspe);

                // Create and add SoftMenuNew
                ISoftMenuNew newMenu1 = softMenuManager.NewSoftMenu(10004, 0);
                newMenu1.Name = "App Selection";
                newMenu1.NodeType = SoftMenuType.ParameterEditor;
                newMenu1.Index = 0;
                newMenu1.IsExpanded = true;
                newMenu1.ParentId = 10004;
                SoftMenuLinkedList.Add(newMenu1);

                ISoftParameter5 sp = NewSoftParameter(true);
                AddSoftParameter(sp);

                ISoftMenuNew parameterMenu = softMenuManager.NewSoftMenu(1, 0);
                // Links this menu entry to the soft parameter by its tag, stored as int.
                parameterMenu.ParameterTag = (int)sp.Tag;
                parameterMenu.IsParameter = true;
                parameterMenu.Name = sp.Name;
                parameterMenu.NodeType = SoftMenuType.HidApplicationOnlyMenu;
                parameterMenu.Index = 0;
                parameterMenu.ParentId = 1;
                SoftMenuLinkedList.Add(parameterMenu);

                //Add RightClick Menu
                ISoftMenuNew rightClickMenu = softMenuManager.NewSoftMenu(10000, 0);
                rightClickMenu.Name = "Right Click for Menu";
                rightClickMenu.NodeType = SoftMenuType.RightClickFolder;
                rightClickMenu.Index = 0;
                rightClickMenu.IsExpanded = true;
                rightClickMenu.ParentId = 10000;
                SoftMenuLinkedList.Add(rightClickMenu);

                softMenuManager.Initialize();

                Save(true);
            }
        }

        #endregion

        //.NET Binding Region
        #region MainVM/DataContext Bindings

        public void CopyToCustomMenu(ISoftMenuNew selectedSoftMenu)
        {
            // Duplicates the menu with its children, then moves the duplicate under parent 10000.
            // Both the old and the new parent's ordering are rebuilt before the manager resyncs
            // the linked list.
            ISoftMenuNew newSoftMenu = DuplicateSoftMenu(selectedSoftMenu);

            int oldParent = newSoftMenu.ParentId;
            newSoftMenu.ParentId = 10000;
            // Need to update LinkedList mechanisim too
            driveCustomization.RebuildMenuHierarchyForParent(oldParent);
            driveCustomization.RebuildMenuHierarchyForParent(10000);

            UpdateDriveCustomization();
        }

        public void MoveToCustomMenu(ISoftMenuNew selectedSoftMenu)
        {
            // Same steps as CopyToCustomMenu, but the selected menu itself is moved instead of a
            // copy.
            int oldParent = selectedSoftMenu.ParentId;
            selectedSoftMenu.ParentId = 10000;
            // Need to update LinkedList mechanisim too
            driveCustomization.RebuildMenuHierarchyForParent(oldParent);
            driveCustomization.RebuildMenuHierarchyForParent(10000);

            UpdateDriveCustomization();
        }

        public void CopyToStandardMenu(ISoftMenuNew selectedSoftMenu)
        {
            // Copy variant that places the duplicate under parent 10004.
            ISoftMenuNew newSoftMenu = DuplicateSoftMenu(selectedSoftMenu);

            int oldParent = newSoftMenu.ParentId;
            newSoftMenu.ParentId = 10004;
            // Need to update LinkedList mechanisim too
            driveCustomization.RebuildMenuHierarchyForParent(oldParent);
            driveCustomization.RebuildMenuHierarchyForParent(10004);

            UpdateDriveCustomization();
        }
        public void MoveToStandardMenu(ISoftMenuNew selectedSoftMenu)
        {
            // Move variant that places the selected menu itself under parent 10004.
            int oldParent = selectedSoftMenu.ParentId;
            selectedSoftMenu.ParentId = 10004;
            // Need to update LinkedList mechanisim too
            driveCustomization.RebuildMenuHierarchyForParent(oldParent);
            driveCustomization.RebuildMenuHierarchyForParent(10004);

            UpdateDriveCustomization();
        }



        public void NotifyAsActiveView()
        {
        }

        /// <summary>
        /// Let the user choose an online state. Interacts with the user.
        /// </summary>
        /// <param name="uiServices">UI Services for interaction with the user. Must not be null.</param>
        /// <param name="onlineState">Receives selected Online State.</param>
        /// <returns>True, iff the user selected an Online State.</returns>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            // Only uiServices is checked here; the editor's own handle and Guid pick the object
            // whose online state is chosen.
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
        }

        public void UpdateDriveCustomization()
        {
            // Pushes the hierarchical soft menus back into the linked list; does nothing while no
            // soft menu manager exists.
            if (softMenuManager != null)
            {
                softMenuManager.UpdateLinkedListFromSoftMenu();
            }
        }

        private void UpdateDiagramItemsAndToolBoxItems()
        {
            // Reconnects diagram items to the current data. Parameter-list items get the menu
            // whose Id matches their ParentMenuId, or null when none does; parameter items get the
            // device data element for their tag. The toolbox is then rebuilt from the linked list.
            // GetDriveCustomization calls this after each load, so the links point into the object
            // just loaded.
            if (DiagramItems != null)
            {
                foreach (IDiagramItem item in DiagramItems)
                {
                    if (item is IParameterListDiagramItem1)
                    {
                        IParameterListDiagramItem1 pList = item as IParameterListDiagramItem1;

                        pList.ParentMenu = SoftMenuLinkedList.Where(m => m.Id == pList.ParentMenuId).FirstOrDefault();
                    }
                    else if (item is IParameterDiagramItem)
                    {
                        IParameterDiagramItem p = item as IParameterDiagramItem;

                        // Needs a device parameter set provider; only parameter diagram items
                        // reach this line.
                        p.Parameter = this.deviceParameterSetProvider.GetDataElement(p.ParameterTag);
                    }
                }
            }

            this.DiagramToolBoxManager.UpdateToolBoxItems(this.SoftMenuLinkedList);
        }

        public void UpdateApplicationMenus()
        {
        }

        public IMacro NewMacro()
        {
            // Proposes the next macro, lets the user edit it, and adds it only when the dialog
            // returns true. A false or null result leaves everything unchanged and returns null.
            IMacro newMacro = GetNewMacro();

            NewEditObjectWithNameCW ecw = new NewEditObjectWithNameCW();
            ecw.DataContext = newMacro;
            bool? result = ecw.ShowDialog();
            if (result != null)
            {
                if (result.Value)
                {
                    return AddMacro(newMacro);
                }
            }

            return null;
        }

        private IMacro GetNewMacro()
        {
            // Picks the lowest free Id by scanning ApplicationMacros in collection order and
            // stopping at the first gap. With Ids 0, 1, 3 the scan stops at 3 and gives 2; with 0,
            // 1, 2 it gives 3; an empty list gives 0. The scan relies on the macros being stored
            // in ascending Id order.
            int newId = 0;
            if (ApplicationMacros.Count > 0)
            {
                foreach (IMacro macro in ApplicationMacros)
                {
                    if (macro.Id == newId)
                    {
                        newId++;
                    }
                    else
                    {
                        break; // an Id has been skipped over so this is the 1st available Id;
                    }
                }
            }

            IMacro newMacro = new Macro();
            newMacro.Id = newId;
            newMacro.Name = "Application " + newId.ToString();
            return newMacro;
        }

        public IMacro AddMacro(IMacro macroToCreate, bool updateMacroEnum = true)
        {
            // Appends the macro and by default rebuilds the selected-application enum. The import
            // passes false because its enums are cleared at that point, and
            // UpdateSelectedApplicationMacroEnum would then create an ApplicationSelect enum that
            // inserts another default macro.
            IsDirty = true;
            ApplicationMacros.Add(macroToCreate);
            if (updateMacroEnum == true)
            {
                UpdateSelectedApplicationMacroEnum();
            }
            return macroToCreate;
        }

        public bool DeleteMacro(IMacro macroToDelete)
        {
            // After confirmation, the macro's diagram items and their connections are removed, the
            // macro is removed at the index equal to its Id, the rest are renumbered and the graph
            // sources rekeyed. Removing by Id relies on each macro's Id matching its position,
            // which ResequenceMacroIds restores after every delete.
            ConfirmDialogCW rsw = new ConfirmDialogCW(macroToDelete.Name, Strings.DeleteAreYouSure);
            rsw.ShowDialog();
            if (rsw.DialogResult.Value)
            {
                // Items are collected first because RemoveDiagramItem changes DiagramItems, which
                // cannot change while it is being enumerated.
                List<IDiagramItem> itemsToRemove = new List<IDiagramItem>();
                foreach (IDiagramItem diagramItem in DiagramItems.Where(d => d.MacroId == macroToDelete.Id))
                {
                    itemsToRemove.Add(diagramItem);
                }

                foreach (IDiagramItem diagramItem in itemsToRemove)
                {
                    RemoveDiagramItem(diagramItem);
                }
                ApplicationMacros.RemoveAt(macroToDelete.Id);
                ResequenceMacroIds();
                //ResequenceDiagrams should be called after ResequenceMacroIds() so that the diagrambyMacroId is correct.
                ResequenceDiagrams(macroToDelete.Id);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ResequenceDiagrams(int deletedMacroId)
        {
            //Update MacroIds on diagramitems above the deleted one
            foreach (IDiagramItem diagramItem in DiagramItems)
            {
                if (diagramItem.MacroId > deletedMacroId)
                {
                    diagramItem.MacroId--;
                }
            }


            //Update the diagramUC's by Macro, so they present the correct diagram, The dicitonary should be sorted by the key.
            Dictionary<ushort, IGraphSource> graphSources = new Dictionary<ushort, IGraphSource>();
            ushort i = 0;
            foreach (KeyValuePair<ushort, IGraphSource> kvp in
                from m in diagramGraphSources orderby m.Key ascending select m)
            {
                if (kvp.Key != deletedMacroId)
                {
                    graphSources.Add(i, kvp.Value);
                    i++;
                }
            }
            diagramGraphSources = graphSources;
        }

        private void ResequenceMacroIds()
        {
            // Renumbers the macros 0, 1, 2 and so on in their old Id order, so the Ids are
            // contiguous again, then rewrites the enum of application names.
            int i = 0;
            foreach (IMacro macro in ApplicationMacros.OrderBy(m => m.Id))
            {
                macro.Id = i;
                i++;
            }

            UpdateSelectedApplicationMacroEnum();
        }

        public void EditMacro(IMacro macroToEdit)
        {
            (macroToEdit as IEditableObjectCustom).BeginEdit();

            // The edit runs in place under BeginEdit. OK commits and writes the macro back with
            // the enum refreshed, while Cancel or a closed dialog restores the earlier values
            // through CancelEdit.
            NewEditObjectWithNameCW ecw = new NewEditObjectWithNameCW();
            ecw.DataContext = macroToEdit;
            bool? result = ecw.ShowDialog();
            if (result != null)
            {
                if (result.Value)
                {

                    (macroToEdit as IEditableObjectCustom).EndEdit();
                    UpdateApplicationMacro(macroToEdit);
                }
                else
                {
                    (macroToEdit as IEditableObjectCustom).CancelEdit();
                }
            }
            else
            {
                (macroToEdit as IEditableObjectCustom).CancelEdit();
            }
        }

        private void RemoveDiagramItem(IDiagramItem diagramItem)
        {
            // Remove All Connections using this item
            List<IConnectionDiagramItem> connectionsToRemove = new List<IConnectionDiagramItem>();
            foreach (IDiagramItem diag in DiagramItems)
            {
                if (diag is IConnectionDiagramItem)
                {
                    IConnectionDiagramItem connection = diag as IConnectionDiagramItem;
                    if (connection.SinkGuid == diagramItem.Guid || connection.SourceGuid == diagramItem.Guid)
                    {
                        connectionsToRemove.Add(connection);
                    }

                }
            }

            foreach (IConnectionDiagramItem connection in connectionsToRemove)
            {
                DiagramItems.Remove(connection);
            }


            // Finally remove this DiagramItem.
            DiagramItems.Remove(diagramItem);

        }
        /// <summary>
        /// Synchronise the SelectedMacro Enum with Macro names
        /// </summary>
        public void UpdateSelectedApplicationMacroEnum()
        {
            // SingleOrDefault throws if two enums share SELECTED_APP_ENUM_ID. If none exists, one
            // is created here, and creating it also inserts a default macro.
            ISoftParameterEnum spe = SoftParameterEnums.Where(p => p.Id == SoftParameter.SELECTED_APP_ENUM_ID).SingleOrDefault();
            if (spe == null)
            {
                spe = NewSoftParameterEnum(SoftParameterEnumType.ApplicationSelect);
                AddSoftParameterEnum(spe);
            }

            // Joins the macro names in Id order with the enum delimiter and trims the trailing
            // delimiter, so macros named A and B give A, delimiter, B. UpdateEnum then pushes the
            // new list to the device provider and the DUT object.
            string newEnumString = String.Empty;
            foreach(IMacro macro in ApplicationMacros.OrderBy(m => m.Id))
            {
                newEnumString += macro.Name + SoftParameterEnumDelimiter;
            }
            spe.EnumList = newEnumString.TrimEnd(SoftParameterEnumDelimiter);
            UpdateEnum(spe);
        }

        public void UpdateApplicationMacro(IMacro macroToUpdate)
        {
            // Writes the macro back at the index equal to its Id, so that rule must hold, then
            // rebuilds the name enum.
            ApplicationMacros[macroToUpdate.Id] = macroToUpdate;
            UpdateSelectedApplicationMacroEnum();
        }

        #region Soft Menu
        internal void NewSpecialMenu(ISoftMenuNew parentSoftMenu, ushort macroId, SpecialMenus specialMenu)
        {
            try
            {
                // Adds a menu whose ParameterTag is the SpecialMenus value plus 10000 and whose
                // name has underscores replaced by spaces, then a parameter child tagged with the
                // raw value. Control_Screen gives a menu "Control Screen" tagged 11352 with a
                // child "Control_Screen" tagged 1352. A null parent adds nothing, and exceptions
                // are swallowed.
                IsDirty = true;
                if (parentSoftMenu != null)
                {
                    int parentMenuId = parentSoftMenu.Id;
                    ISoftMenuNew softMenuNew = softMenuManager.NewSoftMenu(parentMenuId);

                    softMenuNew.IsParameter = false;
                    softMenuNew.ParameterTag = (int)specialMenu + 10000;
                    softMenuNew.Name = specialMenu.ToString().Replace("_", " ");
                    AddSoftMenu(parentMenuId, softMenuNew);

                    //Add the standard favourites parameter 
                    AddSoftParameterToSoftMenu((int)specialMenu, specialMenu.ToString(), softMenuNew);
                }
            }
            catch
            { }
        }
        internal void NewSoftMenu(ISoftMenuNew parentSoftMenu, ushort macroId)
        {
            try
            {
                // IsDirty is set before the menu is created because it may replace softMenuManager
                // with the one rebuilt for the modifiable copy. The menu is added only when the
                // dialog returns true.
                IsDirty = true;
                if (parentSoftMenu != null)
                {
                    int parentMenuId = parentSoftMenu.Id;
                    ISoftMenuNew softMenu = softMenuManager.NewSoftMenu(parentMenuId);

                    NewEditSoftMenuCW newEditSoftMenuCW = new NewEditSoftMenuCW();
                    newEditSoftMenuCW.DataContext = softMenu;
                    bool? result = newEditSoftMenuCW.ShowDialog();

                    if (result != null)
                    {
                        if (result.Value == true)
                        {
                            AddSoftMenu(parentMenuId, softMenu);
                        }
                    }
                }
            }
            catch
            { }
        }

        internal void AddSoftMenu(int parentMenuId, ISoftMenuNew softMenuToAdd)
        {
            //Ensure that the softmenu is added under the correct parent, as it may have been set aside as temporary because it is a copy. Temporary and newmenu's are unparented for adding to the repository/parent.
            softMenuManager.AddMenu(parentMenuId, softMenuToAdd);
            UpdateDriveCustomization();
            UpdateDiagramItemsAndToolBoxItems();
        }

        internal void DeleteSoftMenu(ISoftMenuNew softMenuToDelete, bool confirmYesNo)
        {
            try
            {
                if (softMenuToDelete != null)
                {
                    IsDirty = true;
                    // With confirmYesNo true the menu is deleted only after the user confirms. The
                    // diagram links and toolbox are refreshed in either case.
                    if (confirmYesNo == true)
                    {
                        ConfirmDialogCW rsw = new ConfirmDialogCW(softMenuToDelete.Name, Strings.DeleteAreYouSure);
                        rsw.ShowDialog();
                        if (rsw.DialogResult.Value)
                        {
                            softMenuManager.DeleteMenu(softMenuToDelete);
                            UpdateDriveCustomization();
                        }
                    }
                    else
                    {
                        softMenuManager.DeleteMenu(softMenuToDelete);
                        UpdateDriveCustomization();
                    }

                    UpdateDiagramItemsAndToolBoxItems();
                }
            }
            catch
            { }
        }

        internal void AddParameterToMenu(ISoftMenuNew parentMenu)
        {
            try
            {
                // The browser calls this delegate with the chosen node as sender. A sender that is
                // not a parameter node, such as the device root, adds nothing.
                EventHandler actionOnSelect = delegate (object s, EventArgs ev)
                {
                    IsDirty = true;
                    IParameterTreeNode parameterNode = s as IParameterTreeNode;

                    // Check that the user didn't just right click on the device root node.
                    if ((parentMenu != null) &&
                        (parameterNode != null))
                    {
                        AddSoftParameterToSoftMenu(parameterNode.ParameterTag, parameterNode.ParameterName, parentMenu);
                        parentMenu.IsExpanded = true;
                    }
                };

                this.ParameterTreeBrowser.BrowseForParameter(Strings.AddParameterToMenu, actionOnSelect);
            }
            catch
            { }
        }

        /// <summary>
        /// Create alias for this parameter by setting the overlay parameter ID in the passed in ISoftParameter
        /// </summary>
        /// <param name="parentSoftParameter"></param>
        internal void AddParameterAlias(ISoftParameter5 parentSoftParameter)
        {
            IsDirty = true;
            // Preselects the current overlay tag, or -1 when there is none. A chosen parameter
            // becomes the overlay: its tag, name, type and default are copied, and the description
            // becomes "Alias for" followed by its name.
            long currentTag = parentSoftParameter.OverlayParameterTag ?? -1;
            IParameterTreeNode selectedParameter = this.ParameterTreeBrowser.BrowseForParameter(Strings.AliasedParameterTag, currentTag);

            if (selectedParameter != null)
            {
                parentSoftParameter.OverlayParameterTag = selectedParameter.ParameterTag;
                parentSoftParameter.OverlayParameterName = selectedParameter.ParameterName;
                parentSoftParameter.OverlayParameterType = selectedParameter.ParameterType;
                parentSoftParameter.Default = selectedParameter.ParameterDefault;
                parentSoftParameter.Description = "Alias for " + selectedParameter.ParameterName;
                UpdateDriveCustomization();
                UpdateDiagramItemsAndToolBoxItems();
            }
            IsDirty = false;
        }
        /// <summary>
        /// Holds the child slot passed to the last AddParameterMultiParameter call.
        /// </summary>
        private int? index=null;
        /// <summary>
        /// Add a soft parameter for the multiparameter location at the "index" in the passed in ISoftParameter
        /// </summary>
        /// <param name="parentSoftParameter"></param>
        internal void AddParameterMultiParameter(ISoftParameter3 parentSoftParameter, int index)
        {
            try
            {
                // The browser preselects the child currently in slot index. A choice replaces that
                // slot with a new proxy built from the node's tag, name, units and type and clears
                // the description. An index outside MultiParameterChildren ends in the catch
                // before any slot changes.
                this.IsDirty = true;
                this.index = index;
                IParameterTreeNode selectedParameter = ParameterTreeBrowser.BrowseForParameter(Strings.AddMultiParameter, parentSoftParameter.MultiParameterChildren[index].Id);
                if (selectedParameter != null)
                {
                    IParameterProxy1 selectedParameterChild = new EvreZo.Common.Plugin.DriveCustomization.Models.ParameterProxy(selectedParameter.ParameterTag, selectedParameter.ParameterName, selectedParameter.ParameterUnits, selectedParameter.ParameterType);
                    if (selectedParameterChild != null) 
                    {
                        parentSoftParameter.MultiParameterChildren[index] = selectedParameterChild;
                        parentSoftParameter.Description = string.Empty;
                    }
                    
                    UpdateDriveCustomization();
                    UpdateDiagramItemsAndToolBoxItems();
                }
                this.IsDirty = false;
            }
            catch
            { }

        }


        private void AddSoftParameterToSoftMenu(long parameterTag, string parameterName, ISoftMenuNew parentSoftMenu)
        {
            // Adds a parameter entry under the given menu; the long tag is stored as int.
            ISoftMenuNew softMenuNew = softMenuManager.NewSoftMenu(parentSoftMenu.Id);
            softMenuNew.Name = parameterName;
            softMenuNew.IsParameter = true;
            softMenuNew.ParameterTag = (int)parameterTag;
            AddSoftMenu(parentSoftMenu.Id, softMenuNew);
        }
        internal void EditSoftMenu(ISoftMenuNew softMenuToEdit)
        {
            try
            {
                // BeginEdit before the dialog lets Cancel or a closed dialog restore the menu; OK
                // commits it and resyncs.
                IsDirty = true;
                (softMenuToEdit as IEditableObjectCustom).BeginEdit();
                NewEditSoftMenuCW newEditSoftMenuCW = new NewEditSoftMenuCW();
                newEditSoftMenuCW.DataContext = softMenuToEdit;
                bool? result = newEditSoftMenuCW.ShowDialog();

                if (result != null)
                {
                    if (result.Value == true)
                    {
                        (softMenuToEdit as IEditableObjectCustom).EndEdit();
                        UpdateDriveCustomization();
                        UpdateDiagramItemsAndToolBoxItems();
                    }
                    else
                    {
                        (softMenuToEdit as IEditableObjectCustom).CancelEdit();
                    }

                }
                else
                {
                    (softMenuToEdit as IEditableObjectCustom).CancelEdit();
                }
            }
            catch
            { }
        }

        internal ISoftMenuNew DuplicateSoftMenu(ISoftMenuNew selectedSoftMenu)
        {
            ISoftMenuNew softMenuDuplicate = null;
            try
            {
                // Creates a top-level copy under the same parent with the same name and view
                // level, then copies the subtree beneath it. Returns null if anything throws,
                // possibly after part of the copy has already been added.
                IsDirty = true;
                // The duplicated object needs to have a 'custom' menu as its parent also. Save it's current parent Id for recursing below.
                softMenuDuplicate = softMenuManager.NewSoftMenu(selectedSoftMenu.ParentId, 0, ((IHasViewLevel)selectedSoftMenu).ViewLevel);
                softMenuDuplicate.Name = selectedSoftMenu.Name;
                AddSoftMenu(selectedSoftMenu.ParentId, softMenuDuplicate);
                CreateDuplicateMenu(selectedSoftMenu, softMenuDuplicate);
            }
            catch
            { }
            return softMenuDuplicate;
        }
        //复制菜单
        private void CreateDuplicateMenu(ISoftMenuNew selectedSoftMenu, ISoftMenuNew softMenuDuplicate)
        {
            // Depth-first copy: each child gets a new menu under the copy with the same name,
            // IsParameter and ParameterTag, is added, and then has its own children copied under
            // it.
            IsDirty = true;
            foreach (ISoftMenuNew sm in selectedSoftMenu.Children)
            {
                ISoftMenuNew softMenuNew = softMenuManager.NewSoftMenu(softMenuDuplicate.Id);
                softMenuNew.Name = sm.Name;
                softMenuNew.IsParameter = sm.IsParameter;
                softMenuNew.ParameterTag = sm.ParameterTag;
                AddSoftMenu(softMenuDuplicate.Id, softMenuNew);
                CreateDuplicateMenu(sm, softMenuNew);
            }
        }

        #endregion

        #region Soft Parameter
        internal void EditSoftParameter(ISoftParameter6 selectedParameter)
        {
            try
            {
                // The view model edits the given parameter through the dialog and is disposed
                // afterwards; exceptions are swallowed.
                NewEditSoftParameterCW nesw = new NewEditSoftParameterCW();
                NewEditSoftParameterVM vm = new NewEditSoftParameterVM(this, selectedParameter);
                nesw.DataContext = vm;
                nesw.ShowDialog();
                vm.Dispose();
            }
            catch { }
        }

        internal ISoftParameter6 NewSoftParameter()
        {
            ISoftParameter6 result = null;
            try
            {
                // A view model built with null creates a new parameter; its SelectedParameter is
                // returned and may be null. The tree browser is reset afterwards so its next use
                // builds a fresh one.
                NewEditSoftParameterCW nesw = new NewEditSoftParameterCW();
                NewEditSoftParameterVM vm = new NewEditSoftParameterVM(this, null);
                nesw.DataContext = vm;
                nesw.ShowDialog();
                result = vm.SelectedParameter;
                vm.Dispose();
            }
            catch
            {
            }
            parameterTreeBrowser = null;
            return result;
        }
        internal ISoftParameter6 NewSoftParameter(bool isSelectedMacroParameter)
        {
            // Builds either the selected-macro parameter or an ordinary one, without a dialog. An
            // ordinary parameter gets the highest existing Id plus one and the lowest free tag in
            // the application range; with Ids 1, 2, 5 the new Id is 6. With no soft parameters it
            // gets Id 1 and SELECTED_APP_PARAMETERTAG.
            IsDirty = true;
            ISoftParameter6 newSoftParameter = new SoftParameter();
            if (isSelectedMacroParameter == true)
            {
                newSoftParameter = SoftParameter.NewSelectedMacroParameter();
            }
            else
            {
                int newId = 1;
                long newTag = SoftParameter.SELECTED_APP_PARAMETERTAG;
                if (SoftParameters.Count > 0)
                {
                    int lastId = SoftParameters.OrderBy(ob => ob.Id).ToList().Max(f => f.Id);
                    newId = lastId + 1;

                    // If no tag in the range is free, the tag stays SELECTED_APP_PARAMETERTAG.
                    List<long> availableTags = AvailableTags();
                    if (availableTags.Count > 0)
                    {
                        newTag = availableTags.FirstOrDefault();
                    }

                }

                newSoftParameter = SoftParameter.NewParameter(newId, newTag);
            }
            return newSoftParameter;
        }

        /// AvailableTags : 
/// <summary> Returns a List&lt;long&gt; of all the tags available in the range of parameter tags for SoftParameters, optionally inserting and including the existing tag, which is greater than zero. </summary>
public List<long> AvailableTags(long existingtagToInsert = 0)
        {
            // Collects the used tags, then every tag from SELECTED_APP_PARAMETERTAG to
            // LAST_AVAILABLE_APP_PARAMETERTAG that no parameter uses. A positive
            // existingtagToInsert is appended if missing, so the caller's own tag appears among
            // the choices, and the list is sorted. With no soft parameters the list is empty, even
            // for a positive existing tag.
            List<long> tags = new List<long>(); //used
            List<long> avail = new List<long>();
            long firstNewTag = SoftParameter.SELECTED_APP_PARAMETERTAG;
            if (SoftParameters.Count > 0)
            {
                long newTag = firstNewTag;
                foreach (ISoftParameter5 p in (from ob in SoftParameters.ToList() orderby ob.Tag ascending select ob)) { tags.Add(p.Tag); }
                //list of all found App and Device paramters
                for (long t = SoftParameter.SELECTED_APP_PARAMETERTAG; t <= SoftParameter.LAST_AVAILABLE_APP_PARAMETERTAG; t++)
                {// find unused tags in App param range
                    if (!tags.Contains(t)) { avail.Add(t); }//if the tag is free add to avail
                } // Now, avail List contains all unused tags in the App param range
                if (!avail.Contains(existingtagToInsert) && existingtagToInsert>0) { avail.Add(existingtagToInsert); }//optionally, add the existing tag to the avalable ones
            }
            avail.Sort();
            return avail;
        }
        internal void AddSoftParameter(ISoftParameter5 softParameterToCreate, bool addToDeviceParameters = true)
        {
            // Variable-unit parameters take their format from their unit selector, or
            // REAL_PRECISION_0 when none is found, and an empty description is filled from
            // ValuePointerOverride. With addToDeviceParameters true the parameter is also pushed
            // to the device provider and saved. The import passes false and pushes everything
            // later through RegenerateSoftParametersInDevice.
            IsDirty = true;
            if (softParameterToCreate != null)
            {
                if (softParameterToCreate.IsVariableUnits == true)
                {
                    try
                    {
                        ISoftParameterUnitSelector unitSelector = GetSoftParameterUnitSelector(softParameterToCreate.SoftParameterUnitSelectorId);
                        softParameterToCreate.Format = (unitSelector == null) ? ValueFormat.REAL_PRECISION_0 : unitSelector.BaseFormat;
                    }
                    catch { }
                }


                if (String.IsNullOrEmpty(softParameterToCreate.Description))
                {
                    softParameterToCreate.Description = softParameterToCreate.ValuePointerOverride;
                }

                this.SoftParameters.Add(softParameterToCreate);
                if (addToDeviceParameters)
                {
                    if (deviceParameterSetProvider is IManageSoftParameters)
                    {
                        ISoftParameterEnum enumToUse = SoftParameterEnums.Where(p => p.Id == softParameterToCreate.EnumId).SingleOrDefault();
                        if (enumToUse != null)
                        {
                            (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameterEnum(enumToUse); //This should not be required, but is being used to ensure that the Enum exists beforew the sofparameter is added - otherwise the software parameter will have an Empty Enum
                        }
                        (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameter(softParameterToCreate);
                        if (enumToUse != null)
                        {
                            (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameterEnum(enumToUse); //This should not be required, but is being used to ensure that the Enum exists before the sofparameter is added
                        }
                        deviceParameterSetProvider.Save();
                    }
                    UpdateDriveCustomization();
                }
            }
        }

        internal void UpdateSoftParameter(ISoftParameter softParameterToUpdate, long originalTag)
        {
            // The device entry is removed by the original tag because the parameter's tag may have
            // changed. The parameter is then added again with its enum present, and the soft menu
            // manager is told about the original tag.
            IsDirty = true;
            if (deviceParameterSetProvider is IManageSoftParameters)
            {
                (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameter(originalTag);

                ISoftParameterEnum enumToUse = SoftParameterEnums.Where(p => p.Id == softParameterToUpdate.EnumId).SingleOrDefault();
                if (enumToUse != null)
                {
                    (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameterEnum(enumToUse);
                }
                (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameter(softParameterToUpdate);
                if (enumToUse != null)
                {
                    (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameterEnum(enumToUse);
                }
                deviceParameterSetProvider.Save();
            }

            softMenuManager.UpdateSoftMenuForSoftParameter(softParameterToUpdate, originalTag);

            UpdateDriveCustomization();
        }

        internal void DeleteSoftParameter(ISoftParameter selectedParameter)
        {
            // After confirmation, the parameter is removed from the collection and the device,
            // then the menus that refer to it are deleted. IsDirty is set even when the user
            // cancels.
            IsDirty = true;
            ConfirmDialogCW rsw = new ConfirmDialogCW(selectedParameter.Name, Strings.DeleteAreYouSure);
            rsw.ShowDialog();
            if (rsw.DialogResult.Value)
            {
                DeleteSoftParameter(selectedParameter, false);

                softMenuManager.DeleteSoftMenusForParameter(selectedParameter);
                UpdateDriveCustomization();
            }
        }

        public void DeleteSoftParameter(ISoftParameter softParameterToDelete, bool removeElreviaParameterOnly)
        {
            // With removeElreviaParameterOnly true the collection entry stays and only the device
            // entry is removed by tag; RemoveRepository relies on this while iterating
            // SoftParameters.
            IsDirty = true;
            if (softParameterToDelete != null)
            {
                if (removeElreviaParameterOnly == false)
                {
                    this.SoftParameters.Remove(softParameterToDelete);
                }
                if (deviceParameterSetProvider is IManageSoftParameters)
                {
                    (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameter(softParameterToDelete.Tag);
                }
            }
        }

        #endregion

        #region SoftParameterEnums
        internal ISoftParameterEnum GotoSoftParameterEnumPage()
        {
            ISoftParameterEnum result = null;
            try
            {
                // Opens the enum list in a popup and returns the enum selected there on OK. A null
                // dialog result lands in the catch, and the result stays null.
                IsDirty = true;
                PopupCW popupCW = new PopupCW("Edit/Modify Enums", false);
                SoftParameterEnumsVM vm = new SoftParameterEnumsVM(this);
                popupCW.DataContext = vm;
                if (popupCW.ShowDialog().Value == true)
                {
                    result = vm.SelectedParameterEnum;
                }
                vm.Dispose();
            }
            catch
            { }

            return result;
        }
        /// <summary>
        /// Create a new SoftParameterEnum Instance.
        /// </summary>
        /// <returns>New SoftParameterEnum Instance or null.</returns>
        /// <remarks>Must be accompanied by a call to Add, to add it to the collection of SoftParameterEnums.</remarks>
        internal ISoftParameterEnum NewSoftParameterEnum()
        {
            try
            {
                // Proposes a Normal enum, lets the user edit it and adds it only on OK; returns
                // null otherwise.
                IsDirty = true;
                ISoftParameterEnum newEnum = NewSoftParameterEnum(SoftParameterEnumType.Normal);
                NewEditSoftParameterEnumCW newEditSoftParameterEnumCW = new NewEditSoftParameterEnumCW();
                newEditSoftParameterEnumCW.DataContext = newEnum;
                bool? result = newEditSoftParameterEnumCW.ShowDialog();
                if (result != null)
                {
                    if (result == true)
                    {
                        AddSoftParameterEnum(newEnum);
                        return newEnum;
                    }
                }
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// Normal enums are user-made. ApplicationSelect is the enum that lists the application
        /// macro names.
        /// </summary>
        internal enum SoftParameterEnumType
        {
            Normal = 0,
            ApplicationSelect = 1,
        }
        /// <summary>
        /// Create a new SoftParameterEnum Instance.
        /// </summary>
        /// <param name="softParameterEnumType">SoftParameterEnumType.Normal or .ApplicationSelect</param>
        /// <returns>New populated SoftParameterEnum Instance.</returns>
        /// <remarks>Must be accompanied by a call to Add, to add it to the collection of SoftParameterEnums.</remarks>
        internal ISoftParameterEnum NewSoftParameterEnum(SoftParameterEnumType softParameterEnumType = SoftParameterEnumType.Normal)
        {
            // A call without arguments binds to the parameterless dialog overload, so this method
            // is reached only with an explicit type. Normal gives the highest Id plus one, the
            // name "Enum" with that Id and two sample entries; with Ids 1 and 3 the new enum is
            // Enum4. ApplicationSelect inserts a default macro and returns the fixed, undeletable
            // enum holding that macro's name.
            IsDirty = true;
            ISoftParameterEnum newEnum = new SoftParameterEnum();
            newEnum.EnumGuid = Guid.NewGuid();
            if (softParameterEnumType == SoftParameterEnumType.Normal)
            {
                int newId = 1;
                if (SoftParameterEnums.Count > 0)
                {
                    int lastId = SoftParameterEnums.OrderBy(ob => ob.Id).ToList().Max(f => f.Id);
                    newId = lastId + 1;
                }
                newEnum.Id = newId;
                newEnum.CanUserDelete = true;//uses this default
                newEnum.Name = "Enum" + newId.ToString();
                newEnum.EnumList = "One" + SoftParameterEnumDelimiter.ToString() + "Two";
            }
            else if (softParameterEnumType == SoftParameterEnumType.ApplicationSelect)
            {
                //To get here SelectedMacro ApplicationMacros.Count = O, so add one default macro and an enum
                IMacro newMacro = GetNewMacro();
                newMacro.Name = "Default Application";
                // Inserted at the index equal to its Id so Id keeps matching position; GetNewMacro
                // gives 0 on an empty list.
                ApplicationMacros.Insert(newMacro.Id, newMacro);
                newEnum.Id = SoftParameter.SELECTED_APP_ENUM_ID;
                newEnum.CanUserDelete = false;//not user deletable.
                newEnum.Name = "AvailableApps";
                newEnum.EnumList = newMacro.Name;
            }


            return newEnum;
        }

        /// <summary>
        /// Add a SoftParameterEnum to the collection of SoftParameterEnums.
        /// </summary>
        /// <param name="enumToCreate">SoftParameterEnum instance to add.</param>
        /// <returns>SoftParameterEnum instance that was added or null.</returns>
        internal ISoftParameterEnum AddSoftParameterEnum(ISoftParameterEnum enumToCreate)
        {
            // Adds the enum to the collection, creates or updates its DUT object and resyncs the
            // menus. The enum is not pushed to the device provider here.
            IsDirty = true;
            SoftParameterEnums.Add(enumToCreate);
            softParameterEnumDutManager.UpdateParameterEnumDUTObject(driveCustomization, enumToCreate);
            UpdateDriveCustomization();
            return enumToCreate;
        }

        internal void DeleteEnum(ISoftParameterEnum enumToDelete, bool removeElreviaObjectOnly)
        {
            try
            {
                // Removes the enum's project object from the primary project when one exists,
                // ignoring errors. Unless removeElreviaObjectOnly is true, the collection entry is
                // removed as well.
                IsDirty = true;
                if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, enumToDelete.EnumGuid) == true)
                {
                    SystemInstances.ObjectMgr.RemoveObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, enumToDelete.EnumGuid);
                }
            }
            catch { }

            if (enumToDelete != null)
            {
                if (removeElreviaObjectOnly == false)
                {
                    SoftParameterEnums.Remove(enumToDelete);
                }
            }
            UpdateDriveCustomization();
        }

        internal void EditSoftParameterEnum(ISoftParameterEnum selectedParameterEnum)
        {
            try
            {
                IsDirty = true;
                (selectedParameterEnum as IEditableObjectCustom).BeginEdit();
                NewEditSoftParameterEnumCW newEditSoftParameterEnumCW = new NewEditSoftParameterEnumCW();
                newEditSoftParameterEnumCW.DataContext = selectedParameterEnum;
                bool? result = newEditSoftParameterEnumCW.ShowDialog();
                if (result != null)
                {
                    if (result.Value == true)
                    {   
                        // UpdateEnum runs before EndEdit, pushing the edited list to the device
                        // and the DUT object while the edit is still open.
                        UpdateEnum(selectedParameterEnum);                        
                        (selectedParameterEnum as IEditableObjectCustom).EndEdit();
                    }
                    else //if (result == false) means Cancel pressed
                    {
                        (selectedParameterEnum as IEditableObjectCustom).CancelEdit();
                    }
                }
                else //if (result == null) means Cancel pressed
                {
                    (selectedParameterEnum as IEditableObjectCustom).CancelEdit();
                }
            }
            catch
            { }
        }

        internal void DeleteSoftParameterEnum(ISoftParameterEnum softParameterEnumToDelete)
        {
            try
            {
                IsDirty = true;
                // Enums with CanUserDelete false, such as the ApplicationSelect enum, are skipped
                // without a prompt.
                if (softParameterEnumToDelete != null && softParameterEnumToDelete.CanUserDelete)
                {
                    ConfirmDialogCW rsw = new ConfirmDialogCW(softParameterEnumToDelete.Name, Strings.DeleteAreYouSure);
                    rsw.ShowDialog();
                    if (rsw.DialogResult.Value)
                    {
                        DeleteEnum(softParameterEnumToDelete, false);
                    }
                }
            }
            catch
            { }
        }

        internal void UpdateEnum(ISoftParameterEnum softParameterEnumToUpdate)
        {
            // Re-registers every soft parameter that uses this enum. They are removed from the
            // device, the enum is added, they are added back so they pick up the new list, and the
            // enum is removed again before saving. The provider must implement
            // IManageSoftParameters.
            IsDirty = true;
            foreach (ISoftParameter p in this.SoftParameters.Where(p => p.EnumId == softParameterEnumToUpdate.Id))
            {
                (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameter(p.Tag);
            }
            (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameterEnum(softParameterEnumToUpdate);

            foreach (ISoftParameter p in this.SoftParameters.Where(p => p.EnumId == softParameterEnumToUpdate.Id))
            {
                (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameter(p);
            }
            (deviceParameterSetProvider as IManageSoftParameters).RemoveSoftParameterEnum(softParameterEnumToUpdate);
            deviceParameterSetProvider.Save();
            softParameterEnumDutManager.UpdateParameterEnumDUTObject(driveCustomization, softParameterEnumToUpdate);
            UpdateDriveCustomization();

        }

        public ISoftParameterEnum GetEnum(int? id)
        {
            // Returns null when no enum has the Id, including when id is null; throws if two enums
            // share it.
            ISoftParameterEnum spe = SoftParameterEnums.Where(p => p.Id == id).SingleOrDefault();
            return spe;
        }
        #endregion

        public ISoftParameterUnitSelector AddSoftParameterUnitSelector(ISoftParameterUnitSelector unitSelectorToAdd)
        {
            // A null selector is ignored and returned as null.
            IsDirty = true;
            if (unitSelectorToAdd != null)
            {
                SoftParameterUnitSelectors.Add(unitSelectorToAdd);
                UpdateDriveCustomization();
            }
            return unitSelectorToAdd;
        }

        internal ISoftParameterUnitSelector CreateExampleTemperatureSelector()
        {
            // Builds a sample selector with °C as its base and two extra units. Read expressions
            // turn a base value var1 into the unit, and write expressions turn a unit value var2
            // back. For example, 100 °C reads as 212 °F, and writing 212 °F gives (212 − 32) / 9 ×
            // 5 = 100 °C; 25 °C reads as 298.15 K.
            IsDirty = true;
            ISoftParameterUnitSelector sune = this.NewSoftParameterUnitSelector("Temperature Selector Example");
            sune.BaseFormat = ValueFormat.REAL_PRECISION_2;
            sune.BaseUnits = "°C";//"\u00B0C";//|   = (Unicode U+00B0) = 176
            ISoftParameterUnit unit = null;
            // NewSoftParameterUnitSelector already adds a first unit, which is reused here; the
            // else branch only runs if no unit is present.
            if (sune.SoftParameterUnits.Count > 0)
            {
                unit = sune.SoftParameterUnits[0];
            }
            else
            {
                unit = sune.NewUnit();
            }
            unit.Format = ValueFormat.REAL_PRECISION_2;
            unit.Units = "°F"; //"\u00B0F";//= °F  (Unicode U+00B0) = 176
            unit.WriteExpression = "(var2 - 32) / 9*5";
            unit.ReadExpression = "(var1* 9/5) + 32";
            ISoftParameterUnit kelvinUnit = sune.NewUnit();
            kelvinUnit.Format = ValueFormat.REAL_PRECISION_0;
            kelvinUnit.Units = "K";
            kelvinUnit.WriteExpression = "var2 - 273.15";
            kelvinUnit.ReadExpression = "var1 + 273.15";
            UpdateDriveCustomization();
            return sune;
        }

        public void DeleteSoftParameterUnitSelector(ISoftParameterUnitSelector unitSelectorToDelete)
        {
            if (unitSelectorToDelete != null)
            {
                IsDirty = true;
                SoftParameterUnitSelectors.Remove(unitSelectorToDelete);
                UpdateDriveCustomization();
            }
        }
        public ISoftParameterUnitSelector GetSoftParameterUnitSelector(int? id)
        {
            // Returns null when no selector has the Id, including when id is null; throws if two
            // selectors share it.
            ISoftParameterUnitSelector spus = SoftParameterUnitSelectors.Where(p => p.Id == id).SingleOrDefault();
            return spus;
        }

        internal void RemoveSoftParameterUnitSelector(ISoftParameterUnitSelector softParameterUnitSelectorToRemove)
        {
            try
            {
                // Prompts before deleting; a null selector does nothing.
                if (softParameterUnitSelectorToRemove != null)
                {
                    IsDirty = true;
                    ConfirmDialogCW rsw = new ConfirmDialogCW(softParameterUnitSelectorToRemove.Name, Strings.DeleteAreYouSure);
                    rsw.ShowDialog();
                    if (rsw.DialogResult.Value)
                    {
                        DeleteSoftParameterUnitSelector(softParameterUnitSelectorToRemove);
                    }
                    softParameterUnitSelectorToRemove = null;
                }
            }
            catch
            { }
        }

        internal ISoftParameterUnitSelector NewSoftParameterUnitSelector(string name = null)
        {
            try
            {
                // The Id is the highest existing Id plus one, or 1 when the collection is empty,
                // and the name defaults to "UnitSelector" followed by that Id. The selector gets a
                // default select-variable name and one unit and is added to the collection
                // directly, without a menu resync. Returns null if anything throws.
                IsDirty = true;
                ISoftParameterUnitSelector un = new SoftParameterUnitSelector();
                int newId = 1;
                if (SoftParameterUnitSelectors.Count > 0)
                {
                    int lastId = SoftParameterUnitSelectors.OrderBy(ob => ob.Id).ToList().Max(f => f.Id);
                    newId = lastId + 1;

                }
                un.Id = newId;
                if (String.IsNullOrEmpty(name))
                {
                    un.Name = "UnitSelector" + un.Id.ToString();
                }
                else
                {
                    un.Name = name;
                }

                un.Description = "";
                un.UnitsSelect = "Unit_Selector_Variable";
                un.NewUnit();
                SoftParameterUnitSelectors.Add(un);
                return un;
            }
            catch
            {
                return null;
            }
        }

        internal void UpdateSoftParameterUnitSelector(ISoftParameterUnitSelector softParameterUnitSelector)
        {
            UpdateDriveCustomization();
        }

        internal void CheckUnitSelector(ISoftParameterUnitSelector selectedSoftParameterUnitSelector)
        {
            // Resolves UnitsSelect as a variable of this application. The selector is flagged with
            // an error message when the variable is not found and cleared otherwise; a null
            // selector is ignored.
            if (selectedSoftParameterUnitSelector != null)
            {
                string comment = String.Empty;
                string errorMessage = String.Empty;
                bool isGvlnLocal = false;
                SignatureVariableHelper signatureHelper = new SignatureVariableHelper(ApplicationGuid);
                IVariable variable = signatureHelper.GetVariable(selectedSoftParameterUnitSelector.UnitsSelect, out isGvlnLocal, out comment, out errorMessage);
                if (variable == null)
                {
                    selectedSoftParameterUnitSelector.HasError = true;
                    selectedSoftParameterUnitSelector.ErrorMessage = "Variable '" + selectedSoftParameterUnitSelector.UnitsSelect + "' not found";
                }
                else
                {
                    selectedSoftParameterUnitSelector.HasError = false;
                    selectedSoftParameterUnitSelector.ErrorMessage = String.Empty;
                }
            }
        }

        public void RegenerateSoftParametersInDevice()
        {
            // Remove All existing manageDevice SoftParameters

            (deviceParameterSetProvider as IManageSoftParameters).RemoveAllSoftParameters();
            foreach (ISoftParameter sp in this.SoftParameters.OrderBy(p => p.Tag))
            {
                ISoftParameterEnum enumToUse = GetEnum(sp.EnumId);
                if (enumToUse != null)
                {
                    (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameterEnum(enumToUse);
                    deviceParameterSetProvider.Save();
                }
                (deviceParameterSetProvider as IManageSoftParameters).AddSoftParameter(sp);//gets enum from paramsetprovider
            }
            deviceParameterSetProvider.Save();
        }
        /// <summary>
        /// Clear the Repository - nice for testing if you want to start over on a script
        /// </summary>
        public void RemoveRepository()
        {
            //remove all system SoftParameterEnums and unit selectors
            //remove all non-system SoftParameters - the rest should be under various conditions from application menus
            foreach (ISoftParameterEnum e in SoftParameterEnums)
            {
                // Both loops pass true, so the collections stay intact while they are being
                // iterated; only the enum project objects and the device parameters are removed.
                DeleteEnum(e, true);
            }

            foreach (ISoftParameter p in this.SoftParameters)
            { 
                DeleteSoftParameter(p, true);
            }
        }

        public void ExportRepository()
        {
            // Wraps the whole drive customization and serializes it to an XML file the user picks,
            // "Repository.xml" by default. FileMode.Create overwrites an existing file, and write
            // errors are swallowed.
            DriveCustomizationSerializationWrapper wrapper = new DriveCustomizationSerializationWrapper(driveCustomization);
            XmlSerializer x = XmlSerializer.FromTypes(new Type[] { typeof(DriveCustomizationSerializationWrapper) })[0];

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.RestoreDirectory = true;
            dlg.FileName = "Repository.xml";

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                try
                {
                    using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        x.Serialize(fileStream, wrapper);
                    }
                }
                catch { }
            }
        }

        public void ImportRepository()
        {
            // Deserializes a file written by ExportRepository and replaces the current content
            // with it. Any error, including an unreadable file, ends in the catch before
            // OnImportRepository is raised.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.RestoreDirectory = true;
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                try
                {
                    XmlSerializer x = XmlSerializer.FromTypes(new Type[] { typeof(DriveCustomizationSerializationWrapper) })[0];
                    using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Open))
                    {
                        DriveCustomizationSerializationWrapper wrapper = x.Deserialize(fileStream) as DriveCustomizationSerializationWrapper;
                        PopulateFromRepositoryWrapper(wrapper);
                    }
                    OnImportRepository?.Invoke(this, new EventArgs());
                }
                catch { }
            }
        }

        private void PopulateFromRepositoryWrapper(DriveCustomizationSerializationWrapper wrapper)
        {
            // Replaces all content in dependency order. Everything is cleared and the flags are
            // copied. Macros are added without touching the enum, then enums are added. Parameters
            // are added without device updates and then pushed all at once. Menus are added and
            // initialised, diagram items are copied, and unit selectors are rebuilt.
            IsDirty = true;
            driveCustomization.ApplicationMacros.Clear();
            driveCustomization.SoftParameterEnums.Clear();
            driveCustomization.SoftParameters.Clear();
            driveCustomization.SoftParameterUnitSelectors.Clear();
            driveCustomization.SoftMenusLinkedList.Clear();
            driveCustomization.DiagramItems.Clear();
            softMenuManager.HierarchicalMenuAllApplications.Clear();
            diagramGraphSources.Clear();

            // IsCustomGkpWizard and IsCustomTopMenu mark the editor dirty; the three view flags
            // after them are written straight through.
            IsCustomGkpWizard = wrapper.IsCustomGkpWizard;
            IsCustomTopMenu = wrapper.IsCustomTopMenu;
            IsGridVisible = wrapper.IsGridVisible;
            IsPanMode = wrapper.IsPanMode;
            IsSnapToGrid = wrapper.IsSnapToGrid;

            foreach (Macro mw in wrapper.ApplicationMacros)
            {
                AddMacro(mw, false);
            }

            foreach (SoftParameterEnum spew in wrapper.SoftParameterEnums)
            {
                //Prepare for movement from "AvailableMacros" to "AvailableApps"
                if(spew.Name == "AvailableMacros")
                {
                    spew.Name = "AvailableApps";
                }
                AddSoftParameterEnum(spew);
            }

            foreach (EvreZo.Common.Plugin.DriveCustomization.Models.SoftParameter spw in wrapper.SoftParameters)
            {
                //prepopulate multipch parameters here to avoid screwing the parameter reading in AddSoftParameter
                try
                {
                    // Multi-parameter children are read from a '#'-separated tag string, and only
                    // the first two entries are used, so "12#34" gives child tags 12 and 34. A tag
                    // in the application range takes its name and units from the imported
                    // parameter with that tag; any other tag uses the device data element. A parse
                    // error skips the rest of this parameter without stopping the import.
                    if (spw.IsMultiParameter == true && !String.IsNullOrEmpty(spw.MultiParameterChildrenString) && spw.MultiParameterChildren != null)
                    {
                        string[] children = spw.MultiParameterChildrenString.Split('#');
                        if (children.Length > 1)//should ba at least 2
                        {
                            for (int i = 0; i < 2; i++) //max of 2 child tags - however, we must ensure at least 2 because ctor created possibly only 1 child
                            {
                                int tag = Int32.Parse(children[i]);//children[i] is a string
                                spw.MultiParameterChildren[i].Id = tag;
                                if (tag >= SoftParameter.SELECTED_APP_PARAMETERTAG && tag <= SoftParameter.LAST_AVAILABLE_APP_PARAMETERTAG)
                                {//app param
                                    SoftParameter spapp = wrapper.SoftParameters.Where(t => t.Tag == tag).FirstOrDefault();
                                    if (spapp != null) { spw.MultiParameterChildren[i].Name = spapp.Name; spw.MultiParameterChildren[i].ValuePreview = "XXXXX " + spapp.Units; }//"Child" param
                                }
                                else
                                {//device param
                                 //get rest - a default with valuepreview like the App param works OK as picked up in the Bindings
                                    IDataElementNode result = DeviceParameterSetProvider.GetDataElement(tag);
                                    if (result != null) { spw.MultiParameterChildren[i].Name = result.VisibleName; spw.MultiParameterChildren[i].ValuePreview = "XXXXX " + result.Unit; }
                                }
                            }
                        }
                    }
                }
                catch { }
                // Passes false because the device is updated for all parameters at once by
                // RegenerateSoftParametersInDevice below.
                AddSoftParameter(spw, false);
            }

            RegenerateSoftParametersInDevice();

            foreach (SoftMenuNew sm in wrapper.SoftMenusInternal)
            {
                // Populate Softmenus Instead
                softMenuManager.AddMenu(sm.ParentId, sm);
            }
            // Initialize runs once, after every imported menu has been added.
            softMenuManager.Initialize();

            foreach (IDisposable disposable in diagramGraphSources.Values)
            {
                disposable.Dispose();
            }

            foreach (DiagramItem item in wrapper.DiagramItems)
            {
                // The imported mask dictionary is copied into the item's SoftMenuValidity before
                // the item is added; the cast needs it to be a Dictionary<SoftMenuType, ushort>.
                item.SoftMenuValidity.ValidityMaskDictionary = (Dictionary<SoftMenuType, ushort>)item.ValidityMaskDictionary;
                driveCustomization.DiagramItems.Add(item);
            }

            foreach (EvreZo.Common.Plugin.DriveCustomization.Models.SoftParameterUnitSelector spw in wrapper.SoftParameterUnitSelectors)
            {
                // Each selector is rebuilt field by field. Each of its units is created with
                // NewUnitNoAdd and then added explicitly to the new selector.
                EvreZo.Common.Plugin.DriveCustomization.Models.SoftParameterUnitSelector un = new EvreZo.Common.Plugin.DriveCustomization.Models.SoftParameterUnitSelector();
                un.BaseFormat = spw.BaseFormat;
                un.BaseUnits = spw.BaseUnits;
                un.Description = spw.Description;
                un.Id = spw.Id;
                un.Name = spw.Name;
                un.UnitsSelect = spw.UnitsSelect;

                foreach (Models.SoftParameterUnit spu in spw.SoftParameterUnitsInternal)
                {
                    ISoftParameterUnit newUnit = un.NewUnitNoAdd();
                    newUnit.Format = spu.Format;
                    newUnit.Units = spu.Units;
                    newUnit.WriteExpression = spu.WriteExpression;
                    newUnit.ReadExpression = spu.ReadExpression;
                    newUnit.Id = spu.Id;
                    newUnit.Name = spu.Name;
                    newUnit.ReadFunctionGuid = spu.ReadFunctionGuid;
                    newUnit.ReadFunctionName = spu.ReadFunctionName;
                    newUnit.ReadVarName = spu.ReadVarName;
                    newUnit.SampleData = spu.SampleData;
                    newUnit.WriteFunctionGuid = spu.WriteFunctionGuid;
                    newUnit.WriteFunctionName = spu.WriteFunctionName;
                    newUnit.WriteVarName = spu.WriteVarName;
                    un.SoftParameterUnits.Add(newUnit);
                }
                AddSoftParameterUnitSelector(un);
            }
            UpdateDriveCustomization();
            UpdateDiagramItemsAndToolBoxItems();
        }

        public bool IsGridVisible
        {
            get
            {
                // These three view flags pass straight to driveCustomization and, unlike the
                // IsCustom flags, do not mark the editor dirty.
                return this.driveCustomization.IsGridVisible;
            }
            set
            {
                this.driveCustomization.IsGridVisible = value;
            }
        }

        public bool IsPanMode
        {
            get
            {
                return driveCustomization.IsPanMode;
            }
            set
            {
                driveCustomization.IsPanMode = value;
            }
        }

        public bool IsSnapToGrid
        {
            get
            {
                return driveCustomization.IsSnapToGrid;
            }
            set
            {
                driveCustomization.IsSnapToGrid = value;
            }
        }

        private void RemoveFolders()
        {
            try
            {
                //Remove the two special DriveCustomization folders if they exist, so that they are regenerated from the original collections.
                //Confirm that this DriveCustomizationEditor instance has a valid object associated
                if (driveCustomization != null)
                {
                    if (driveCustomization.MetaObject != null)
                    {
                        // Removes the two peer folders of the drive-customization object in the
                        // primary project when they exist; any error is swallowed.
                        int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                        ISVNode peerObject = ElreviaObjectHelper.GetPeerFolder(driveCustomization.MetaObject.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATIONTYPES_FOLDERNAME, projectHandle);
                        if (peerObject != null)
                        {
                            peerObject.Remove();
                        }
                        ISVNode unitConvertersFolder = ElreviaObjectHelper.GetPeerFolder(driveCustomization.MetaObject.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATION_UNITCONVERTERS_FOLDERNAME, projectHandle);
                        if (unitConvertersFolder != null)
                        {
                            unitConvertersFolder.Remove();
                        }
                    }
                }
            }
            catch
            { }
        }
        #region IDisposable Members
        /// <summary>
        /// DisplsoableObject public interface
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// DisposableObject pattern implementation
        /// </summary>
        /// <param name="disposing">Whether the current invocation is part of a manual Dispose call</param>
        private void Dispose(bool disposing)
        {
            try
            {
                ((ILanguageModelManager22)SystemInstances.LanguageModelMgr).AfterClearAll -= OnlineMgr_AfterClearAll;
                SystemInstances.LanguageModelMgr.BeforeClearAll -= LanguageModelMgr_BeforeClearAll;
                SystemInstances.LanguageModelMgr.AfterCompile -= LanguageModelMgr_AfterCompile;
                SystemInstances.OnlineMgr.BeforeApplicationLogin -= OnlineMgr_BeforeApplicationLogin;
                SystemInstances.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
                common.AC30Common_AfterLazyLibraryLoaded -= Common_AC30Common_AfterLazyLibraryLoaded;

                if (pages != null)
                {
                    for (int i = pages.Count() - 1; i >= 0; i--) { pages.ToList().RemoveAt(i); }
                }

                if (mainWpfPage != null)
                {
                    mainWpfPage.Dispose();
                    mainWpfPage = null;
                }

                if (mainVM != null)
                {
                    mainVM.Dispose();
                    mainVM = null;
                }

                if (driveCustomization != null)
                {
                    ((IDisposable)driveCustomization).Dispose();
                    driveCustomization = null;
                }

                if (softMenuManager != null)
                {
                    softMenuManager.Dispose();
                    softMenuManager = null;
                }

                deviceParameterSetProvider = null;
                parameterTreeBrowser = null;

                if (this.metaObject != null)
                {
                    if (!this.metaObject.IsToModify)
                    {
                        this.metaObject = null;
                    }
                    else
                    {
                        this.ObjectManager.SetObject(this.metaObject, true, this.Editor);
                        this.metaObject = null;
                    }
                }
            }
            catch { }
        }
        #endregion


        #region Local enums/Constants

        /// <summary>
        /// NewSpecialMenu uses these values as the child parameter tag and, plus 10000, as the
        /// menu's own tag.
        /// </summary>
        public enum SpecialMenus
        {
            Control_Screen = 1352,
            Favourites = 1188
        }
        #endregion
        #endregion
    }
}
