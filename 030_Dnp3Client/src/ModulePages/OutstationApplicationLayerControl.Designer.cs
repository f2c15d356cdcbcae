namespace Dnp3.Client.ModulePages
{
    /// <summary>
    ///  Application Layer Panel UserControl which contains all UI logic for Dnp3 Application Layer.
    /// </summary>
    public partial class OutstationApplicationLayerControl
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationApplicationLayerControl));
            applicationLayerSettingsLayout = new System.Windows.Forms.TableLayoutPanel();
            timeWaitingLabel = new System.Windows.Forms.Label();
            timeWaitingControl = new UtilityUI.Controls.NumericUpDownExtended();
            applicationLayerSettingsGb = new System.Windows.Forms.GroupBox();
            autoRequestsGroup = new System.Windows.Forms.GroupBox();
            autoRequestLayout = new System.Windows.Forms.TableLayoutPanel();
            execIntePollWhenDeviceRestart = new System.Windows.Forms.CheckBox();
            execIntePollWhenLocalBitGoesToZero = new System.Windows.Forms.CheckBox();
            execIntePollWhenDeviceTimeOut = new System.Windows.Forms.CheckBox();
            execIntePollWhenOverflowBitIsTrue = new System.Windows.Forms.CheckBox();
            execIntePollWhenDeviceBecomesOnline = new System.Windows.Forms.CheckBox();
            execSyncWhenRequestByDevice = new System.Windows.Forms.CheckBox();
            execClassPollWhenRequestByDevice = new System.Windows.Forms.CheckBox();
            disableUnsolicitedMessagesWhenOnConnectionWithDevice = new System.Windows.Forms.CheckBox();
            enableUnsolicitedMessagesWhenDeviceStarting = new System.Windows.Forms.CheckBox();
            mainLayout = new System.Windows.Forms.TableLayoutPanel();
            classessPollingGb = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            integrityPollLabel = new System.Windows.Forms.Label();
            pollClass1Label = new System.Windows.Forms.Label();
            pollClass2Label = new System.Windows.Forms.Label();
            pollClass3Label = new System.Windows.Forms.Label();
            integrityPollControl = new UtilityUI.Controls.NumericUpDownExtended();
            pollClass1Control = new UtilityUI.Controls.NumericUpDownExtended();
            pollClass2Control = new UtilityUI.Controls.NumericUpDownExtended();
            pollClass3Control = new UtilityUI.Controls.NumericUpDownExtended();
            errorProvider = new System.Windows.Forms.ErrorProvider(components);
            selectCommandTimeoutControl = new UtilityUI.Controls.NumericUpDownExtended();
            selectCommandTimeoutLabel = new System.Windows.Forms.Label();
            enableEventDetectionWhenLostCommunication = new System.Windows.Forms.CheckBox();
            applicationLayerSettingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)timeWaitingControl).BeginInit();
            applicationLayerSettingsGb.SuspendLayout();
            autoRequestsGroup.SuspendLayout();
            autoRequestLayout.SuspendLayout();
            mainLayout.SuspendLayout();
            classessPollingGb.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)integrityPollControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pollClass1Control).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pollClass2Control).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pollClass3Control).BeginInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)selectCommandTimeoutControl).BeginInit();
            SuspendLayout();
            // 
            // applicationLayerSettingsLayout
            // 
            resources.ApplyResources(applicationLayerSettingsLayout, "applicationLayerSettingsLayout");
            applicationLayerSettingsLayout.Controls.Add(enableEventDetectionWhenLostCommunication, 0, 2);
            applicationLayerSettingsLayout.Controls.Add(selectCommandTimeoutControl, 1, 1);
            applicationLayerSettingsLayout.Controls.Add(timeWaitingLabel, 0, 0);
            applicationLayerSettingsLayout.Controls.Add(timeWaitingControl, 1, 0);
            applicationLayerSettingsLayout.Controls.Add(selectCommandTimeoutLabel, 0, 1);
            applicationLayerSettingsLayout.Name = "applicationLayerSettingsLayout";
            // 
            // timeWaitingLabel
            // 
            resources.ApplyResources(timeWaitingLabel, "timeWaitingLabel");
            timeWaitingLabel.Name = "timeWaitingLabel";
            // 
            // timeWaitingControl
            // 
            resources.ApplyResources(timeWaitingControl, "timeWaitingControl");
            timeWaitingControl.Name = "timeWaitingControl";
            // 
            // applicationLayerSettingsGb
            // 
            resources.ApplyResources(applicationLayerSettingsGb, "applicationLayerSettingsGb");
            applicationLayerSettingsGb.Controls.Add(applicationLayerSettingsLayout);
            applicationLayerSettingsGb.Name = "applicationLayerSettingsGb";
            applicationLayerSettingsGb.TabStop = false;
            // 
            // autoRequestsGroup
            // 
            resources.ApplyResources(autoRequestsGroup, "autoRequestsGroup");
            autoRequestsGroup.Controls.Add(autoRequestLayout);
            autoRequestsGroup.Name = "autoRequestsGroup";
            autoRequestsGroup.TabStop = false;
            // 
            // autoRequestLayout
            // 
            resources.ApplyResources(autoRequestLayout, "autoRequestLayout");
            autoRequestLayout.Controls.Add(execIntePollWhenDeviceRestart, 0, 0);
            autoRequestLayout.Controls.Add(execIntePollWhenLocalBitGoesToZero, 0, 1);
            autoRequestLayout.Controls.Add(execIntePollWhenDeviceTimeOut, 0, 2);
            autoRequestLayout.Controls.Add(execIntePollWhenOverflowBitIsTrue, 0, 3);
            autoRequestLayout.Controls.Add(execIntePollWhenDeviceBecomesOnline, 0, 4);
            autoRequestLayout.Controls.Add(execSyncWhenRequestByDevice, 0, 5);
            autoRequestLayout.Controls.Add(execClassPollWhenRequestByDevice, 0, 6);
            autoRequestLayout.Controls.Add(disableUnsolicitedMessagesWhenOnConnectionWithDevice, 0, 8);
            autoRequestLayout.Controls.Add(enableUnsolicitedMessagesWhenDeviceStarting, 0, 9);
            autoRequestLayout.Name = "autoRequestLayout";
            // 
            // execIntePollWhenDeviceRestart
            // 
            resources.ApplyResources(execIntePollWhenDeviceRestart, "execIntePollWhenDeviceRestart");
            execIntePollWhenDeviceRestart.Name = "execIntePollWhenDeviceRestart";
            execIntePollWhenDeviceRestart.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenLocalBitGoesToZero
            // 
            resources.ApplyResources(execIntePollWhenLocalBitGoesToZero, "execIntePollWhenLocalBitGoesToZero");
            execIntePollWhenLocalBitGoesToZero.Name = "execIntePollWhenLocalBitGoesToZero";
            execIntePollWhenLocalBitGoesToZero.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenDeviceTimeOut
            // 
            resources.ApplyResources(execIntePollWhenDeviceTimeOut, "execIntePollWhenDeviceTimeOut");
            execIntePollWhenDeviceTimeOut.Name = "execIntePollWhenDeviceTimeOut";
            execIntePollWhenDeviceTimeOut.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenOverflowBitIsTrue
            // 
            resources.ApplyResources(execIntePollWhenOverflowBitIsTrue, "execIntePollWhenOverflowBitIsTrue");
            execIntePollWhenOverflowBitIsTrue.Name = "execIntePollWhenOverflowBitIsTrue";
            execIntePollWhenOverflowBitIsTrue.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenDeviceBecomesOnline
            // 
            resources.ApplyResources(execIntePollWhenDeviceBecomesOnline, "execIntePollWhenDeviceBecomesOnline");
            execIntePollWhenDeviceBecomesOnline.Name = "execIntePollWhenDeviceBecomesOnline";
            execIntePollWhenDeviceBecomesOnline.UseVisualStyleBackColor = true;
            // 
            // execSyncWhenRequestByDevice
            // 
            resources.ApplyResources(execSyncWhenRequestByDevice, "execSyncWhenRequestByDevice");
            execSyncWhenRequestByDevice.Name = "execSyncWhenRequestByDevice";
            execSyncWhenRequestByDevice.UseVisualStyleBackColor = true;
            // 
            // execClassPollWhenRequestByDevice
            // 
            resources.ApplyResources(execClassPollWhenRequestByDevice, "execClassPollWhenRequestByDevice");
            execClassPollWhenRequestByDevice.Name = "execClassPollWhenRequestByDevice";
            execClassPollWhenRequestByDevice.UseVisualStyleBackColor = true;
            // 
            // disableUnsolicitedMessagesWhenOnConnectionWithDevice
            // 
            resources.ApplyResources(disableUnsolicitedMessagesWhenOnConnectionWithDevice, "disableUnsolicitedMessagesWhenOnConnectionWithDevice");
            disableUnsolicitedMessagesWhenOnConnectionWithDevice.Name = "disableUnsolicitedMessagesWhenOnConnectionWithDevice";
            disableUnsolicitedMessagesWhenOnConnectionWithDevice.UseVisualStyleBackColor = true;
            // 
            // enableUnsolicitedMessagesWhenDeviceStarting
            // 
            resources.ApplyResources(enableUnsolicitedMessagesWhenDeviceStarting, "enableUnsolicitedMessagesWhenDeviceStarting");
            enableUnsolicitedMessagesWhenDeviceStarting.Name = "enableUnsolicitedMessagesWhenDeviceStarting";
            enableUnsolicitedMessagesWhenDeviceStarting.UseVisualStyleBackColor = true;
            // 
            // mainLayout
            // 
            resources.ApplyResources(mainLayout, "mainLayout");
            mainLayout.Controls.Add(applicationLayerSettingsGb, 0, 0);
            mainLayout.Controls.Add(autoRequestsGroup, 0, 2);
            mainLayout.Controls.Add(classessPollingGb, 0, 1);
            mainLayout.Name = "mainLayout";
            // 
            // classessPollingGb
            // 
            resources.ApplyResources(classessPollingGb, "classessPollingGb");
            classessPollingGb.Controls.Add(tableLayoutPanel1);
            classessPollingGb.Name = "classessPollingGb";
            classessPollingGb.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(integrityPollLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(pollClass1Label, 0, 1);
            tableLayoutPanel1.Controls.Add(pollClass2Label, 0, 2);
            tableLayoutPanel1.Controls.Add(pollClass3Label, 0, 3);
            tableLayoutPanel1.Controls.Add(integrityPollControl, 1, 0);
            tableLayoutPanel1.Controls.Add(pollClass1Control, 1, 1);
            tableLayoutPanel1.Controls.Add(pollClass2Control, 1, 2);
            tableLayoutPanel1.Controls.Add(pollClass3Control, 1, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // integrityPollLabel
            // 
            resources.ApplyResources(integrityPollLabel, "integrityPollLabel");
            integrityPollLabel.Name = "integrityPollLabel";
            // 
            // pollClass1Label
            // 
            resources.ApplyResources(pollClass1Label, "pollClass1Label");
            pollClass1Label.Name = "pollClass1Label";
            // 
            // pollClass2Label
            // 
            resources.ApplyResources(pollClass2Label, "pollClass2Label");
            pollClass2Label.Name = "pollClass2Label";
            // 
            // pollClass3Label
            // 
            resources.ApplyResources(pollClass3Label, "pollClass3Label");
            pollClass3Label.Name = "pollClass3Label";
            // 
            // integrityPollControl
            // 
            resources.ApplyResources(integrityPollControl, "integrityPollControl");
            integrityPollControl.Name = "integrityPollControl";
            // 
            // pollClass1Control
            // 
            resources.ApplyResources(pollClass1Control, "pollClass1Control");
            pollClass1Control.Name = "pollClass1Control";
            // 
            // pollClass2Control
            // 
            resources.ApplyResources(pollClass2Control, "pollClass2Control");
            pollClass2Control.Name = "pollClass2Control";
            // 
            // pollClass3Control
            // 
            resources.ApplyResources(pollClass3Control, "pollClass3Control");
            pollClass3Control.Name = "pollClass3Control";
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // selectCommandTimeoutControl
            // 
            resources.ApplyResources(selectCommandTimeoutControl, "selectCommandTimeoutControl");
            selectCommandTimeoutControl.Name = "selectCommandTimeoutControl";
            // 
            // selectCommandTimeoutLabel
            // 
            resources.ApplyResources(selectCommandTimeoutLabel, "selectCommandTimeoutLabel");
            selectCommandTimeoutLabel.Name = "selectCommandTimeoutLabel";
            // 
            // enableEventDetectionWhenLostCommunication
            // 
            resources.ApplyResources(enableEventDetectionWhenLostCommunication, "enableEventDetectionWhenLostCommunication");
            enableEventDetectionWhenLostCommunication.Name = "enableEventDetectionWhenLostCommunication";
            enableEventDetectionWhenLostCommunication.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(mainLayout);
            Name = "OutstationApplicationLayerControl";
            applicationLayerSettingsLayout.ResumeLayout(false);
            applicationLayerSettingsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)timeWaitingControl).EndInit();
            applicationLayerSettingsGb.ResumeLayout(false);
            applicationLayerSettingsGb.PerformLayout();
            autoRequestsGroup.ResumeLayout(false);
            autoRequestsGroup.PerformLayout();
            autoRequestLayout.ResumeLayout(false);
            autoRequestLayout.PerformLayout();
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            classessPollingGb.ResumeLayout(false);
            classessPollingGb.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)integrityPollControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)pollClass1Control).EndInit();
            ((System.ComponentModel.ISupportInitialize)pollClass2Control).EndInit();
            ((System.ComponentModel.ISupportInitialize)pollClass3Control).EndInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)selectCommandTimeoutControl).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Contains table to group application settings.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel applicationLayerSettingsLayout;

        /// <summary>
        /// Contains time waiting label.
        /// </summary>
        private System.Windows.Forms.Label timeWaitingLabel;

        /// <summary>
        /// Contains optional group panel.
        /// </summary>
        private System.Windows.Forms.GroupBox applicationLayerSettingsGb;

        /// <summary>
        /// Contains group panel for auto request.
        /// </summary>
        private System.Windows.Forms.GroupBox autoRequestsGroup;

        /// <summary>
        /// Contains table to group options for auto requests.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel autoRequestLayout;

        /// <summary>
        /// Contains option for auto requests when a device restart.
        /// </summary>
        private System.Windows.Forms.CheckBox execIntePollWhenDeviceRestart;

        /// <summary>
        /// Contains option for auto requests when local bit goes to zero.
        /// </summary>
        private System.Windows.Forms.CheckBox execIntePollWhenLocalBitGoesToZero;

        /// <summary>
        /// Contains option for auto requests when device is time outed.
        /// </summary>
        private System.Windows.Forms.CheckBox execIntePollWhenDeviceTimeOut;

        /// <summary>
        /// Contains option for auto requests when overflow bit is true.
        /// </summary>
        private System.Windows.Forms.CheckBox execIntePollWhenOverflowBitIsTrue;

        /// <summary>
        /// Contains option for auto requests when device become online.
        /// </summary>
        private System.Windows.Forms.CheckBox execIntePollWhenDeviceBecomesOnline;

        /// <summary>
        /// Contains option for auto requests when device need synchronize.
        /// </summary>

        private System.Windows.Forms.CheckBox execSyncWhenRequestByDevice;

        /// <summary>
        /// Contains option for auto requests when class polling is needed.
        /// </summary>
        private System.Windows.Forms.CheckBox execClassPollWhenRequestByDevice;

        /// <summary>
        /// Contains option to enable unsolicited messages when device starting.
        /// </summary>
        private System.Windows.Forms.CheckBox enableUnsolicitedMessagesWhenDeviceStarting;

        /// <summary>
        /// Contains option to disable unsolicited messages when connection begin.
        /// </summary>
        private System.Windows.Forms.CheckBox disableUnsolicitedMessagesWhenOnConnectionWithDevice;

        /// <summary>
        /// Contains table to group optional sections.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel mainLayout;

        /// <summary>
        /// Contains group panel to class settings.
        /// </summary>
        private System.Windows.Forms.GroupBox classessPollingGb;

        /// <summary>
        /// Contains table to group classes panel.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Contains integrity poll label.
        /// </summary>
        private System.Windows.Forms.Label integrityPollLabel;

        /// <summary>
        ///  Contains class one poll label.
        /// </summary>
        private System.Windows.Forms.Label pollClass1Label;

        /// <summary>
        ///  Contains class two poll label.
        /// </summary>
        private System.Windows.Forms.Label pollClass2Label;

        /// <summary>
        ///  Contains class three poll label.
        /// </summary>
        private System.Windows.Forms.Label pollClass3Label;

        /// <summary>
        /// Contains control to assign a valid integrity poll.
        /// </summary>
        private UtilityUI.Controls.NumericUpDownExtended integrityPollControl;

        /// <summary>
        /// Contains control to assign a valid poll class one value.
        /// </summary>
        private UtilityUI.Controls.NumericUpDownExtended pollClass1Control;

        /// <summary>
        /// Contains control to assign a valid poll class two value.
        /// </summary>
        private UtilityUI.Controls.NumericUpDownExtended pollClass2Control;

        /// <summary>
        /// Contains control to assign a valid poll class three value.
        /// </summary>
        private UtilityUI.Controls.NumericUpDownExtended pollClass3Control;

        /// <summary>
        /// Contains errors of controls.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Contains control to assign a valid time waiting.
        /// </summary>
        private UtilityUI.Controls.NumericUpDownExtended timeWaitingControl;

        private UtilityUI.Controls.NumericUpDownExtended selectCommandTimeoutControl;
        private System.Windows.Forms.Label selectCommandTimeoutLabel;
        private System.Windows.Forms.CheckBox enableEventDetectionWhenLostCommunication;
    }
}
