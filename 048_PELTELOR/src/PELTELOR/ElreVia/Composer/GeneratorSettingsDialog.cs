using System;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core.Devices;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A dialog to view and edit generator's settings.
    /// </summary>
    public class GeneratorSettingsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created by the factory in Initialize. This dialog owns the editor and disposes of it.
        /// </summary>
        private IGeneratorSettingsEditor m_gse;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btOK;
        private System.Windows.Forms.Button m_btCancel;
        private System.Windows.Forms.Panel m_panelSettings;

        /// <summary>
        /// Initializes an empty instance of the GeneratorSettingsDialog class.
        /// </summary>
        public GeneratorSettingsDialog()
        {
            m_gse = null;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (m_gse != null)
                {
                    ((IDisposable)m_gse).Dispose();
                    // Clearing the field keeps a second Dispose call from disposing the editor
                    // twice.
                    m_gse = null;
                }

                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the dialog to the settings defined in gs of a generator defined in gf.
        /// </summary>
        /// <param name="gf">The factory for property page creation.</param>
        /// <param name="gs">The settings to be set to.</param>
        public void Initialize(IGeneratorFactory gf, IGeneratorSettings gs)
        {
            // Initialize must run before the dialog is shown and before Settings is read. Until
            // then m_gse is null.
            Text = string.Format(Strings.Dlg_GenSettings_Heading_1, gf.DisplayName);
            m_gse = gf.CreateSettingsEditor();
            // The editor control fills the panel so that it resizes with the dialog.
            m_gse.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            m_panelSettings.Controls.Add(m_gse.Control);
            // Subscribing before m_gse.Initialize means validity changes raised while the settings
            // load still reach the OK button.
            m_gse.OnValidityChanged += new EventHandler<EventArgsT<bool>>(OnValidityChanged);
            m_gse.Initialize(gs);
        }

        /// <summary>
        /// Gets the settings defined in the dialog
        /// </summary>
        public IGeneratorSettings Settings
        {
            // Each read calls Save again and builds settings from the editor's current state.
            get { return m_gse.Save(); }
        }

        /// <summary>
        /// An event handler for widget validity status changes.
        /// </summary>
        /// <param name="sender">Unused sender object.</param>
        /// <param name="e">The validity state.</param>
        private void OnValidityChanged(object sender, EventArgsT<bool> e)
        {
            // OK stays disabled while the editor reports invalid input, so invalid settings cannot
            // be confirmed.
            m_btOK.Enabled = e.Data;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratorSettingsDialog));
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_panelSettings = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_btOK
            // 
            resources.ApplyResources(this.m_btOK, "m_btOK");
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.UseVisualStyleBackColor = true;
            // 
            // m_btCancel
            // 
            resources.ApplyResources(this.m_btCancel, "m_btCancel");
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.UseVisualStyleBackColor = true;
            // 
            // m_panelSettings
            // 
            resources.ApplyResources(this.m_panelSettings, "m_panelSettings");
            this.m_panelSettings.Name = "m_panelSettings";
            // 
            // GeneratorSettingsDialog
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btCancel;
            this.ControlBox = false;
            this.Controls.Add(this.m_panelSettings);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeneratorSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
    }
}
