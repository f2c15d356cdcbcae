/*
 * Wizard page used when creating a drive customization, holding a label and a read-only name text
 * box that the factory reaches through NameControl and ConfigName.
 */
namespace EvreZo.Common.Plugin.DriveCustomization
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Seldelio.Common.Localisation;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;


    public class DriveCustomizationWizardPage : System.Windows.Forms.UserControl
    {
        private TextBox _tbName;
        private Label label1;
        private int projectHandle;
        private Guid optParentObjectGuid;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Used by the factory's WizardPage property, where no project or parent is known, so both
        /// fields keep their defaults.
        /// </summary>
        public DriveCustomizationWizardPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Creates the page for the given project and optional parent object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="optParentObjectGuid">The optional parent object.</param>
        public DriveCustomizationWizardPage(int projectHandle, Guid optParentObjectGuid)
        {
            // The handle and parent GUID are stored before the controls are built.
            this.projectHandle = projectHandle;
            this.optParentObjectGuid = optParentObjectGuid;

            this.InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label1.Size = new System.Drawing.Size(320, 40);
            this.label1.Text = Strings.Name;

            // 
            // _tbName
            // 
            this._tbName = new System.Windows.Forms.TextBox();
            this._tbName.Size = new System.Drawing.Size(320, 20);
            this._tbName.Location = new System.Drawing.Point(0, 16);
            this._tbName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this._tbName.ReadOnly = true;
            this.Controls.Add(this._tbName);
            this.Controls.Add(label1);
            this.Name = "DriveCustomizationWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// components is disposed only when it has been set; the base call disposes the child label
        /// and text box.
        /// </summary>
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

        /// <summary>
        /// The page never holds up the wizard: it reports itself complete whatever the name box
        /// contains.
        /// </summary>
        public bool IsCompletelyConfigured()
        {
            return true;
        }

        /// <summary>
        /// Returns the text box contents unchanged, which is an empty string when nothing was
        /// entered.
        /// </summary>
        internal string ConfigName
        {
            get { return this._tbName.Text; }
        }

        public System.Windows.Forms.Control NameControl
        {
            get { return this._tbName; }
        }
    }
}
