/*
 * Lets the user browse libraries by repository location and install, uninstall, export, inspect or
 * find them. On load the browser control is initialized, the location combo box is filled with
 * every repository plus the shared all-repositories entry, and button states are computed.
 * Changing the combo selection sets the browser's repository filter, which is null for the all
 * entry. Each browser selection change and location change re-runs UpdateControlStates so that the
 * buttons match the selection. Install and uninstall wrap their work in BeginCompoundOperation and
 * EndCompoundOperation calls on the library manager and then update the browser's selection or
 * view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
	public class LibraryRepositoryDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Constant key passed to the browser control's Initialize each time the dialog loads.
        /// </summary>
        private static readonly Guid GUID_PERSISTENCYKEY = new Guid("{8F340C70-313E-461c-839C-E3AFBA0E4902}");

        private System.Windows.Forms.ComboBox _locationComboBox;
        private System.Windows.Forms.Button _editLocationsButton;
        private System.Windows.Forms.Button _installButton;
        private System.Windows.Forms.Button _uninstallButton;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.Button _detailsButton;
        private System.Windows.Forms.Button _dependenciesButton;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Label _locationPathLabel;
        private System.Windows.Forms.Label _divider2;
        private System.Windows.Forms.Label _divider;
        private LibraryBrowserControl _browser;
        private System.Windows.Forms.Button _libraryProfilesButton;
        private System.Windows.Forms.Button _findButton;
        private Button _exportButton;
        private System.ComponentModel.Container components;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LibraryRepositoryDialog()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Designer components are disposed only on an explicit dispose; the base class disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The browser must be initialized before RefillLocations, because setting the combo
            // selection raises SelectedIndexChanged, and that handler calls SetRepositoryFilter on
            // the browser.
            _browser.Initialize(false, false, GUID_PERSISTENCYKEY, null, null);

            this.RefillLocations();
            this.UpdateControlStates();
        }
        private void RefillLocations()
        {
            // Remembered so that a refill keeps the user's location; on first load nothing is
            // selected, so the first item is chosen instead.
            IManagedLibraryRepository oldSelection = _locationComboBox.SelectedItem as IManagedLibraryRepository;

            try
            {
                _locationComboBox.BeginUpdate();
                _locationComboBox.Items.Clear();

                IManagedLibraryRepository[] repositories = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
                System.Diagnostics.Debug.Assert(repositories != null);
                foreach (IManagedLibraryRepository repository in repositories)
                {
                    _locationComboBox.Items.Add(repository);
                }
                // The all-repositories entry is appended last, so item 0 is a real repository
                // whenever the manager returns any.
                _locationComboBox.Items.Add(AllManagedLibrariesRepository.Singleton);
            }
            finally
            {
                // EndUpdate sits in finally so the combo box resumes drawing even if fetching
                // repositories throws. For example, on first load with repositories A and B the
                // items are A, B, All, nothing was selected before, and A becomes the selection.
                _locationComboBox.EndUpdate();

                if (oldSelection == null && _locationComboBox.Items.Count > 0)
                {
                    oldSelection = ((IManagedLibraryRepository)_locationComboBox.Items[0]);
                }
                if (oldSelection != null)
                {
                    _locationComboBox.SelectedItem = oldSelection;
                }
            }
        }
        private void UpdateControlStates()
        {
            IManagedLibraryRepository selectedRepository = SelectedRepository;
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            this.GetSelectedLibraries(out libraries, out repositories);

            // Install needs a concrete target, so it is off for the all entry, and uninstall
            // additionally needs at least one selected library. Export, details and dependencies
            // each act on exactly one library.
            _installButton.Enabled = selectedRepository != null && selectedRepository != AllManagedLibrariesRepository.Singleton;
            _uninstallButton.Enabled = selectedRepository != null && selectedRepository != AllManagedLibrariesRepository.Singleton && libraries.Length > 0;
            _exportButton.Enabled = libraries.Length == 1;
            _detailsButton.Enabled = libraries.Length == 1;
            _dependenciesButton.Enabled = libraries.Length == 1;
            if (selectedRepository != null && selectedRepository != AllManagedLibrariesRepository.Singleton)
            {
                // Shows the normalized root folder of a concrete repository in parentheses; the
                // all entry and no selection clear the label.
                _locationPathLabel.Text = "(" + Common.NormalizePath(selectedRepository.RootFolder) + ")";
            }
            else
            {
                _locationPathLabel.Text = string.Empty;
            }

            // The manager is cast to IManagedLibraryManager5 on every call; without a profile
            // manager the profiles button is hidden, and nothing here shows it again.
            IManagedLibraryManager5 manager = (IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr;
            if (manager.LibraryProfileMgr == null)
            {
                _libraryProfilesButton.Visible = false;
            }
        }

        private IManagedLibraryRepository SelectedRepository
        {
            get { return _locationComboBox.SelectedItem as IManagedLibraryRepository; }
            // Falls back to the first item when the value is null or not among the items, so the
            // combo is not left without a selection while it holds items.
            set
            {
                _locationComboBox.SelectedItem = value;
                if (_locationComboBox.SelectedItem == null && _locationComboBox.Items.Count > 0)
                {
                    _locationComboBox.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// The two arrays are parallel: repositories[i] is the repository holding libraries[i].
        /// </summary>
        private void GetSelectedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories)
        {
            _browser.GetSelectedLibraries(out libraries, out repositories);
        }
        private void DisplayDetails()
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            this.GetSelectedLibraries(out libraries, out repositories);
            // Reached only through the details button, which UpdateControlStates enables only when
            // exactly one library is selected.
            System.Diagnostics.Debug.Assert(libraries.Length == 1 && repositories.Length == 1);
            ManagedLibraryDetailsDialog dlg = new ManagedLibraryDetailsDialog();
            dlg.Initialize(libraries[0], repositories[0], Guid.Empty);
            dlg.ShowDialog(this);
        }
        private void DisplayDependencies()
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            this.GetSelectedLibraries(out libraries, out repositories);
            System.Diagnostics.Debug.Assert(libraries.Length == 1 && repositories.Length == 1);
            // When a library has no dependencies, an information message is shown instead of the
            // dependencies dialog.
            if (libraries[0].Dependencies.Length == 0)
            {
                string noDep = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoDependencies");
                APEnvironment.Engine.MessageService.Information(noDep);
            }
            else
            {
                ManagedLibraryDependenciesDialog dlg = new ManagedLibraryDependenciesDialog();
                dlg.Initialize(libraries[0]);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Wraps the converting install so that a failure shows its message and yields null, which
        /// the install loop treats as nothing installed. An exception with an empty message is
        /// dropped without a message box.
        /// </summary>
        private IManagedLibrary ConvertAndInstallLibrary(IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid)
        {
            try
            {
                return LibraryUIServices.Singleton.ConvertAndInstallLibrary(this, repos, stPath, converterFactoryGuid);
            }
            catch (Exception e)
            {
                if (e.Message != null && e.Message != string.Empty)
                {
                    APEnvironment.Engine.MessageService.Error(e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// This method is called from the constructor to initialize the Form's components.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryRepositoryDialog));
            this._browser = new LibraryBrowserControl();
            this._editLocationsButton = new System.Windows.Forms.Button();
            this._locationComboBox = new System.Windows.Forms.ComboBox();
            this._installButton = new System.Windows.Forms.Button();
            this._uninstallButton = new System.Windows.Forms.Button();
            this._locationLabel = new System.Windows.Forms.Label();
            this._detailsButton = new System.Windows.Forms.Button();
            this._divider2 = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._dependenciesButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this._locationPathLabel = new System.Windows.Forms.Label();
            this._libraryProfilesButton = new System.Windows.Forms.Button();
            this._findButton = new System.Windows.Forms.Button();
            this._exportButton = new System.Windows.Forms.Button();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._browser);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _browser
            // 
            resources.ApplyResources(this._browser, "_browser");
            this._browser.Name = "_browser";
            this._browser.SelectionChanged += new System.EventHandler(this._browser_SelectionChanged);
            // 
            // _editLocationsButton
            // 
            resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
            this._editLocationsButton.Name = "_editLocationsButton";
            this._editLocationsButton.Click += new System.EventHandler(this.OnEditLocationsButtonClick);
            // 
            // _locationComboBox
            // 
            resources.ApplyResources(this._locationComboBox, "_locationComboBox");
            this._locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._locationComboBox.Name = "_locationComboBox";
            this._locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.Click += new System.EventHandler(this.OnInstallButtonClick);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new System.EventHandler(this.OnUninstallButtonClick);
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // _divider2
            // 
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider2.Name = "_divider2";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _dependenciesButton
            // 
            resources.ApplyResources(this._dependenciesButton, "_dependenciesButton");
            this._dependenciesButton.Name = "_dependenciesButton";
            this._dependenciesButton.Click += new System.EventHandler(this.OnDependenciesButtonClick);
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _locationPathLabel
            // 
            resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
            this._locationPathLabel.Name = "_locationPathLabel";
            this._locationPathLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLocationPathLabelPaint);
            // 
            // _libraryProfilesButton
            // 
            resources.ApplyResources(this._libraryProfilesButton, "_libraryProfilesButton");
            this._libraryProfilesButton.Name = "_libraryProfilesButton";
            this._libraryProfilesButton.UseVisualStyleBackColor = true;
            this._libraryProfilesButton.Click += new System.EventHandler(this._libraryProfilesButton_Click);
            // 
            // _findButton
            // 
            resources.ApplyResources(this._findButton, "_findButton");
            this._findButton.Name = "_findButton";
            this._findButton.Click += new System.EventHandler(this._findButton_Click);
            // 
            // _exportButton
            // 
            resources.ApplyResources(this._exportButton, "_exportButton");
            this._exportButton.Name = "_exportButton";
            this._exportButton.Click += new System.EventHandler(this.OnExportButtonClick);
            // 
            // LibraryRepositoryDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._exportButton);
            this.Controls.Add(this._findButton);
            this.Controls.Add(this._libraryProfilesButton);
            this.Controls.Add(groupBox1);
            this.Controls.Add(this._locationPathLabel);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._dependenciesButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._locationComboBox);
            this.Controls.Add(this._editLocationsButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryRepositoryDialog";
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void OnLocationComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Every item in the combo is a repository, so the direct cast holds; the all entry and
            // no selection both mean no filter.
            IManagedLibraryRepository repository = (IManagedLibraryRepository)_locationComboBox.SelectedItem;
            if (repository == null || repository == AllManagedLibrariesRepository.Singleton)
            {
                _browser.SetRepositoryFilter(null);
            }
            else
            {
                _browser.SetRepositoryFilter(repository);
            }
            this.UpdateControlStates();
        }

        private void OnInstallButtonClick(object sender, System.EventArgs e)
        {
            Guid guidConverter;
            // A null result means the user cancelled. A Guid.Empty converter means the files are
            // installed directly, and any other value routes each file through
            // ConvertAndInstallLibrary.
            string[] files = Common.SelectLibrariesToInstall(this, out guidConverter);
			if (files != null)
			{
                LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();
                LList<IManagedLibraryRepository> repositories = new LList<IManagedLibraryRepository>();

                Debug.Assert(SelectedRepository != null && SelectedRepository != AllManagedLibrariesRepository.Singleton);
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // One compound operation brackets the whole batch; the matching End call is in
                    // finally so it runs even if something outside the per-file catch throws.
                    APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(SelectedRepository);
                    foreach (string stFile in files)
                    {
                        // A failing file is reported as "path:\r\nmessage" and the loop continues
                        // with the next file.
                        try
                        {
                            IManagedLibrary theLibrary = null;


                            if (guidConverter == Guid.Empty)
                            {
                                theLibrary = APEnvironment.ManagedLibraryMgr.InstallLibrary(SelectedRepository, stFile, true);
                            }
                            else
                            {
                                theLibrary = ConvertAndInstallLibrary(SelectedRepository, stFile, guidConverter);
                            }

                            // Null results, such as a conversion failure that was already
                            // reported, are left out of the new selection.
                            if (theLibrary != null)
                            {
                                libraries.Add(theLibrary);
                                repositories.Add(SelectedRepository);
                            }
                        }
                        catch (Exception exc)
                        {
                            string message = string.Format("{0}:\r\n{1}", stFile, exc.Message);
                            APEnvironment.Engine.MessageService.Error(message);
                        }
                    }
                }
                finally
                {
                    APEnvironment.ManagedLibraryMgr.EndCompoundOperation(SelectedRepository);
                    // Selects whatever was installed, with a matching repository list, and runs
                    // even when that list is empty.
                    _browser.SetSelectedLibraries(libraries.ToArray(), repositories.ToArray(), true);
                    Cursor.Current = Cursors.Default;
                }
			}
            // Focus returns to the browser also when the user cancelled the file selection.
            _browser.Focus();
        }

        private void OnUninstallButtonClick(object sender, System.EventArgs e)
        {
            Debug.Assert(SelectedRepository != null && SelectedRepository != AllManagedLibrariesRepository.Singleton);
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            _browser.GetSelectedLibraries(out libraries, out repositories);
            Debug.Assert(libraries.Length == repositories.Length);
            // The prompt text is singular for one library and plural otherwise; any answer but Yes
            // leaves before a compound operation begins.
            if (APEnvironment.Engine.MessageService.Prompt(libraries.Length == 1 ? Strings.DeleteLibraryPrompt : Strings.DeleteLibrariesPrompt, PromptChoice.YesNo, PromptResult.Yes)
                != PromptResult.Yes)
            {
                return;
            }
            // One Begin call is made per selected library, so a repository can be begun several
            // times. The End loop below walks the same array, which keeps the calls paired: two
            // libraries from repository A give Begin(A) twice and End(A) twice.
            foreach (IManagedLibraryRepository repository in repositories)
            {
                APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(repository);
            }
            for (int i = 0; i < libraries.Length; i++)
            {
                IManagedLibrary library = libraries[i];
                IManagedLibraryRepository repository = repositories[i];
                try
                {
                    Cursor = Cursors.WaitCursor;
                    APEnvironment.ManagedLibraryMgr.UninstallLibrary(repository, library);
                }
                catch (Exception exc)
                {
                    string name;
                    // Reading the display name is guarded; if it throws, the name is empty and the
                    // message is the exception text alone.
                    try { name = library.DisplayName; } catch { name = string.Empty; };
                    string message = name.Length == 0 ? exc.Message : string.Format("{0}:\r\n{1}", name, exc.Message);
                    APEnvironment.Engine.MessageService.Error(message);
                    continue;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            foreach (IManagedLibraryRepository repository in repositories)
            {
                APEnvironment.ManagedLibraryMgr.EndCompoundOperation(repository);
            }
            _browser.Update();
            _browser.Focus();
        }

        private void OnDetailsButtonClick(object sender, System.EventArgs e)
        {
            DisplayDetails();
        }

        private void OnDependenciesButtonClick(object sender, System.EventArgs e)
        {
            DisplayDependencies();
        }

        private void OnEditLocationsButtonClick(object sender, System.EventArgs e)
        {
            // Captured before the edit dialog so it can be restored afterwards. If that repository
            // was removed, the SelectedRepository setter falls back to the first item.
            IManagedLibraryRepository selectedRepository = SelectedRepository;

            EditRepositoryLocationsDialog dlg = new EditRepositoryLocationsDialog();
            dlg.ShowDialog(this);
            RefillLocations();
            // The browser is told that the set of repositories may have changed after the combo
            // has been rebuilt.
            _browser.AddedOrRemovedLibraryRepository();

            SelectedRepository = selectedRepository;
        }

        private void _browser_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _libraryProfilesButton_Click(object sender, EventArgs e)
        {
            LibraryProfilesDialog dlg = new LibraryProfilesDialog();
            dlg.ShowDialog(this);
        }

        private void _findButton_Click(object sender, EventArgs e)
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            _browser.GetDisplayedLibraries(out libraries, out repositories);
            // The hash set collapses libraries that share a display name, for example the same
            // library found in several repositories, into one filter entry.
            LHashSet<string> names = new LHashSet<string>();
            foreach (IManagedLibrary library in libraries)
            {
                names.Add(library.DisplayName);
            }

            FindLibraryDialog2 dlg = new FindLibraryDialog2();
            string[] filter = new string[names.Count];
            names.CopyTo(filter);
            dlg.LibraryFilter = filter;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                string displayName = dlg.SelectedLibrary;
                if (displayName != null)
                {
                    IManagedLibraryRepository repository;
                    // The chosen display name is resolved back to one library and its repository;
                    // the browser selection changes only when both are found.
                    IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out repository);
                    if (library != null && repository != null)
                    {
                        _browser.SetSelectedLibraries(new IManagedLibrary[] { library }, new IManagedLibraryRepository[] { repository }, true);
                    }
                }
            }
        }
        private void OnLocationPathLabelPaint(object sender, PaintEventArgs e)
        {
            // Custom painting fills the background and then draws the text with PathEllipsis, so a
            // long root folder is shortened in the middle rather than cut off at the end.
            Label label = (Label)sender;

            using (Brush b = new SolidBrush(label.BackColor))
            {
                e.Graphics.FillRectangle(b, label.ClientRectangle);
            }

            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, label.Text, label.Font, label.ClientRectangle, label.ForeColor, TextFormatFlags.PathEllipsis);
        }

        private void OnExportButtonClick(object sender, System.EventArgs e)
        {
            IManagedLibrary[] libraries;
            IManagedLibraryRepository[] repositories;
            _browser.GetSelectedLibraries(out libraries, out repositories);
            Debug.Assert(libraries.Length == repositories.Length);
            // Export is enabled only for exactly one selected library, so the first element is
            // that library.
            IManagedLibrary library = libraries.FirstOrDefault();
            Debug.Assert(library != null);

            LibraryUIServices.Singleton.ExportLibrary(this, library);
        }
    }
}
