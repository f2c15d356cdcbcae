/*
 * Lets the user turn project encryption on or off and pick one mode: password, dongle or X.509
 * certificates. The constructor creates the certificate sub-control only when a primary project
 * exists and the security manager supports certificate-based project encryption. If that
 * sub-control is missing, the certificate option is hidden. OnLoad reads the primary project's
 * current password, dongle data and certificate list, and sets the check box and radio buttons
 * from them. Every check change re-runs UpdateControlStates, which puts the matching sub-control
 * into the panel. Save hands off to the checked mode's sub-control, or, when the box is clear,
 * disables encryption and marks the project dirty.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// A control which is used to adjust encryption options for the current project.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated code.")]
    public class EncryptionOptionControl : UserControl
    {
        public EncryptionOptionControl()
        {
            this.InitializeComponent();
            // All three conditions must hold; if any fails, _x509Control stays null and the
            // certificate option is never offered.
            if (APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.SecurityMgrOrNull != null
                && APEnvironment.SecurityMgrOrNull.X509CertificateProvider.IsUseCaseSupported(X509UseCase.X509ProjectEncryption))
            {
                _x509Control = APEnvironment.SecurityMgrOrNull.X509UIProvider.ServeProjectEncryptionControl();
                _x509Control.Initialize(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
        }

        // Saves the settings into the project
        public bool Save(ref string stMessage, ref Control failedControl)
        {

            // Returns the sub-control's result, with stMessage and failedControl filled by it; if
            // the box is checked but no radio button is, no branch matches and true is returned
            // without saving anything.
            if (_enableCheckBox.Checked)
            {
                // Opened projects only support exactly one encryption mode at any time. If we are here, we have to
                // distinguish the three supported cases only
                if( _passwordRadioButton.Checked )
                    return _passwordControl.Save(ref stMessage, ref failedControl);

                if (_dongleRadioButton.Checked)
                    return _dongleControl.Save(ref stMessage, ref failedControl);

                if (_x509RadioButton.Checked)
                    return _x509Control.Save(ref stMessage, ref failedControl);
            }
            else
            {
                // With the box cleared, encryption is switched off through the object manager for
                // the primary project, which is then marked dirty.
                int projectToHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                APEnvironment.ObjectMgr.DisableEncryption(projectToHandle);
                APEnvironment.Engine.Projects.GetProjectByHandle(projectToHandle).SetDirty();
            }

            return true;
        }

        // Adjusts the controls states depending on input
        private void UpdateControlStates()
        {
            // The panel is emptied first, so at most one mode's control is shown at a time.
            _panel.Controls.Clear();

            _passwordRadioButton.Visible = true;
            _dongleRadioButton.Visible = true;
            _x509RadioButton.Visible = false;

            // The certificate button becomes visible only when the constructor created the
            // sub-control.
            if( _x509Control != null )
            {
                _x509RadioButton.Visible = true;
            }

            if (_enableCheckBox.Checked)
            {
                _passwordRadioButton.Enabled = true;
                _dongleRadioButton.Enabled = true;
                _x509RadioButton.Enabled = true;

                // Only the first checked button in this order gets its control added; with no
                // button checked, the panel stays empty.
                if (_passwordRadioButton.Checked)
                    _panel.Controls.Add(_passwordControl);
                else if (_dongleRadioButton.Checked)
                    _panel.Controls.Add(_dongleControl);
                else if (_x509RadioButton.Checked)
                    _panel.Controls.Add(_x509Control.Control);
            
                return;
            }

            // With encryption off, the buttons stay visible but disabled, and the panel stays
            // empty because it was cleared above.
            _passwordRadioButton.Enabled = false;
            _dongleRadioButton.Enabled = false;
            _x509RadioButton.Enabled = false;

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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Requires a primary project; each encryption kind is read separately, and null means
            // that kind is not set.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            string stPassword = APEnvironment.ObjectMgr.GetEncryptionPassword(projectHandle);
            IDongleEncryption dongleEncryption = APEnvironment.ObjectMgr.GetDongleEncryption(projectHandle);
            IList<X509Certificate2> certificates = APEnvironment.ObjectMgr.GetX509CircleOfTrust(projectHandle);

            // Encryption counts as enabled when any of the three is present, even certificates
            // that the certificate button cannot show.
            _enableCheckBox.Checked = stPassword != null || dongleEncryption != null || certificates != null;

            _passwordRadioButton.Checked = (stPassword != null);
            _dongleRadioButton.Checked = (dongleEncryption != null);
            // Each assignment can raise CheckedChanged and with it UpdateControlStates. If the
            // project has no password or dongle, and either has no certificates or the certificate
            // control is missing, all three buttons end up unchecked, including the password
            // button that the designer had checked.
            _x509RadioButton.Checked = (certificates != null && _x509Control != null);

            // Set visibility
            this.UpdateControlStates();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Generated code.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources 
                = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionOptionControl));
            this._enableCheckBox = new System.Windows.Forms.CheckBox();
            this._passwordRadioButton = new System.Windows.Forms.RadioButton();
            this._dongleRadioButton = new System.Windows.Forms.RadioButton();
            this._panel = new System.Windows.Forms.Panel();
            this._x509RadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // _enableCheckBox
            // 
            resources.ApplyResources(this._enableCheckBox, "_enableCheckBox");
            this._enableCheckBox.Name = "_enableCheckBox";
            this._enableCheckBox.CheckedChanged += new System.EventHandler(this._enableCheckBox_CheckedChanged);
            // 
            // _passwordRadioButton
            // 
            resources.ApplyResources(this._passwordRadioButton, "_passwordRadioButton");
            this._passwordRadioButton.Checked = true;
            this._passwordRadioButton.Name = "_passwordRadioButton";
            this._passwordRadioButton.TabStop = true;
            this._passwordRadioButton.UseVisualStyleBackColor = true;
            this._passwordRadioButton.CheckedChanged += new System.EventHandler(this._passwordRadioButton_CheckedChanged);
            // 
            // _dongleRadioButton
            // 
            resources.ApplyResources(this._dongleRadioButton, "_dongleRadioButton");
            this._dongleRadioButton.Name = "_dongleRadioButton";
            this._dongleRadioButton.UseVisualStyleBackColor = true;
            this._dongleRadioButton.CheckedChanged += new System.EventHandler(this._dongleRadioButton_CheckedChanged);
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _x509RadioButton
            // 
            resources.ApplyResources(this._x509RadioButton, "_x509RadioButton");
            this._x509RadioButton.Name = "_x509RadioButton";
            this._x509RadioButton.UseVisualStyleBackColor = true;
            this._x509RadioButton.CheckedChanged += new System.EventHandler(this._certRadioButton_CheckedChanged);
            // 
            // EncryptionOptionControl
            // 
            this.Controls.Add(this._x509RadioButton);
            this.Controls.Add(this._panel);
            this.Controls.Add(this._dongleRadioButton);
            this.Controls.Add(this._passwordRadioButton);
            this.Controls.Add(this._enableCheckBox);
            resources.ApplyResources(this, "$this");
            this.Name = "EncryptionOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Container components = null;
        private CheckBox _enableCheckBox;
        private RadioButton _passwordRadioButton;
        private RadioButton _dongleRadioButton;
        private RadioButton _x509RadioButton;
        private Panel _panel;

        /// <summary>
        /// Null unless the constructor's checks succeed; that null state keeps the certificate
        /// button hidden.
        /// </summary>
        private IX509ProjectEncryptionControl _x509Control = null;

        /// <summary>
        /// Both are created together with this control and are only moved in and out of the panel,
        /// never recreated when the mode changes.
        /// </summary>
        private PasswordEncryptionControl _passwordControl = new PasswordEncryptionControl();
        private DongleEncryptionControl _dongleControl = new DongleEncryptionControl();

        #endregion Implementation
        #region Events

        // Sets this control depending on the data of the current project.
        private void _enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _passwordRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // A radio change fires this handler for both the button being cleared and the one
            // being set, so the panel can be rebuilt twice per click.
            this.UpdateControlStates();
        }

        private void _dongleRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _certRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        #endregion Events
    }
}
#pragma warning restore 1591
