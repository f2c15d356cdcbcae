using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Wizard page to add a library to the library manager.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/core_libmaneditor_editor_home.htm")]
    public class LibManWizardPage : UserControl, IValidateableControl
    {
        private TextBox _nameTextBox;
        private Label _nameLabel;
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// Initializes a new instance of <see cref="LibManWizardPage"/>.
        /// </summary>
        public LibManWizardPage()
        {
            // Creates and lays out the name box and label from the form resources before the page
            // is used.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the control used to enter the library name.
        /// </summary>
        public Control ObjectNameControl
        {
            // Exposed so the hosting wizard can reach the name box directly, for example to fill
            // in or focus the name.
            get { return _nameTextBox; }
        }

        #region IValidateableControl Members

        /// <summary>
        /// Validates the input entered by the user. Always returns true.
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container is never filled in InitializeComponent, so it stays
                // null; the check avoids a NullReferenceException.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always called last so the base control releases its child controls and handle even
            // when disposing is false.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManWizardPage));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // LibManWizardPage
            // 
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.Name = "LibManWizardPage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
