/*
 * A modal dialog asks for an extension name, a version and a company. It will not close with OK
 * until all three pass validation and their combined name is not already in the list passed to the
 * constructor. Clicking OK runs OnOkButtonClick, which checks the fields in order, builds the
 * combined name and compares it with the existing names. On failure it shows an error and resets
 * DialogResult so the form stays open. While the user types, the version box is parsed on each
 * change and shows an error icon when the text is not a valid Version.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    public class EnterExtensionNameDialog : Form
    {
        private static readonly Guid GUID_VERSION = new Guid("{78562AE7-5A2E-4542-9033-C5C093009235}");

        #region Members
        private Button _cancelButton;
        private Button _okButton;
        private Label _label;
        private Label label1;
        private Label label2;
        private IContainer components;
        private TextBox _textBoxCompany;
        private TextBox _textBoxExtension;
        private TextBox _textBoxVersion;
        private ErrorProvider _errorProvider;
        private string[] _stsExistingExtensions;
        #endregion Members
        #region Constructor
        public EnterExtensionNameDialog(string[] stsExistingExtensions)
        {
            // A null list is treated as empty, so the duplicate loop in OnOkButtonClick never
            // reads a null array.
            if (stsExistingExtensions == null)
            {
                stsExistingExtensions = new string[0];
            }
            _stsExistingExtensions = stsExistingExtensions;
            InitializeComponent();
        }

        #endregion Constructor
        #region Properties
        public string Company
        {
            // Getters trim while setters store the raw text, so reading back a value set with
            // spaces returns it trimmed.
            get { return _textBoxCompany.Text.Trim(); }
            set { _textBoxCompany.Text = value; }
        }

        public string Extension
        {
            get { return _textBoxExtension.Text.Trim(); }
            set
            {
                _textBoxExtension.Text = value;
                // Selects the new text so the user can overwrite it at once.
                _textBoxExtension.SelectAll();
            }
        }

        public string Version
        {
            get { return _textBoxVersion.Text.Trim(); }
            set { _textBoxVersion.Text = value; }
        }
        #endregion Properties
        #region Form layout
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EnterExtensionNameDialog));
            this._label = new Label();
            this._textBoxCompany = new TextBox();
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._textBoxExtension = new TextBox();
            this.label1 = new Label();
            this._textBoxVersion = new TextBox();
            this.label2 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _textBoxCompany
            // 
            resources.ApplyResources(this._textBoxCompany, "_textBoxCompany");
            this._textBoxCompany.Name = "_textBoxCompany";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new EventHandler(this.OnOkButtonClick);
            // 
            // _textBoxExtension
            // 
            resources.ApplyResources(this._textBoxExtension, "_textBoxExtension");
            this._textBoxExtension.Name = "_textBoxExtension";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _textBoxVersion
            // 
            this._errorProvider.SetIconPadding(this._textBoxVersion, (int)resources.GetObject("_textBoxVersion.IconPadding"));
            resources.ApplyResources(this._textBoxVersion, "_textBoxVersion");
            this._textBoxVersion.Name = "_textBoxVersion";
            this._textBoxVersion.TextChanged += new EventHandler(this._textBoxVersion_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // EnterExtensionNameDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._textBoxVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._textBoxExtension);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._textBoxCompany);
            this.Controls.Add(this._label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterExtensionNameDialog";
            this.ShowInTaskbar = false;
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Form layout
        #region Event handlers
        private void OnOkButtonClick(Object sender, EventArgs e)
        {
            string strExtension = this._textBoxExtension.Text.Trim();
            string strVersion= this._textBoxVersion.Text.Trim();
            string strCompany = this._textBoxCompany.Text.Trim();
            string strErrorMsg = null;
            // Checks run in a fixed order: extension, then version, then company. The first
            // failure skips the later checks, and only its message is shown.
            Exception excReturnValue = Utilities.CheckProfileName(strExtension, true, 1);
            if (excReturnValue == null)
            {
                try
                {
                    // Parses the untrimmed text and throws on bad input, which is caught below.
                    // For example, "1.0" parses, but "1" throws, because Version needs at least
                    // major.minor.
                    new Version(this._textBoxVersion.Text);
                    excReturnValue = Utilities.CheckProfileName(strVersion, true, 2);
                }
                catch (Exception exc)
                {
                    excReturnValue = exc;
                }
            }
            if (excReturnValue == null)
            {
                excReturnValue = Utilities.CheckProfileName(strCompany, true, 0);
            }

            // For example, extension "Ext", version "1.0" and company "X" give "Ext, 1.0 (X)".
            string strNewExtension = strExtension + ", " + strVersion + " (" + strCompany + ")";
            if (excReturnValue == null)
            {
                foreach(string strExistingExtension in _stsExistingExtensions)
                {
                    // The match ignores case, so "ext, 1.0 (x)" counts as a duplicate.
                    if(strExistingExtension.Equals(strNewExtension,StringComparison.OrdinalIgnoreCase))
                    {
                        strErrorMsg = String.Format(Strings.ExtensionAlreadyExisting, strNewExtension);
                        break;
                    }
                }
            }
            else
            {
                strErrorMsg = excReturnValue.Message;
            }
            if (strErrorMsg != null)
            {
                APEnvironment.MessageService.Error(strErrorMsg, "VisualElemRepository_EnterExtensionName_Error", new object[0]);
                // The OK button sets DialogResult.OK before this handler runs, so resetting it to
                // None keeps the form open.
                this.DialogResult = DialogResult.None;
                this._textBoxExtension.Focus();
            }
        }
        #endregion Event handlers

        private void _textBoxVersion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // On a successful parse, passing null clears any earlier error icon.
                new Version(this._textBoxVersion.Text);
                this._errorProvider.SetError(this._textBoxVersion, null);
            }
            catch (Exception exc)
            {
                this._errorProvider.SetError(this._textBoxVersion, exc.Message);
            }
        }
    }
}
