/*
 * Shows version selection controls from several providers, one per tab, and applies the user's
 * choices to the project environment. One of the two Initialize overloads must run first. Each
 * overload loads the provider lists, builds tab pages in a TabControl hosted in _panel, remembers
 * which tab belongs to the library provider, and calls InitControls when at least one tab exists.
 * Its return value tells the caller whether there is anything to show. The OK button calls
 * SaveControls, which saves every tab's control and leaves the library tab until last; if a
 * manager was passed in, it raises begin and end stage events on it. SetAllToNewestVersion asks
 * every control to move its items to the newest versions and reports what changed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// Class <see cref="VersionCompatibilityDialog"/> is a Windows Form Dialog.
    /// It shows the version discrepancy of a ELREVIA project compared to the project environment.
    /// Also provided for correction and installation of missing items. 
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_environment.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public partial class VersionCompatibilityDialog : Form
    {
        #region fields
        /// <summary>
        /// If this field is true, the dialog is initialized only with tabpages which contain items with new available versions or items that are missing in the project environment            
        /// </summary>
        private bool _bAutomaticCheck;

        /// <summary>
        /// tab control which holds one tabpage per version selection control provider
        /// </summary>
        private TabControl _tabs = new TabControl();

        /// <summary>
        /// field needed to save the index of the tabpage which contains the library controls
        /// </summary>
        private int _nIndexOfLibraryProvider = -1;

        /// <summary>
        /// standard version selection control providers for items for which the compatiblity can be checked during a automatic update
        /// </summary>
        private List<Guid> _standardProviderGuids = new List<Guid>();

        /// <summary>
        /// custom version selction providers
        /// </summary>
        private List<IVersionSelectionControlProvider> _customProviders = new List<IVersionSelectionControlProvider>();

        /// <summary>
        /// Manager that receives stage begin and end events during SaveControls. It may be null,
        /// and then every stage event is skipped while the saving itself still runs.
        /// </summary>
        private VersionCompatibilityManager _mgrOrNull;
        #endregion

        /// <summary>
        /// default constructor, created by VS designer
        /// </summary>
        public VersionCompatibilityDialog()
        {
            // Builds the buttons, panel and check box only. The tab control is added to _panel
            // later, and only if an Initialize overload produced at least one tab.
            InitializeComponent();
        }

        /// <summary>
        /// Load the providers from the project enviroment 
        /// </summary>
        private void LoadVersionSelectionProviders()
        {
            // The five standard provider GUIDs serve two purposes: they filter the custom
            // providers below, and the public Initialize creates one tab per standard provider in
            // this order, so the library provider's page is built first.
            _standardProviderGuids.Add(APEnvironment.LibManVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.LMMVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.DeviceVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.VisuVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.VisuStylesVersionSelectionControlProviderTypeGuid);
            // Custom providers are every provider returned by the environment whose type GUID is
            // not one of the five standard ones. This keeps a standard provider from appearing
            // twice when both lists are turned into tabs.
            _customProviders = APEnvironment
                .CreateVersionSelectionControlProviders()
                .Where(provider => 
                    !_standardProviderGuids.Contains(TypeGuidAttribute.FromObject(provider).Guid))
                .ToList();
        }
        
        /// <summary>
        /// Flag-driven overload. Only the providers named by the Force flags or by CustomsOnly are
        /// considered, and a provider gets a tab only if its control reports a new version.
        /// _bAutomaticCheck is not set here, so on a fresh instance it stays false and InitControls
        /// saves all editors first.
        /// </summary>
        internal bool Initialize(VersionUpdateFlags flags, VersionCompatibilityManager mgr)
        {
            // The check box starts unchecked. Any flag branch that adds a provider turns it on.
            _cbCheckForUpdatesOnLoad.Checked = false;
            bool bNewVersionAvailable = false;
            _mgrOrNull = mgr;

            // Must run before the CustomsOnly branch, because it fills _customProviders.
            LoadVersionSelectionProviders();
            List<IVersionSelectionControlProvider> selctedProviders = new List<IVersionSelectionControlProvider>();
            IVersionSelectionControlProvider libraryProvider = null;

            #region Choose which providers should be added to the dialog
            // Handle VersionUpdateFlags.Force***.
            // The LMM provider is added without a null check.
            // If a non-null provider is returned, it is added and the
            //  check box for updates on load is checked.

            try
            {
                // Each flag is tested by masking, so combined flags such as ForceLMMRefresh |
                // ForceDeviceRefresh select both branches. Only this LMM creation is wrapped in
                // try/catch, and a failure here is written to Debug only.
                if ((flags & VersionUpdateFlags.ForceLMMRefresh) == VersionUpdateFlags.ForceLMMRefresh)
                {
                    selctedProviders.Add(APEnvironment.CreateLMMVersionSelectionControlProvider());
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Failed to create the LMM Version Selection Control: " + e.Message);
            }


            // Library
            if ((flags & VersionUpdateFlags.ForceLibraryRefresh) == VersionUpdateFlags.ForceLibraryRefresh)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateLibManVersionSelectionControlProvider();
                if (provider != null)
                {
                    selctedProviders.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                    // Kept so that the loop below can record which tab index holds the library
                    // controls.
                    libraryProvider = provider;
                }
            }

            // Visu; Visu Styles
            if ((flags & VersionUpdateFlags.ForceVisuRefresh) == VersionUpdateFlags.ForceVisuRefresh)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateVisuVersionSelectionControlProvider();
                if (provider != null)
                {
                    selctedProviders.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }
            if ((flags & VersionUpdateFlags.ForceVisuStylesRefresh) == VersionUpdateFlags.ForceVisuStylesRefresh)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateVisuStylesVersionSelectionControlProvider();
                if (provider != null)
                {
                    selctedProviders.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }

            // Device
            if ((flags & VersionUpdateFlags.ForceDeviceRefresh) == VersionUpdateFlags.ForceDeviceRefresh)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateDeviceVersionSelectionControlProvider();
                if (provider != null)
                {
                    selctedProviders.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }

            // Custom providers
            if ((flags & VersionUpdateFlags.CustomsOnly) == VersionUpdateFlags.CustomsOnly)
            {
                // Adds every custom provider and checks the box, even when the custom list is
                // empty.
                selctedProviders.AddRange(_customProviders);
                _cbCheckForUpdatesOnLoad.Checked = true;
            }
            #endregion


            // Create tab pages for providers that report action is required to take 
            foreach (IVersionSelectionControlProvider provider in selctedProviders)
            {
                try
                {
                    // The control is cast with 'as', so a control that does not implement
                    // IVersionSelectionControl is skipped without any message.
                    IVersionSelectionControl versionSelectionControl = provider.GetControl() as IVersionSelectionControl;

                    // If the control was created by the provider, we only need to check if new versions are
                    // available.
                    if ((versionSelectionControl != null) && versionSelectionControl.NewVersionAvailable(true))
                    {
                        TabPage page = new TabPage(provider.ProviderName);
                        page.Controls.Add((Control)versionSelectionControl);
                        _tabs.TabPages.Add(page);
                        // Right after the Add, Count - 1 is this page's index. Example: when the
                        // LMM page is already at index 0, the library page gets index 1.
                        if (provider == libraryProvider)
                            _nIndexOfLibraryProvider = _tabs.TabPages.Count - 1;

                        bNewVersionAvailable = true;
                    }
                }
                catch (Exception e)
                {
                    // Without SkipErrorMessages, each failing provider produces its own error
                    // message. Either way the loop continues with the next provider.
                    if ((flags & VersionUpdateFlags.SkipErrorMessages) != VersionUpdateFlags.SkipErrorMessages)
                    {
                        string msg = string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName);
                        APEnvironment.Engine.MessageService.Error(msg + " " + e.Message);
                    }
                }   
            }

            // When no tab was added, the tab control is never placed in _panel and the caller
            // receives false.
            if (bNewVersionAvailable)
            {
                _tabs.Dock = DockStyle.Fill;
                _panel.Controls.Add(_tabs);

                InitControls();
            }
            return bNewVersionAvailable;
        }

        /// <summary>
        /// Initializes VersionCompatibilityDialog.
        /// </summary>
        /// <param name="bAutomaticCheck">if true, only tabpages with new available versions are shown</param>
        /// <param name="mgr"></param>
        /// <returns></returns>
        public bool Initialize(bool bAutomaticCheck, VersionCompatibilityManager mgr)
        {
            // Public overload. With bAutomaticCheck it keeps only pages whose controls report new
            // versions; otherwise it shows every provider that could be created.
            _bAutomaticCheck = bAutomaticCheck;
            _mgrOrNull = mgr;
            // The check box starts from the stored option, and SaveControls writes its state back.
            _cbCheckForUpdatesOnLoad.Checked = OptionsHelper.CheckForAllUpdatesOnLoad;

            List<TabPage> tabPages = new List<TabPage>();
            TabPage libraryPage = null;

            LoadVersionSelectionProviders();

            // TryCreateVersionSelectionControlProvider may return null, and that GUID is then
            // skipped. Failures for standard providers are only written to Debug, while failures
            // for custom providers below go to the message service.
            for (int i = 0; i < _standardProviderGuids.Count; ++i)
            {
                try
                {
                    IVersionSelectionControlProvider provider = APEnvironment.TryCreateVersionSelectionControlProvider(_standardProviderGuids[i]);
                    if (provider != null)
                    {
                        TabPage page = new TabPage(provider.ProviderName);
                        // The control is added whatever its type. Filtering by
                        // IVersionSelectionControl happens later, and only in automatic mode.
                        page.Controls.Add((Control)provider.GetControl());
                        tabPages.Add(page);

                        // save the index of the library provider
                        if (_standardProviderGuids[i] == APEnvironment.LibManVersionSelectionControlProviderTypeGuid)
                        {
                            // The page is remembered; its tab index is taken once the tabs are filled.
                            libraryPage = page;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Failed to create version provider " + _standardProviderGuids[i] + ": " + e.Message);
                }
            }

            // Custom pages are appended after the standard ones, so the tab order is the standard
            // GUID order followed by the custom providers.
            foreach (IVersionSelectionControlProvider provider in _customProviders)
            {
                try
                {
                    TabPage page = new TabPage(provider.ProviderName);
                    page.Controls.Add((Control)provider.GetControl());
                    tabPages.Add(page);
                }
                catch (Exception e)
                {
                    string msg = string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName);
                    APEnvironment.Engine.MessageService.Error(msg + " " + e.Message);
                }
            }

            // NewVersionAvailable is called with true, the same argument the flag-driven overload
            // uses. A page that throws during the check is left out and the failure is logged to
            // Debug.
            if (bAutomaticCheck)
            {
                foreach (TabPage page in tabPages)
                {
                    // Each page built above holds exactly the provider's control, so Controls[0]
                    // is it. A control without IVersionSelectionControl gets no tab.
                    try
                    {
                        IVersionSelectionControl versionSelectionControl = page.Controls[0] as IVersionSelectionControl;
                        if (versionSelectionControl != null && versionSelectionControl.NewVersionAvailable(true))
                        {
                            _tabs.TabPages.Add(page);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("Failed to check version provider " + page.Text + ": " + e.Message);
                    }
                }
            }
            else
            {
                // Non-automatic mode adds every page, including pages whose control does not
                // implement IVersionSelectionControl. Such pages are ignored by InitControls,
                // SaveControls and SetAllToNewestVersion.
                foreach (TabPage page in tabPages)
                {
                    _tabs.TabPages.Add(page);
                }
            }

            // The index is looked up after filtering because skipped pages shift the positions of
            // the rest. Example: in automatic mode, if the library page reports no new version it
            // is never added, IndexOf returns -1, and SaveControls has no tab to defer.
            _nIndexOfLibraryProvider = libraryPage != null ? _tabs.TabPages.IndexOf(libraryPage) : -1;

            if (_tabs.TabPages.Count > 0)
            {
                _tabs.Dock = DockStyle.Fill;
                _panel.Controls.Add(_tabs);

                InitControls();

                // True means the dialog has at least one tab to show.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Editors are saved before any control's Initialize runs. Each IVersionSelectionControl on
        /// each tab is then initialized in tab order.
        /// </summary>
        internal void InitControls()
        {
            if (!_bAutomaticCheck)
            {
                // The initialize methods log messages, because the file was changed after the initialization, 
                // the next saving should not log messages again and this would take a long time, if there are 
                // many IVersionSelection controls
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            }
            foreach (object page in _tabs.TabPages)
            {
                foreach (Control control in ((TabPage)page).Controls)
                {
                    if (control is IVersionSelectionControl)
                    {
                        ((IVersionSelectionControl)control).Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Every input is disabled first, so the user cannot start a second save or cancel while
        /// SaveControls runs synchronously on the UI thread. The designer sets DialogResult OK on
        /// this button.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _okButton.Enabled = false;
            _cancelButton.Enabled = false;
            _btSetAllToNewestVersion.Enabled = false;
            _cbCheckForUpdatesOnLoad.Enabled = false;
            _panel.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;

            SaveControls();

            Cursor.Current = Cursors.Default;

            Close();
        }

        /// <summary>
        /// Writes the check box option first, then saves each tab's controls in tab order,
        /// collecting every failure into one message instead of stopping. The library tab is
        /// skipped in the loop and saved afterwards.
        /// </summary>
        internal void SaveControls()
        {
            OptionsHelper.CheckForAllUpdatesOnLoad = _cbCheckForUpdatesOnLoad.Checked;

            // The message starts as the header text only. At the end it is compared with the
            // header to find out whether any failure line was appended.
            string message = Strings.ErrorSavingTheFollowingItems;

            try
            {
                // Starts as true, so the deferred library block runs only when the loop actually
                // skipped the library tab.
                bool bLibraryManagerSaved = true;
                if (_mgrOrNull != null)
                    _mgrOrNull.RaiseBeginStage(UpdateEnvironmentStage.Overall);
                for (int i = 0; i < _tabs.TabPages.Count; ++i)
                {
                    // Library manager is always saved at the end, because at the library providers is the control for the outdated library 
                    // managers and this is normally only triggert by a library update.
                    if (i == _nIndexOfLibraryProvider)
                    {
                        bLibraryManagerSaved = false;
                        continue;
                    }
                    foreach (Control control in _tabs.TabPages[i].Controls)
                    {
                        // Errors serves as the "no stage" value. Only LMM and device controls get
                        // their own stage events; other controls, such as visu, save inside the
                        // Overall stage alone.
                        UpdateEnvironmentStage stage = UpdateEnvironmentStage.Errors;
                        if (control is IVersionSelectionControl)
                        {
                            try
                            {
                                // Only IVersionSelectionControl2 exposes the Provider GUID, and
                                // stage detection is skipped entirely when there is no manager.
                                if (_mgrOrNull != null && control is IVersionSelectionControl2)
                                {
                                    if (( (IVersionSelectionControl2)control ).Provider == APEnvironment.LMMVersionSelectionControlProviderTypeGuid)
                                        stage = UpdateEnvironmentStage.LMMs;
                                    else if( ((IVersionSelectionControl2)control ).Provider == APEnvironment.DeviceVersionSelectionControlProviderTypeGuid )
                                        stage = UpdateEnvironmentStage.Devices;

                                    if (stage != UpdateEnvironmentStage.Errors)
                                        _mgrOrNull.RaiseBeginStage(stage);
                                }

                                ((IVersionSelectionControl)control).Save();
                            }
                            catch (Exception e)
                            {
                                // Line breaks in the exception text are replaced by spaces, so
                                // each failure stays on one line such as "Devices: reason text".
                                message += "\r\n" + _tabs.TabPages[i].Text + ": " + e.Message.Replace("\r\n", " ");
                            }
                            finally
                            {
                                // Raised in finally, so every stage that was begun is also ended,
                                // even when Save throws.
                                if (_mgrOrNull != null && stage != UpdateEnvironmentStage.Errors)
                                    _mgrOrNull.RaiseEndStage(stage);
                            }
                        }
                    }
                }
                // The bounds check protects against an index that does not match the current tab
                // count.
                if (!bLibraryManagerSaved && _nIndexOfLibraryProvider > -1 && _nIndexOfLibraryProvider < _tabs.TabPages.Count)
                {
                    foreach (Control control in _tabs.TabPages[_nIndexOfLibraryProvider].Controls)
                    {
                        if (control is IVersionSelectionControl)
                        {
                            try
                            {
                                if (_mgrOrNull != null)
                                    _mgrOrNull.RaiseBeginStage(UpdateEnvironmentStage.Libraries);

                                ((IVersionSelectionControl)control).Save();
                                // The break below stops after the first control on the library
                                // page that saves successfully. If a control throws, its error is
                                // appended and the next control on that page is tried.
                                bLibraryManagerSaved = true;
                                break;
                            }
                            catch (Exception e)
                            {
                                message += "\r\n" + _tabs.TabPages[_nIndexOfLibraryProvider].Text + ": " + e.Message.Replace("\r\n", " ");
                            }
                            finally
                            {
                                if (_mgrOrNull != null)
                                    _mgrOrNull.RaiseEndStage(UpdateEnvironmentStage.Libraries);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Overall is always ended, even if an exception escapes the loops above.
                if (_mgrOrNull != null)
                    _mgrOrNull.RaiseEndStage(UpdateEnvironmentStage.Overall);
            }

            // The error box appears only when at least one failure line was added after the
            // header.
            if (message != Strings.ErrorSavingTheFollowingItems)
            {
                APEnvironment.Engine.Frame.MessageService.Error(message);
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void _btSetAllToNewestVersion_Click(object sender, EventArgs e)
        {
            SetAllToNewestVersion(false);
        }

        /// <summary>
        /// Each control returns a dictionary of changed items, with keys mapped to values and shown
        /// as "key -&gt; value". A null result means that control changed nothing. With bSilent the
        /// summary goes to Debug instead of a message box.
        /// </summary>
        internal void SetAllToNewestVersion(bool bSilent)
        {
            string message = Strings.UsingNewestVersions + "\r\n";

            bool bChange = false;
            foreach (TabPage page in _tabs.TabPages)
            {
                foreach (Control control in page.Controls)
                {
                    if (control is IVersionSelectionControl)
                    {
                        Dictionary<string, string> changedItems = ((IVersionSelectionControl)control).SetAllItemsToNewestVersion();
                        if (changedItems != null)
                        {
                            bChange = true;
                            int i = 0;
                            message += "\r\n" + page.Text + "\r\n  ";
                            foreach (KeyValuePair<string, string> pair in changedItems)
                            {
                                ++i;
                                // At most ten entries are listed per control. Example: with 15
                                // changed items, items 1 to 10 are listed, the 11th is replaced by
                                // "..." and the loop stops.
                                if (i > 10)
                                {
                                    message += "...\r\n  ";
                                    break;
                                }
                                message += pair.Key + " -> " + pair.Value + "\r\n  ";
                            }
                        }
                    }
                }
            }

            // Non-silent calls, such as the button handler, show either the list of changes or the
            // no-changes text to the user.
            if (!bSilent)
            {
                if (bChange)
                {
                    APEnvironment.Engine.Frame.MessageService.Information(message);
                }
                else
                {
                    APEnvironment.Engine.Frame.MessageService.Information(Strings.NoChanges);
                }
            }
            else
            {
                if (bChange)
                {
                    Debug.Write("[Project Environment] " + message + "\r\n");
                }
                else
                {
                    Debug.WriteLine("[Project Environment] " + Strings.NoChanges + "\r\n");
                }
            }
        }
    }
}
