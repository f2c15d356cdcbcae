namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    partial class BackupAndRestoreControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripDropDownButton _toolStripBackup;
        private System.Windows.Forms.ToolStripDropDownButton _toolStripRestore;
        private System.Windows.Forms.ToolStripMenuItem _btnReadBackupInformationFromDevice;
        private System.Windows.Forms.ToolStripMenuItem _btnCreateBackupFileAndSaveToDisc;
        private System.Windows.Forms.ToolStripMenuItem _btnLoadBackupFileFromDisc;
        private System.Windows.Forms.ToolStripMenuItem _btnRestoreBackupToDevice;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Panel _panelTreeTableView;
        private System.Windows.Forms.Panel _panelInfo;
        private System.Windows.Forms.TextBox _tbInfo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox _grbInfo;
        private System.Windows.Forms.Label _lbSelectedSize;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _dropdownMode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolStripMenuItem _btnLoadBackupFileFromDevice;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label _lbVersion;
        private System.Windows.Forms.Label _lbType;
        private System.Windows.Forms.Label _lbID;
        private System.Windows.Forms.GroupBox _gbTarget;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox _tbFileName;
        private System.Windows.Forms.Button _btnOpenDir;
        private System.Windows.Forms.ToolStripMenuItem _btnSaveBackupFileToDevice;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupAndRestoreControl));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._toolStripBackup = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnReadBackupInformationFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this._btnCreateBackupFileAndSaveToDisc = new System.Windows.Forms.ToolStripMenuItem();
            this._btnSaveBackupFileToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripRestore = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnLoadBackupFileFromDisc = new System.Windows.Forms.ToolStripMenuItem();
            this._btnLoadBackupFileFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._btnRestoreBackupToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._panelTreeTableView = new System.Windows.Forms.Panel();
            this._panelInfo = new System.Windows.Forms.Panel();
            this._gbTarget = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._lbVersion = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._lbType = new System.Windows.Forms.Label();
            this._lbID = new System.Windows.Forms.Label();
            this._grbInfo = new System.Windows.Forms.GroupBox();
            this._btnOpenDir = new System.Windows.Forms.Button();
            this._tbFileName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._lbSelectedSize = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._dropdownMode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._tbInfo = new System.Windows.Forms.TextBox();
            this._toolStrip.SuspendLayout();
            this._panelInfo.SuspendLayout();
            this._gbTarget.SuspendLayout();
            this._grbInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripBackup,
            this.toolStripSeparator1,
            this._toolStripRestore,
            this.toolStripSeparator2});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _toolStripBackup
            // 
            this._toolStripBackup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripBackup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnReadBackupInformationFromDevice,
            this._btnCreateBackupFileAndSaveToDisc,
            this._btnSaveBackupFileToDevice});
            resources.ApplyResources(this._toolStripBackup, "_toolStripBackup");
            this._toolStripBackup.Name = "_toolStripBackup";
            // 
            // _btnReadBackupInformationFromDevice
            // 
            this._btnReadBackupInformationFromDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Upload;
            this._btnReadBackupInformationFromDevice.Name = "_btnReadBackupInformationFromDevice";
            resources.ApplyResources(this._btnReadBackupInformationFromDevice, "_btnReadBackupInformationFromDevice");
            this._btnReadBackupInformationFromDevice.Click += new System.EventHandler(this._btnReadBackupInformationFromDevice_Click);
            // 
            // _btnCreateBackupFileAndSaveToDisc
            // 
            this._btnCreateBackupFileAndSaveToDisc.Name = "_btnCreateBackupFileAndSaveToDisc";
            resources.ApplyResources(this._btnCreateBackupFileAndSaveToDisc, "_btnCreateBackupFileAndSaveToDisc");
            this._btnCreateBackupFileAndSaveToDisc.Click += new System.EventHandler(this._btnCreateBackupFileAndSaveToDisc_Click);
            // 
            // _btnSaveBackupFileToDevice
            // 
            this._btnSaveBackupFileToDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            this._btnSaveBackupFileToDevice.Name = "_btnSaveBackupFileToDevice";
            resources.ApplyResources(this._btnSaveBackupFileToDevice, "_btnSaveBackupFileToDevice");
            this._btnSaveBackupFileToDevice.Click += new System.EventHandler(this._btnSaveBackupFileToDevice_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _toolStripRestore
            // 
            this._toolStripRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripRestore.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnLoadBackupFileFromDisc,
            this._btnLoadBackupFileFromDevice,
            this.toolStripSeparator4,
            this._btnRestoreBackupToDevice});
            resources.ApplyResources(this._toolStripRestore, "_toolStripRestore");
            this._toolStripRestore.Name = "_toolStripRestore";
            // 
            // _btnLoadBackupFileFromDisc
            // 
            this._btnLoadBackupFileFromDisc.Image = Strings.FileFlat;
            this._btnLoadBackupFileFromDisc.Name = "_btnLoadBackupFileFromDisc";
            resources.ApplyResources(this._btnLoadBackupFileFromDisc, "_btnLoadBackupFileFromDisc");
            this._btnLoadBackupFileFromDisc.Click += new System.EventHandler(this._btnLoadBackupFileFromDisc_Click);
            // 
            // _btnLoadBackupFileFromDevice
            // 
            this._btnLoadBackupFileFromDevice.Image = Strings.FileFlat;
            this._btnLoadBackupFileFromDevice.Name = "_btnLoadBackupFileFromDevice";
            resources.ApplyResources(this._btnLoadBackupFileFromDevice, "_btnLoadBackupFileFromDevice");
            this._btnLoadBackupFileFromDevice.Click += new System.EventHandler(this._btnLoadBackupFileFromDevice_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // _btnRestoreBackupToDevice
            // 
            this._btnRestoreBackupToDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            this._btnRestoreBackupToDevice.Name = "_btnRestoreBackupToDevice";
            resources.ApplyResources(this._btnRestoreBackupToDevice, "_btnRestoreBackupToDevice");
            this._btnRestoreBackupToDevice.Click += new System.EventHandler(this._btnRestoreToDevice_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _panelTreeTableView
            // 
            resources.ApplyResources(this._panelTreeTableView, "_panelTreeTableView");
            this._panelTreeTableView.BackColor = System.Drawing.Color.Transparent;
            this._panelTreeTableView.Name = "_panelTreeTableView";
            // 
            // _panelInfo
            // 
            resources.ApplyResources(this._panelInfo, "_panelInfo");
            this._panelInfo.BackColor = System.Drawing.Color.Transparent;
            this._panelInfo.Controls.Add(this._gbTarget);
            this._panelInfo.Controls.Add(this._grbInfo);
            this._panelInfo.Name = "_panelInfo";
            // 
            // _gbTarget
            // 
            resources.ApplyResources(this._gbTarget, "_gbTarget");
            this._gbTarget.Controls.Add(this.label6);
            this._gbTarget.Controls.Add(this.label1);
            this._gbTarget.Controls.Add(this._lbVersion);
            this._gbTarget.Controls.Add(this.label5);
            this._gbTarget.Controls.Add(this._lbType);
            this._gbTarget.Controls.Add(this._lbID);
            this._gbTarget.Name = "_gbTarget";
            this._gbTarget.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lbVersion
            // 
            resources.ApplyResources(this._lbVersion, "_lbVersion");
            this._lbVersion.Name = "_lbVersion";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _lbType
            // 
            resources.ApplyResources(this._lbType, "_lbType");
            this._lbType.Name = "_lbType";
            // 
            // _lbID
            // 
            resources.ApplyResources(this._lbID, "_lbID");
            this._lbID.Name = "_lbID";
            // 
            // _grbInfo
            // 
            resources.ApplyResources(this._grbInfo, "_grbInfo");
            this._grbInfo.BackColor = System.Drawing.Color.Transparent;
            this._grbInfo.Controls.Add(this._btnOpenDir);
            this._grbInfo.Controls.Add(this._tbFileName);
            this._grbInfo.Controls.Add(this.label8);
            this._grbInfo.Controls.Add(this._lbSelectedSize);
            this._grbInfo.Controls.Add(this.label3);
            this._grbInfo.Controls.Add(this._dropdownMode);
            this._grbInfo.Controls.Add(this.label4);
            this._grbInfo.Controls.Add(this.label2);
            this._grbInfo.Controls.Add(this._tbInfo);
            this._grbInfo.Name = "_grbInfo";
            this._grbInfo.TabStop = false;
            // 
            // _btnOpenDir
            // 
            resources.ApplyResources(this._btnOpenDir, "_btnOpenDir");
            this._btnOpenDir.Image = Strings.FolderFlat;
            this._btnOpenDir.Name = "_btnOpenDir";
            this._btnOpenDir.UseVisualStyleBackColor = true;
            this._btnOpenDir.Click += new System.EventHandler(this._btnOpenDir_Click);
            // 
            // _tbFileName
            // 
            resources.ApplyResources(this._tbFileName, "_tbFileName");
            this._tbFileName.Name = "_tbFileName";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _lbSelectedSize
            // 
            resources.ApplyResources(this._lbSelectedSize, "_lbSelectedSize");
            this._lbSelectedSize.Name = "_lbSelectedSize";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _dropdownMode
            // 
            this._dropdownMode.FormattingEnabled = true;
            resources.ApplyResources(this._dropdownMode, "_dropdownMode");
            this._dropdownMode.Name = "_dropdownMode";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbInfo
            // 
            resources.ApplyResources(this._tbInfo, "_tbInfo");
            this._tbInfo.Name = "_tbInfo";
            // 
            // BackupAndRestoreControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._panelTreeTableView);
            this.Controls.Add(this._panelInfo);
            this.Controls.Add(this._toolStrip);
            this.MinimumSize = new System.Drawing.Size(586, 276);
            this.Name = "BackupAndRestoreControl";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._panelInfo.ResumeLayout(false);
            this._gbTarget.ResumeLayout(false);
            this._gbTarget.PerformLayout();
            this._grbInfo.ResumeLayout(false);
            this._grbInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
