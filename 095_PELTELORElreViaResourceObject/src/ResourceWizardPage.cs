/*
 * Wizard page with a label and a name text box whose texts and layout come from localized
 * resources. The host reads the name through ObjectNameControl and calls Validate, which accepts
 * the trimmed text only when ResourceObject.CheckIdentifier does.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ResourceObject
{
	/// <summary>
	/// ResourceWizardPage lets the user enter the object name
	/// </summary>
    public class ResourceWizardPage : System.Windows.Forms.UserControl, IValidateableControl

    {
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.ComponentModel.Container components;

        public ResourceWizardPage()
        {
            InitializeComponent();
        }

        public Control ObjectNameControl
        {
            get { return _nameTextBox; }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this check skips it; the label and
            // text box are disposed through base.Dispose as child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(ResourceWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // ResourceWizardPage
            // 
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "ResourceWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region IValidateableControl Members

        
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // On failure, the localized NameMustBeIdentifier text and the text box are handed back
            // through the ref parameters. On success, both refs are left unchanged.
            if (!ResourceObject.CheckIdentifier(_nameTextBox.Text.Trim()))
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
                failedControl = _nameTextBox;
                return false;
            }
            return true;
        }

        #endregion
    }
}
