namespace Iec104.Server.ModulePages
{
    partial class Iec104ServerGeneralParametersControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Iec104ServerGeneralParametersControl));
            this.serverSettingGroup = new System.Windows.Forms.GroupBox();
            this.serverSettingLayout = new System.Windows.Forms.TableLayoutPanel();
            this.connectionModeLabel = new System.Windows.Forms.Label();
            this.tcpPortLabel = new System.Windows.Forms.Label();
            this.connectionModeCombo = new System.Windows.Forms.ComboBox();
            this.tcpPortNud = new UtilityUI.Controls.NumericUpDownExtended();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.serverSettingGroup.SuspendLayout();
            this.serverSettingLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcpPortNud)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // serverSettingGroup
            // 
            resources.ApplyResources(this.serverSettingGroup, "serverSettingGroup");
            this.serverSettingGroup.Controls.Add(this.serverSettingLayout);
            this.serverSettingGroup.Name = "serverSettingGroup";
            this.serverSettingGroup.TabStop = false;
            // 
            // serverSettingLayout
            // 
            resources.ApplyResources(this.serverSettingLayout, "serverSettingLayout");
            this.serverSettingLayout.Controls.Add(this.connectionModeLabel, 0, 0);
            this.serverSettingLayout.Controls.Add(this.tcpPortLabel, 0, 1);
            this.serverSettingLayout.Controls.Add(this.connectionModeCombo, 1, 0);
            this.serverSettingLayout.Controls.Add(this.tcpPortNud, 1, 1);
            this.serverSettingLayout.Name = "serverSettingLayout";
            // 
            // connectionModeLabel
            // 
            resources.ApplyResources(this.connectionModeLabel, "connectionModeLabel");
            this.connectionModeLabel.Name = "connectionModeLabel";
            // 
            // tcpPortLabel
            // 
            resources.ApplyResources(this.tcpPortLabel, "tcpPortLabel");
            this.tcpPortLabel.Name = "tcpPortLabel";
            // 
            // connectionModeCombo
            // 
            resources.ApplyResources(this.connectionModeCombo, "connectionModeCombo");
            this.connectionModeCombo.FormattingEnabled = true;
            this.connectionModeCombo.Items.AddRange(new object[] {
            resources.GetString("connectionModeCombo.Items"),
            resources.GetString("connectionModeCombo.Items1")});
            this.connectionModeCombo.Name = "connectionModeCombo";
            this.connectionModeCombo.SelectedValueChanged += new System.EventHandler(this.OnSelectedValueChanged);
            // 
            // tcpPortNud
            // 
            resources.ApplyResources(this.tcpPortNud, "tcpPortNud");
            this.tcpPortNud.Name = "tcpPortNud";
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.serverSettingGroup, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // Iec104ServerGeneralParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "Iec104ServerGeneralParametersControl";
            this.serverSettingGroup.ResumeLayout(false);
            this.serverSettingGroup.PerformLayout();
            this.serverSettingLayout.ResumeLayout(false);
            this.serverSettingLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcpPortNud)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox serverSettingGroup;
        private System.Windows.Forms.TableLayoutPanel serverSettingLayout;
        private System.Windows.Forms.Label connectionModeLabel;
        private System.Windows.Forms.Label tcpPortLabel;
        private System.Windows.Forms.ComboBox connectionModeCombo;
        private UtilityUI.Controls.NumericUpDownExtended tcpPortNud;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
    }
}
