/*
 * Asks the user for the password of an encrypted project. The caller passes the prompt's event
 * args through Initialize before showing the form, and OnLoad builds a display name from them to
 * fill the prompt label. For a file stream, the path is first rewritten with the capitalisation
 * stored on disk. A path inside the library repository is then shown as version, target and
 * library, taken from its parent folders; any other stream uses its stream name. The typed text is
 * copied to Password only when OK is clicked.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
    // Dialog for retrieving password for opening encrypted project
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated code.")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_open_project.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public class EncryptedProjectDialog : Form
    {
        public EncryptedProjectDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Stores the args for OnLoad to read; without this call the label keeps its text from
        /// resources.
        /// </summary>
        public void Initialize(PromptEncryptionPasswordEventArgs e)
        {
            _e = e;
        }

        /// <summary>
        /// Stays null until OK is clicked, and then holds the text box content at that moment,
        /// which may be an empty string.
        /// </summary>
        public string Password
        {
            get
            {
                return _stPassword;
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Form.Load"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> containing data related to the event.</param>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // With no args from Initialize, no display name is built and the resource text stays.
            if (_e != null)
            {
                string stPrettyName = DerivePrettyProjectName(_e);
                _label.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.PromptPassword, 
                    stPrettyName);
            }
        }

        /// <summary>
        /// Example for a repository file at .../LibA/V2/TargetX/file: the file's folder gives the
        /// target "TargetX", its parent the version "V2", and the one above the library "LibA", so
        /// the result is "V2, TargetX (LibA)".
        /// </summary>
        private static string DerivePrettyProjectName(PromptEncryptionPasswordEventArgs e)
        {
            if (e.Stream is FileStream)
            {
                // Read name of file-based streams
                string stFilePath = ((FileStream) e.Stream).Name;
                // Capitalisation is corrected before the repository check, so both the check and
                // the displayed folder names use the on-disk spelling.
                stFilePath = GetProperFilePathCapitalization(stFilePath);
                if (FileCommandHelper.IsPathInLibraryRepository(stFilePath))
                {
                    stFilePath = Path.GetDirectoryName(stFilePath);
                    string stTarget = Path.GetFileName(stFilePath);
                    stFilePath = Path.GetDirectoryName(stFilePath);
                    string stVersion = Path.GetFileName(stFilePath);
                    stFilePath = Path.GetDirectoryName(stFilePath);
                    string stLibary = Path.GetFileName(stFilePath);

                    return String.Format(CultureInfo.CurrentCulture, "{0}, {1} ({2})", stVersion, stTarget, stLibary);
                }
                return Path.GetFileName(stFilePath);
            }
            return e.StreamName;
        }

        /// <summary>
        /// Recurses up to the root, whose name is kept as given, then at each level looks up the
        /// child in its parent by name, so every folder in the result has its on-disk spelling; the
        /// [0] lookup throws if no entry matches.
        /// </summary>
        private static string GetProperDirectoryCapitalization(DirectoryInfo dirInfo)
        {
            DirectoryInfo parentDirInfo = dirInfo.Parent;
            if (parentDirInfo == null)
                return dirInfo.Name;
            return Path.Combine(GetProperDirectoryCapitalization(parentDirInfo), parentDirInfo.GetDirectories(dirInfo.Name)[0].Name);
        }

        /// <summary>
        /// Same idea for the file: its name is looked up in its folder and joined to the corrected
        /// folder path.
        /// </summary>
        private static string GetProperFilePathCapitalization(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            DirectoryInfo dirInfo = fileInfo.Directory;
            return Path.Combine(GetProperDirectoryCapitalization(dirInfo), dirInfo.GetFiles(fileInfo.Name)[0].Name);
        }

        #region Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Generated code.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources
                         = new System.ComponentModel.ComponentResourceManager(typeof(EncryptedProjectDialog));
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._label = new System.Windows.Forms.Label();
            this._textBox = new System.Windows.Forms.TextBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _textBox
            // 
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.Name = "_textBox";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // EncryptedProjectDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._textBox);
            this.Controls.Add(this._label);
            this.Controls.Add(this._pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EncryptedProjectDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Set by Initialize and read only in OnLoad.
        /// </summary>
        private PromptEncryptionPasswordEventArgs _e = null;
        private string _stPassword = null;

        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _label;
        private System.Windows.Forms.TextBox _textBox;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.ComponentModel.Container components = null;

        #endregion Implementation
        #region Events
        /// <summary>
        /// Runs before the dialog closes with OK; the Cancel path never sets the password, so it
        /// remains null.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _stPassword = _textBox.Text;
        }
        #endregion
    }
}

#pragma warning restore 1591
