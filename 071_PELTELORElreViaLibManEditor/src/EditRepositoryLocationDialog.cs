/*
 * Collects a repository root folder and name from the user, either blank for a new repository or
 * seeded from an existing one. Initialize stores the starting values and must run before the
 * dialog is shown, because OnLoad copies them into the text boxes. After loading, every text
 * change runs UpdateControlStates. It writes the normalized location and trimmed name back into
 * the fields, and enables OK only for a rooted location and a non-empty name that no other
 * repository already uses. Callers read ReposLocation and ReposName after an OK result.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using  PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// This dialog is used to add or modify a repository in the library manager configuration.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    public class EditRepositoryLocationDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button _locationBrowseButton;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.TextBox _locationTextBox;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The repository being edited, or null when adding. It is compared by reference so that
        /// the repository does not count as its own duplicate.
        /// </summary>
        private IManagedLibraryRepository _repository;
        /// <summary>
        /// Before OnLoad this holds the starting value; after it, the normalized text of the
        /// location box.
        /// </summary>
        private string _stLocation;
        private string _stName;

        /// <summary>
        /// Guards UpdateControlStates until both boxes are filled. Without it, setting the location
        /// text in OnLoad fires TextChanged, reads the still-empty name box and overwrites _stName
        /// before it reaches the screen.
        /// </summary>
        private bool _bLoaded;


        /// <summary>
        /// Creates a new instance of this dialog.
        /// </summary>
        public EditRepositoryLocationDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initializes this dialog.
        /// </summary>
        /// <param name="repository">
        /// The managed library repository that is to be edited or null if a new
        /// repository is to be added. </param>
        public void Initialize(IManagedLibraryRepository repository)
        {
            // A null argument selects add mode, with both fields starting empty.
            if(repository != null)
            {
                _stLocation = repository.RootFolder;
                _stName = repository.Name;
            }
            else
            {
                _stLocation = string.Empty;
                _stName = string.Empty;
            }

            _repository = repository;
        }


        /// <summary>
        /// The location of the repository after the dialog has finished with the <see
        /// cref="System.Windows.Forms.DialogResult.OK"/> result.
        /// </summary>
        public string ReposLocation
        {
            get { return _stLocation; }
        }


        /// <summary>
        /// The name of the repository after the dialog has finished with the <see
        /// cref="System.Windows.Forms.DialogResult.OK"/> result.
        /// </summary>
        public string ReposName
        {
            get { return _stName; }
        }


        /// <summary>Handler for the <see cref="OnLoad"/> event.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each assignment fires TextChanged, but _bLoaded is still false, so the fields are
            // not overwritten here.
            _locationTextBox.Text = _stLocation;
            _nameTextBox.Text = _stName;

            // Validation starts only now, and one explicit pass sets the initial OK state.
            _bLoaded = true;
            UpdateControlStates();
        }


        /// <summary>
        /// Updates the enabled states of all controls.
        /// </summary>
        private void UpdateControlStates()
        {
            if(!_bLoaded)
            {
                return;
            }

            bool bIsPathRooted;
            // NormalizePath also reports through bIsPathRooted whether the path is rooted, so a
            // relative path such as "libs" keeps OK disabled.
            _stLocation = Common.NormalizePath(_locationTextBox.Text, out bIsPathRooted);
            _stName = _nameTextBox.Text.Trim();

            bool bLocationValid = (_stLocation != null && _stLocation.Length > 0) && bIsPathRooted;
            bool bNameValid  = (_stName != null) && (_stName.Length > 0);

            // Both lookups fetch and scan the whole repository list on every keystroke.
            IManagedLibraryRepository reposLocation = FindRepositoryByLocation(_stLocation);
            IManagedLibraryRepository reposName = FindRepositoryByName(_stName);

            // A match with the repository being edited is not a duplicate, so unchanged values
            // still allow OK. In add mode _repository is null, so any match counts as a duplicate.
            bool bLocationDuplicate = ((reposLocation != null) && ! object.ReferenceEquals(reposLocation, _repository));
            bool bNameDuplicate = ((reposName != null) && ! object.ReferenceEquals(reposName, _repository));
            // OK carries DialogResult.OK and is the AcceptButton, so disabling it is the only gate
            // on accepting the input, Enter key included.
            _okButton.Enabled = bLocationValid && bNameValid && !bLocationDuplicate && !bNameDuplicate;
        }


        /// <summary>
        /// Attempts to find the managed library repository with the specified location.
        /// </summary>
        /// <param name="stLocation">
        /// The location of the managed library repository to find. </param>
        /// <returns>
        /// The repository or null if no repository was found. </returns>
        private IManagedLibraryRepository FindRepositoryByLocation(string stLocation)
        {
            IManagedLibraryManager libraryMgr = APEnvironment.ManagedLibraryMgr;
            IManagedLibraryRepository[] allRepositories = libraryMgr.GetAllRepositories();
            Debug.Assert(allRepositories != null);

            foreach(IManagedLibraryRepository repos in allRepositories)
            {
                // Both paths are normalized and compared ordinally ignoring case, so paths that
                // differ only in letter case match.
                if(String.Compare(Common.NormalizePath(stLocation), Common.NormalizePath(repos.RootFolder), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repos;
                }
            }
            return null;
        }


        /// <summary>
        /// Attempts to find the managed library repository with the specified name.
        /// </summary>
        /// <param name="stName">
        /// The name of the managed library repository to find. </param>
        /// <returns>
        /// The repository or null if no repository was found. </returns>
        private IManagedLibraryRepository FindRepositoryByName(string stName)
        {
            IManagedLibraryManager libraryMgr = APEnvironment.ManagedLibraryMgr;
            IManagedLibraryRepository[] allRepositories = libraryMgr.GetAllRepositories();
            Debug.Assert(allRepositories != null);

            foreach(IManagedLibraryRepository repos in allRepositories)
            {
                // Names are trimmed and compared ignoring case, so "Lib " and "lib" are treated as
                // the same name.
                if(String.Compare(stName.Trim(), repos.Name.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repos;
                }
            }
            return null;
        }



        /// <summary>Releases the resources used by this dialog.</summary>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal are the designer components released; base.Dispose runs in
            // both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }



        #region Windows Form Designer generated code
        /// <summary>Initializes this dialog.</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationDialog));
            this._locationBrowseButton = new System.Windows.Forms.Button();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._locationTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._locationLabel = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // _locationBrowseButton
            // 
            this._locationBrowseButton.AccessibleDescription = null;
            this._locationBrowseButton.AccessibleName = null;
            resources.ApplyResources(this._locationBrowseButton, "_locationBrowseButton");
            this._locationBrowseButton.BackgroundImage = null;
            this._locationBrowseButton.Font = null;
            this._locationBrowseButton.Name = "_locationBrowseButton";
            this._locationBrowseButton.Click += new System.EventHandler(this.OnLocationBrowseButtonClick);
            // 
            // _nameTextBox
            // 
            this._nameTextBox.AccessibleDescription = null;
            this._nameTextBox.AccessibleName = null;
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.BackgroundImage = null;
            this._nameTextBox.Font = null;
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
            // 
            // _locationTextBox
            // 
            this._locationTextBox.AccessibleDescription = null;
            this._locationTextBox.AccessibleName = null;
            resources.ApplyResources(this._locationTextBox, "_locationTextBox");
            this._locationTextBox.BackgroundImage = null;
            this._locationTextBox.Font = null;
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.TextChanged += new System.EventHandler(this.OnLocationTextBoxTextChanged);
            // 
            // _nameLabel
            // 
            this._nameLabel.AccessibleDescription = null;
            this._nameLabel.AccessibleName = null;
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Font = null;
            this._nameLabel.Name = "_nameLabel";
            // 
            // _locationLabel
            // 
            this._locationLabel.AccessibleDescription = null;
            this._locationLabel.AccessibleName = null;
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Font = null;
            this._locationLabel.Name = "_locationLabel";
            // 
            // _okButton
            // 
            this._okButton.AccessibleDescription = null;
            this._okButton.AccessibleName = null;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.BackgroundImage = null;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Font = null;
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _folderBrowserDialog
            // 
            resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
            // 
            // EditRepositoryLocationDialog
            // 
            this.AcceptButton = this._okButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._locationBrowseButton);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._locationTextBox);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._locationLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRepositoryLocationDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion



        /// <summary>
        /// Revalidates on every keystroke in the location box.
        /// </summary>
        private void OnLocationTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }


        /// <summary>
        /// Revalidates on every keystroke in the name box.
        /// </summary>
        private void OnNameTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }


        private void OnLocationBrowseButtonClick(object sender, EventArgs e)
        {
            // The folder browser opens at whatever the location box currently holds.
            _folderBrowserDialog.SelectedPath = _locationTextBox.Text;
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Assigning Text raises TextChanged, which revalidates. A cancelled browse leaves
                // the box unchanged.
                _locationTextBox.Text = _folderBrowserDialog.SelectedPath;
            }
        }
    }
}
