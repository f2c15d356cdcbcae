/*
 * A license dialog built on DialogBaseForm for entering company, serial number and software key.
 * Entries are checked live against the LicenseKey held in licenseKey. Each text box change writes
 * its value into the key and shows any VeltebexInvalidLicenseKeyException message beside that box.
 * A serial number change also re-runs the software key check. After every change OK is enabled
 * only while the key reports IsValid. On load, OEM customization supplies the caption, icon and
 * logo. If no key was assigned, an empty one is created and all three handlers run once. Pressing
 * OK reports the days left, or that the key never expires, then closes with OK.
 */
#define CODE_ANALYSIS

namespace License
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    using Key;

    public class LicenseForm : DialogBaseForm, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// All text handlers dereference this key; the Load handler creates one when the caller
        /// assigned none, so no handler sees null.
        /// </summary>
        private LicenseKey licenseKey;
        public LicenseForm()
        {
            InitializeComponent();
        }

        public LicenseKey LicenseKey
        {
            get
            {
                return licenseKey;
            }

            set
            {
                // Setting a text box to different text raises its TextChanged handler, which
                // writes the value back into the key and revalidates. A null key leaves the boxes
                // as they are.
                licenseKey = value;
                if (licenseKey != null)
                {
                    txtCompany.Text = licenseKey.Company;
                    txtSoftwareKey.Text = licenseKey.SoftwareKey;
                    txtSerialNumber.Text = licenseKey.SerialNumber;
                }
            }
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // The cast assumes the engine implements IEngine3; the help address comes from the OEM
            // "Help" section, or is null when that value is absent.
            var engine = SystemInstances.Engine as IEngine3;
            if(engine.OEMCustomization.HasValue("Help", "Update_Software_License"))
            {
                string url = engine.OEMCustomization.GetValue("Help", "Update_Software_License").ToString();
                return url;
            }
            return null;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Reached only while OK is enabled, that is, after the key reported IsValid.
            if(licenseKey.NeverExpires)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_KeyValidateNoExpiration);
                SystemInstances.Engine.MessageService.Information(message);
            }
            else
            {
                // Counted from today's date at midnight: an expiration ten days from today reports
                // 10, and a date already past gives a negative count.
                TimeSpan delta = (licenseKey.ExpirationDate.Value) - DateTime.Now.Date;
                string message = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_KeyValidate, (int)delta.Days);
                SystemInstances.Engine.MessageService.Information(message);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void LicenseForm_Load(object sender, EventArgs e)
        {
            IOEMCustomization oemCustomization = ((IEngine3)SystemInstances.Engine).OEMCustomization;
            Text = oemCustomization.GetStringValue("License", "ProductName");
            Icon = (Icon)oemCustomization.GetValue("License", "Icon");
            imageTop.Image = (Image)oemCustomization.GetValue("License", "CompanyLogo");

            // A key assigned by the caller has already filled the boxes through the setter.
            // Otherwise an empty key is made and the handlers are run by hand, so errors and the
            // OK state reflect the empty fields from the start.
            if (licenseKey == null)
            {
                licenseKey = new LicenseKey();
                txtCompany.Focus();
                TxtCompany_TextChanged(sender, e);
                TxtSerialNumber_TextChanged(sender, e);
                TxtSoftwareKey_TextChanged(sender, e);
            }
        }

        private void TxtSoftwareKey_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Either the setter or ValidateKey may throw; only
                // VeltebexInvalidLicenseKeyException is caught, but the finally block still
                // refreshes OK for any exception.
                licenseKey.SoftwareKey = txtSoftwareKey.Text;
                SoftwareInformation.ValidateKey(licenseKey);
                errorProvider.SetError(txtSoftwareKey, null);
            }
            catch (VeltebexInvalidLicenseKeyException ex)
            {
                errorProvider.SetError(txtSoftwareKey, ex.Message);
            }
            finally
            {
                ValidatebtnOk();
            }
        }

        private void TxtSerialNumber_TextChanged(object sender, EventArgs e)
        {
            try
            {
                licenseKey.SerialNumber = txtSerialNumber.Text;
                errorProvider.SetError(txtSerialNumber, null);
            }
            catch (VeltebexInvalidLicenseKeyException ex)
            {
                errorProvider.SetError(txtSerialNumber, ex.Message);
            }
            finally
            {
                // A new serial number re-checks the software key, and that handler also refreshes
                // the OK button.
                this.TxtSoftwareKey_TextChanged(this, new EventArgs());
            }
        }

        private void TxtCompany_TextChanged(object sender, EventArgs e)
        {
            try
            {
                licenseKey.Company = txtCompany.Text;
                errorProvider.SetError(txtCompany, null);
            }
            catch (VeltebexInvalidLicenseKeyException ex)
            {
                errorProvider.SetError(txtCompany, ex.Message);
            }
            finally
            {
                ValidatebtnOk();
            }
        }

        private void ValidatebtnOk()
        {
            // Runs after every field change; ResetValidLicense is called each time before IsValid
            // is read.
            licenseKey.ResetValidLicense();
            btnOk.Enabled = licenseKey.IsValid;
        }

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblSoftwareKey = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.txtSoftwareKey = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AccessibleDescription = null;
            this.lblTitle.AccessibleName = null;
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.errorProvider.SetError(this.lblTitle, resources.GetString("lblTitle.Error"));
            this.errorProvider.SetIconAlignment(this.lblTitle, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblTitle.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.lblTitle, ((int)(resources.GetObject("lblTitle.IconPadding"))));
            this.toolTip.SetToolTip(this.lblTitle, resources.GetString("lblTitle.ToolTip"));
            // 
            // imageTop
            // 
            this.imageTop.AccessibleDescription = null;
            this.imageTop.AccessibleName = null;
            resources.ApplyResources(this.imageTop, "imageTop");
            this.imageTop.BackgroundImage = null;
            this.errorProvider.SetError(this.imageTop, resources.GetString("imageTop.Error"));
            this.imageTop.Font = null;
            this.errorProvider.SetIconAlignment(this.imageTop, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("imageTop.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.imageTop, ((int)(resources.GetObject("imageTop.IconPadding"))));
            this.imageTop.ImageLocation = null;
            this.toolTip.SetToolTip(this.imageTop, resources.GetString("imageTop.ToolTip"));
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.errorProvider.SetError(this.btnCancel, resources.GetString("btnCancel.Error"));
            this.btnCancel.Font = null;
            this.errorProvider.SetIconAlignment(this.btnCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnCancel.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.btnCancel, ((int)(resources.GetObject("btnCancel.IconPadding"))));
            this.toolTip.SetToolTip(this.btnCancel, resources.GetString("btnCancel.ToolTip"));
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleDescription = null;
            this.btnOk.AccessibleName = null;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.BackgroundImage = null;
            this.errorProvider.SetError(this.btnOk, resources.GetString("btnOk.Error"));
            this.btnOk.Font = null;
            this.errorProvider.SetIconAlignment(this.btnOk, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnOk.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.btnOk, ((int)(resources.GetObject("btnOk.IconPadding"))));
            this.toolTip.SetToolTip(this.btnOk, resources.GetString("btnOk.ToolTip"));
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // lblCompany
            // 
            this.lblCompany.AccessibleDescription = null;
            this.lblCompany.AccessibleName = null;
            resources.ApplyResources(this.lblCompany, "lblCompany");
            this.errorProvider.SetError(this.lblCompany, resources.GetString("lblCompany.Error"));
            this.lblCompany.Font = null;
            this.errorProvider.SetIconAlignment(this.lblCompany, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblCompany.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.lblCompany, ((int)(resources.GetObject("lblCompany.IconPadding"))));
            this.lblCompany.Name = "lblCompany";
            this.toolTip.SetToolTip(this.lblCompany, resources.GetString("lblCompany.ToolTip"));
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AccessibleDescription = null;
            this.lblSerialNumber.AccessibleName = null;
            resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.errorProvider.SetError(this.lblSerialNumber, resources.GetString("lblSerialNumber.Error"));
            this.lblSerialNumber.Font = null;
            this.errorProvider.SetIconAlignment(this.lblSerialNumber, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblSerialNumber.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.lblSerialNumber, ((int)(resources.GetObject("lblSerialNumber.IconPadding"))));
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.toolTip.SetToolTip(this.lblSerialNumber, resources.GetString("lblSerialNumber.ToolTip"));
            // 
            // lblSoftwareKey
            // 
            this.lblSoftwareKey.AccessibleDescription = null;
            this.lblSoftwareKey.AccessibleName = null;
            resources.ApplyResources(this.lblSoftwareKey, "lblSoftwareKey");
            this.errorProvider.SetError(this.lblSoftwareKey, resources.GetString("lblSoftwareKey.Error"));
            this.lblSoftwareKey.Font = null;
            this.errorProvider.SetIconAlignment(this.lblSoftwareKey, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblSoftwareKey.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.lblSoftwareKey, ((int)(resources.GetObject("lblSoftwareKey.IconPadding"))));
            this.lblSoftwareKey.Name = "lblSoftwareKey";
            this.toolTip.SetToolTip(this.lblSoftwareKey, resources.GetString("lblSoftwareKey.ToolTip"));
            // 
            // txtCompany
            // 
            this.txtCompany.AccessibleDescription = null;
            this.txtCompany.AccessibleName = null;
            resources.ApplyResources(this.txtCompany, "txtCompany");
            this.txtCompany.BackgroundImage = null;
            this.errorProvider.SetError(this.txtCompany, resources.GetString("txtCompany.Error"));
            this.txtCompany.Font = null;
            this.errorProvider.SetIconAlignment(this.txtCompany, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCompany.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.txtCompany, ((int)(resources.GetObject("txtCompany.IconPadding"))));
            this.txtCompany.Name = "txtCompany";
            this.toolTip.SetToolTip(this.txtCompany, resources.GetString("txtCompany.ToolTip"));
            this.txtCompany.TextChanged += new System.EventHandler(this.TxtCompany_TextChanged);
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.AccessibleDescription = null;
            this.txtSerialNumber.AccessibleName = null;
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.BackgroundImage = null;
            this.errorProvider.SetError(this.txtSerialNumber, resources.GetString("txtSerialNumber.Error"));
            this.txtSerialNumber.Font = null;
            this.errorProvider.SetIconAlignment(this.txtSerialNumber, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtSerialNumber.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.txtSerialNumber, ((int)(resources.GetObject("txtSerialNumber.IconPadding"))));
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.toolTip.SetToolTip(this.txtSerialNumber, resources.GetString("txtSerialNumber.ToolTip"));
            this.txtSerialNumber.TextChanged += new System.EventHandler(this.TxtSerialNumber_TextChanged);
            // 
            // txtSoftwareKey
            // 
            this.txtSoftwareKey.AccessibleDescription = null;
            this.txtSoftwareKey.AccessibleName = null;
            resources.ApplyResources(this.txtSoftwareKey, "txtSoftwareKey");
            this.txtSoftwareKey.BackgroundImage = null;
            this.errorProvider.SetError(this.txtSoftwareKey, resources.GetString("txtSoftwareKey.Error"));
            this.txtSoftwareKey.Font = null;
            this.errorProvider.SetIconAlignment(this.txtSoftwareKey, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtSoftwareKey.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.txtSoftwareKey, ((int)(resources.GetObject("txtSoftwareKey.IconPadding"))));
            this.txtSoftwareKey.Name = "txtSoftwareKey";
            this.toolTip.SetToolTip(this.txtSoftwareKey, resources.GetString("txtSoftwareKey.ToolTip"));
            this.txtSoftwareKey.TextChanged += new System.EventHandler(this.TxtSoftwareKey_TextChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
            // 
            // LicenseForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.txtSoftwareKey);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.lblSoftwareKey);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.lblCompany);
            this.Font = null;
            this.Name = "LicenseForm";
            this.ShowInTaskbar = false;
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.LicenseForm_Load);
            this.Controls.SetChildIndex(this.lblCompany, 0);
            this.Controls.SetChildIndex(this.lblSerialNumber, 0);
            this.Controls.SetChildIndex(this.lblSoftwareKey, 0);
            this.Controls.SetChildIndex(this.txtCompany, 0);
            this.Controls.SetChildIndex(this.txtSerialNumber, 0);
            this.Controls.SetChildIndex(this.txtSoftwareKey, 0);
            ((System.ComponentModel.ISupportInitialize)(this.imageTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Owns errorProvider and toolTip, which are disposed with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label lblCompany;
        private Label lblSerialNumber;
        private Label lblSoftwareKey;
        private TextBox txtCompany;
        private TextBox txtSerialNumber;
        private TextBox txtSoftwareKey;
        private ErrorProvider errorProvider;
        private ToolTip toolTip;
    }
}
