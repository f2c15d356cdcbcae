namespace Dnp3.Client.ModulePages
{
    partial class TerminalGeneralParametersControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalGeneralParametersControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.confirmationMessagesGroup = new System.Windows.Forms.GroupBox();
            this.confirmationMessagesLayout = new System.Windows.Forms.TableLayoutPanel();
            this.modeLabel = new System.Windows.Forms.Label();
            this.retriesLabel = new System.Windows.Forms.Label();
            this.timeOutLabel = new System.Windows.Forms.Label();
            this.retriesNud = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeOutNud = new UtilityUI.Controls.NumericUpDownExtended();
            this.modeControl = new System.Windows.Forms.ComboBox();
            this.settingsGroup = new System.Windows.Forms.GroupBox();
            this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.clientAddressLabel = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.clientAddressControl = new iptb.IPTextBox();
            this.portNud = new UtilityUI.Controls.NumericUpDownExtended();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.confirmationMessagesGroup.SuspendLayout();
            this.confirmationMessagesLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.retriesNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutNud)).BeginInit();
            this.settingsGroup.SuspendLayout();
            this.settingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.confirmationMessagesGroup, 0, 1);
            this.mainLayout.Controls.Add(this.settingsGroup, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // confirmationMessagesGroup
            // 
            resources.ApplyResources(this.confirmationMessagesGroup, "confirmationMessagesGroup");
            this.confirmationMessagesGroup.Controls.Add(this.confirmationMessagesLayout);
            this.confirmationMessagesGroup.Name = "confirmationMessagesGroup";
            this.confirmationMessagesGroup.TabStop = false;
            // 
            // confirmationMessagesLayout
            // 
            resources.ApplyResources(this.confirmationMessagesLayout, "confirmationMessagesLayout");
            this.confirmationMessagesLayout.Controls.Add(this.modeLabel, 0, 0);
            this.confirmationMessagesLayout.Controls.Add(this.retriesLabel, 0, 1);
            this.confirmationMessagesLayout.Controls.Add(this.timeOutLabel, 0, 2);
            this.confirmationMessagesLayout.Controls.Add(this.retriesNud, 1, 1);
            this.confirmationMessagesLayout.Controls.Add(this.timeOutNud, 1, 2);
            this.confirmationMessagesLayout.Controls.Add(this.modeControl, 1, 0);
            this.confirmationMessagesLayout.Name = "confirmationMessagesLayout";
            // 
            // modeLabel
            // 
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.Name = "modeLabel";
            // 
            // retriesLabel
            // 
            resources.ApplyResources(this.retriesLabel, "retriesLabel");
            this.retriesLabel.Name = "retriesLabel";
            // 
            // timeOutLabel
            // 
            resources.ApplyResources(this.timeOutLabel, "timeOutLabel");
            this.timeOutLabel.Name = "timeOutLabel";
            // 
            // retriesNud
            // 
            resources.ApplyResources(this.retriesNud, "retriesNud");
            this.retriesNud.Name = "retriesNud";
            // 
            // timeOutNud
            // 
            resources.ApplyResources(this.timeOutNud, "timeOutNud");
            this.timeOutNud.Name = "timeOutNud";
            // 
            // modeControl
            // 
            resources.ApplyResources(this.modeControl, "modeControl");
            this.modeControl.FormattingEnabled = true;
            this.modeControl.Name = "modeControl";
            // 
            // settingsGroup
            // 
            resources.ApplyResources(this.settingsGroup, "settingsGroup");
            this.settingsGroup.Controls.Add(this.settingsLayout);
            this.settingsGroup.Name = "settingsGroup";
            this.settingsGroup.TabStop = false;
            // 
            // settingsLayout
            // 
            resources.ApplyResources(this.settingsLayout, "settingsLayout");
            this.settingsLayout.Controls.Add(this.clientAddressLabel, 0, 0);
            this.settingsLayout.Controls.Add(this.portLabel, 0, 1);
            this.settingsLayout.Controls.Add(this.clientAddressControl, 1, 0);
            this.settingsLayout.Controls.Add(this.portNud, 1, 1);
            this.settingsLayout.Name = "settingsLayout";
            // 
            // clientAddressLabel
            // 
            resources.ApplyResources(this.clientAddressLabel, "clientAddressLabel");
            this.clientAddressLabel.Name = "clientAddressLabel";
            // 
            // portLabel
            // 
            resources.ApplyResources(this.portLabel, "portLabel");
            this.portLabel.Name = "portLabel";
            // 
            // clientAddressControl
            // 
            resources.ApplyResources(this.clientAddressControl, "clientAddressControl");
            this.clientAddressControl.IpByteArray = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this.clientAddressControl.Name = "clientAddressControl";
            this.clientAddressControl.ToolTipText = "";
            // 
            // portNud
            // 
            resources.ApplyResources(this.portNud, "portNud");
            this.portNud.Name = "portNud";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // TerminalGeneralParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "TerminalGeneralParametersControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.confirmationMessagesGroup.ResumeLayout(false);
            this.confirmationMessagesGroup.PerformLayout();
            this.confirmationMessagesLayout.ResumeLayout(false);
            this.confirmationMessagesLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.retriesNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutNud)).EndInit();
            this.settingsGroup.ResumeLayout(false);
            this.settingsGroup.PerformLayout();
            this.settingsLayout.ResumeLayout(false);
            this.settingsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.GroupBox settingsGroup;
        private System.Windows.Forms.TableLayoutPanel settingsLayout;
        private System.Windows.Forms.Label clientAddressLabel;
        private System.Windows.Forms.Label portLabel;
        private iptb.IPTextBox clientAddressControl;
        private UtilityUI.Controls.NumericUpDownExtended portNud;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox confirmationMessagesGroup;
        private System.Windows.Forms.TableLayoutPanel confirmationMessagesLayout;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.Label retriesLabel;
        private System.Windows.Forms.Label timeOutLabel;
        private UtilityUI.Controls.NumericUpDownExtended retriesNud;
        private UtilityUI.Controls.NumericUpDownExtended timeOutNud;
        private System.Windows.Forms.ComboBox modeControl;
    }
}
