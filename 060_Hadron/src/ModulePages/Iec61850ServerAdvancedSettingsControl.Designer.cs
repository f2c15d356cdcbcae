using System.Diagnostics.CodeAnalysis;
namespace Hadron.ModulePages
{
    partial class Iec61850ServerAdvancedSettingsControl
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Iec61850ServerAdvancedSettingsControl));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.advancedSettingsGroup = new System.Windows.Forms.GroupBox();
            this.advancedSettingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.timeoutInactivityLabel = new System.Windows.Forms.Label();
            this.timeoutInactivityNud = new UtilityUI.Controls.NumericUpDownExtended();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.advancedSettingsGroup.SuspendLayout();
            this.advancedSettingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutInactivityNud)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // advancedSettingsGroup
            // 
            resources.ApplyResources(this.advancedSettingsGroup, "advancedSettingsGroup");
            this.advancedSettingsGroup.Controls.Add(this.advancedSettingsLayout);
            this.advancedSettingsGroup.Name = "advancedSettingsGroup";
            this.advancedSettingsGroup.TabStop = false;
            // 
            // advancedSettingsLayout
            // 
            resources.ApplyResources(this.advancedSettingsLayout, "advancedSettingsLayout");
            this.advancedSettingsLayout.Controls.Add(this.timeoutInactivityLabel, 0, 0);
            this.advancedSettingsLayout.Controls.Add(this.timeoutInactivityNud, 1, 0);
            this.advancedSettingsLayout.Name = "advancedSettingsLayout";
            // 
            // timeoutInactivityLabel
            // 
            resources.ApplyResources(this.timeoutInactivityLabel, "timeoutInactivityLabel");
            this.timeoutInactivityLabel.Name = "timeoutInactivityLabel";
            // 
            // timeoutInactivityNud
            // 
            resources.ApplyResources(this.timeoutInactivityNud, "timeoutInactivityNud");
            this.timeoutInactivityNud.Name = "timeoutInactivityNud";
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.advancedSettingsGroup, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // Iec61850ServerAdvancedSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "Iec61850ServerAdvancedSettingsControl";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.advancedSettingsGroup.ResumeLayout(false);
            this.advancedSettingsGroup.PerformLayout();
            this.advancedSettingsLayout.ResumeLayout(false);
            this.advancedSettingsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutInactivityNud)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox advancedSettingsGroup;
        private System.Windows.Forms.TableLayoutPanel advancedSettingsLayout;
        private System.Windows.Forms.Label timeoutInactivityLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeoutInactivityNud;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
    }
}
