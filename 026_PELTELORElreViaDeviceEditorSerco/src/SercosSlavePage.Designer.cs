namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    partial class SercosSlavePage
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosSlavePage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._numTopAddress = new System.Windows.Forms.NumericUpDown();
            this._numSercosAddress = new System.Windows.Forms.NumericUpDown();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._tbTopAddress = new System.Windows.Forms.TextBox();
            this._tbDeviceNumber = new System.Windows.Forms.TextBox();
            this._tbFSPType = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._tbDeviceName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this._tbDeviceID = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this._tbVendorName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._tbVendorCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this._tbSercosAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._lblTopologicalAddress = new System.Windows.Forms.Label();
            this._lblDeviceNumber = new System.Windows.Forms.Label();
            this._ckbSlaveOptional = new System.Windows.Forms.CheckBox();
            this._ckbVendorID = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._ckbDeviceID = new System.Windows.Forms.CheckBox();
            this._grpDrive = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._comboPrimaryMode = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._grpSettings = new System.Windows.Forms.GroupBox();
            this._cbxConnectionSetting = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this._lblResultTime = new System.Windows.Forms.Label();
            this._numCycleFactor = new System.Windows.Forms.NumericUpDown();
            this._lblCyleFactor = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelModuleDiagnosis = new System.Windows.Forms.Panel();
            this._grpModuleDiagnosis = new System.Windows.Forms.GroupBox();
            this._ckbEnableModuleDiagnosis = new System.Windows.Forms.CheckBox();
            this._panelSMP = new System.Windows.Forms.Panel();
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._panelParameter = new System.Windows.Forms.Panel();
            this._grpParameter = new System.Windows.Forms.GroupBox();
            this._cbxConnectionSetting1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this._ckbDefault = new System.Windows.Forms.CheckBox();
            this._cbConfiguration = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this._panelSettings = new System.Windows.Forms.Panel();
            this._panelDrive = new System.Windows.Forms.Panel();
            this._panelLabels = new System.Windows.Forms.Panel();
            this._panelIdentification = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTopAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSercosAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this._grpDrive.SuspendLayout();
            this._grpSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleFactor)).BeginInit();
            this.panel1.SuspendLayout();
            this._panelModuleDiagnosis.SuspendLayout();
            this._grpModuleDiagnosis.SuspendLayout();
            this._panelSMP.SuspendLayout();
            this._panelParameter.SuspendLayout();
            this._grpParameter.SuspendLayout();
            this._panelSettings.SuspendLayout();
            this._panelDrive.SuspendLayout();
            this._panelLabels.SuspendLayout();
            this._panelIdentification.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._numTopAddress);
            this.groupBox1.Controls.Add(this._numSercosAddress);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this._tbTopAddress);
            this.groupBox1.Controls.Add(this._tbDeviceNumber);
            this.groupBox1.Controls.Add(this._tbFSPType);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this._tbDeviceName);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this._tbDeviceID);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._tbVendorName);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._tbVendorCode);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._tbSercosAddress);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._lblTopologicalAddress);
            this.groupBox1.Controls.Add(this._lblDeviceNumber);
            this.groupBox1.Controls.Add(this._ckbSlaveOptional);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _numTopAddress
            // 
            resources.ApplyResources(this._numTopAddress, "_numTopAddress");
            this._numTopAddress.Name = "_numTopAddress";
            this._numTopAddress.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _numSercosAddress
            // 
            resources.ApplyResources(this._numSercosAddress, "_numSercosAddress");
            this._numSercosAddress.Name = "_numSercosAddress";
            this.toolTip1.SetToolTip(this._numSercosAddress, resources.GetString("_numSercosAddress.ToolTip"));
            this._numSercosAddress.ValueChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _tbTopAddress
            // 
            resources.ApplyResources(this._tbTopAddress, "_tbTopAddress");
            this._tbTopAddress.Name = "_tbTopAddress";
            this._tbTopAddress.ReadOnly = true;
            // 
            // _tbDeviceNumber
            // 
            resources.ApplyResources(this._tbDeviceNumber, "_tbDeviceNumber");
            this._tbDeviceNumber.Name = "_tbDeviceNumber";
            this._tbDeviceNumber.ReadOnly = true;
            // 
            // _tbFSPType
            // 
            resources.ApplyResources(this._tbFSPType, "_tbFSPType");
            this._tbFSPType.Name = "_tbFSPType";
            this._tbFSPType.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbFSPType, resources.GetString("_tbFSPType.ToolTip"));
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _tbDeviceName
            // 
            resources.ApplyResources(this._tbDeviceName, "_tbDeviceName");
            this._tbDeviceName.Name = "_tbDeviceName";
            this._tbDeviceName.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbDeviceName, resources.GetString("_tbDeviceName.ToolTip"));
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _tbDeviceID
            // 
            resources.ApplyResources(this._tbDeviceID, "_tbDeviceID");
            this._tbDeviceID.Name = "_tbDeviceID";
            this._tbDeviceID.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbDeviceID, resources.GetString("_tbDeviceID.ToolTip"));
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _tbVendorName
            // 
            resources.ApplyResources(this._tbVendorName, "_tbVendorName");
            this._tbVendorName.Name = "_tbVendorName";
            this._tbVendorName.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbVendorName, resources.GetString("_tbVendorName.ToolTip"));
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbVendorCode
            // 
            resources.ApplyResources(this._tbVendorCode, "_tbVendorCode");
            this._tbVendorCode.Name = "_tbVendorCode";
            this._tbVendorCode.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbVendorCode, resources.GetString("_tbVendorCode.ToolTip"));
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _tbSercosAddress
            // 
            resources.ApplyResources(this._tbSercosAddress, "_tbSercosAddress");
            this._tbSercosAddress.Name = "_tbSercosAddress";
            this._tbSercosAddress.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblTopologicalAddress
            // 
            resources.ApplyResources(this._lblTopologicalAddress, "_lblTopologicalAddress");
            this._lblTopologicalAddress.Name = "_lblTopologicalAddress";
            // 
            // _lblDeviceNumber
            // 
            resources.ApplyResources(this._lblDeviceNumber, "_lblDeviceNumber");
            this._lblDeviceNumber.Name = "_lblDeviceNumber";
            // 
            // _ckbSlaveOptional
            // 
            resources.ApplyResources(this._ckbSlaveOptional, "_ckbSlaveOptional");
            this._ckbSlaveOptional.Name = "_ckbSlaveOptional";
            this._ckbSlaveOptional.UseVisualStyleBackColor = true;
            this._ckbSlaveOptional.CheckedChanged += new System.EventHandler(this.SetProjectChange);
            // 
            // _ckbVendorID
            // 
            resources.ApplyResources(this._ckbVendorID, "_ckbVendorID");
            this._ckbVendorID.Name = "_ckbVendorID";
            this._ckbVendorID.UseVisualStyleBackColor = true;
            this._ckbVendorID.CheckedChanged += new System.EventHandler(this._ckbVendor_CheckedChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._ckbDeviceID);
            this.groupBox2.Controls.Add(this._ckbVendorID);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _ckbDeviceID
            // 
            resources.ApplyResources(this._ckbDeviceID, "_ckbDeviceID");
            this._ckbDeviceID.Name = "_ckbDeviceID";
            this._ckbDeviceID.UseVisualStyleBackColor = true;
            this._ckbDeviceID.CheckedChanged += new System.EventHandler(this._ckbDeviceID_CheckedChanged);
            // 
            // _grpDrive
            // 
            resources.ApplyResources(this._grpDrive, "_grpDrive");
            this._grpDrive.Controls.Add(this.label2);
            this._grpDrive.Controls.Add(this._comboPrimaryMode);
            this._grpDrive.Name = "_grpDrive";
            this._grpDrive.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _comboPrimaryMode
            // 
            this._comboPrimaryMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboPrimaryMode.FormattingEnabled = true;
            resources.ApplyResources(this._comboPrimaryMode, "_comboPrimaryMode");
            this._comboPrimaryMode.Name = "_comboPrimaryMode";
            this._comboPrimaryMode.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // _grpSettings
            // 
            resources.ApplyResources(this._grpSettings, "_grpSettings");
            this._grpSettings.Controls.Add(this._cbxConnectionSetting);
            this._grpSettings.Controls.Add(this.label10);
            this._grpSettings.Controls.Add(this._lblResultTime);
            this._grpSettings.Controls.Add(this._numCycleFactor);
            this._grpSettings.Controls.Add(this._lblCyleFactor);
            this._grpSettings.Name = "_grpSettings";
            this._grpSettings.TabStop = false;
            // 
            // _cbxConnectionSetting
            // 
            this._cbxConnectionSetting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxConnectionSetting.FormattingEnabled = true;
            resources.ApplyResources(this._cbxConnectionSetting, "_cbxConnectionSetting");
            this._cbxConnectionSetting.Name = "_cbxConnectionSetting";
            this._cbxConnectionSetting.SelectedIndexChanged += new System.EventHandler(this._cbxConnectionSetting_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _lblResultTime
            // 
            resources.ApplyResources(this._lblResultTime, "_lblResultTime");
            this._lblResultTime.Name = "_lblResultTime";
            // 
            // _numCycleFactor
            // 
            resources.ApplyResources(this._numCycleFactor, "_numCycleFactor");
            this._numCycleFactor.Name = "_numCycleFactor";
            this._numCycleFactor.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCycleFactor.ValueChanged += new System.EventHandler(this._numCycleFactor_ValueChanged);
            // 
            // _lblCyleFactor
            // 
            resources.ApplyResources(this._lblCyleFactor, "_lblCyleFactor");
            this._lblCyleFactor.Name = "_lblCyleFactor";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._panelModuleDiagnosis);
            this.panel1.Controls.Add(this._panelSMP);
            this.panel1.Controls.Add(this._panelParameter);
            this.panel1.Controls.Add(this._panelSettings);
            this.panel1.Controls.Add(this._panelDrive);
            this.panel1.Controls.Add(this._panelLabels);
            this.panel1.Controls.Add(this._panelIdentification);
            this.panel1.Name = "panel1";
            // 
            // _panelModuleDiagnosis
            // 
            this._panelModuleDiagnosis.Controls.Add(this._grpModuleDiagnosis);
            resources.ApplyResources(this._panelModuleDiagnosis, "_panelModuleDiagnosis");
            this._panelModuleDiagnosis.Name = "_panelModuleDiagnosis";
            // 
            // _grpModuleDiagnosis
            // 
            resources.ApplyResources(this._grpModuleDiagnosis, "_grpModuleDiagnosis");
            this._grpModuleDiagnosis.Controls.Add(this._ckbEnableModuleDiagnosis);
            this._grpModuleDiagnosis.Name = "_grpModuleDiagnosis";
            this._grpModuleDiagnosis.TabStop = false;
            // 
            // _ckbEnableModuleDiagnosis
            // 
            resources.ApplyResources(this._ckbEnableModuleDiagnosis, "_ckbEnableModuleDiagnosis");
            this._ckbEnableModuleDiagnosis.Name = "_ckbEnableModuleDiagnosis";
            this._ckbEnableModuleDiagnosis.UseVisualStyleBackColor = true;
            this._ckbEnableModuleDiagnosis.CheckedChanged += new System.EventHandler(this._ckbEnableModuleDiagnosis_CheckedChanged);
            // 
            // _panelSMP
            // 
            this._panelSMP.Controls.Add(this._parametersTree);
            resources.ApplyResources(this._panelSMP, "_panelSMP");
            this._panelSMP.Name = "_panelSMP";
            // 
            // _parametersTree
            // 
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.Paint += new System.Windows.Forms.PaintEventHandler(this._parametersTree_Paint);
            // 
            // _panelParameter
            // 
            this._panelParameter.Controls.Add(this._grpParameter);
            resources.ApplyResources(this._panelParameter, "_panelParameter");
            this._panelParameter.Name = "_panelParameter";
            // 
            // _grpParameter
            // 
            resources.ApplyResources(this._grpParameter, "_grpParameter");
            this._grpParameter.Controls.Add(this._cbxConnectionSetting1);
            this._grpParameter.Controls.Add(this.label3);
            this._grpParameter.Controls.Add(this._ckbDefault);
            this._grpParameter.Controls.Add(this._cbConfiguration);
            this._grpParameter.Controls.Add(this.label9);
            this._grpParameter.Name = "_grpParameter";
            this._grpParameter.TabStop = false;
            // 
            // _cbxConnectionSetting1
            // 
            this._cbxConnectionSetting1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxConnectionSetting1.FormattingEnabled = true;
            resources.ApplyResources(this._cbxConnectionSetting1, "_cbxConnectionSetting1");
            this._cbxConnectionSetting1.Name = "_cbxConnectionSetting1";
            this._cbxConnectionSetting1.SelectedIndexChanged += new System.EventHandler(this._cbxConnectionSetting_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _ckbDefault
            // 
            resources.ApplyResources(this._ckbDefault, "_ckbDefault");
            this._ckbDefault.Checked = true;
            this._ckbDefault.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ckbDefault.Name = "_ckbDefault";
            this._ckbDefault.UseVisualStyleBackColor = true;
            this._ckbDefault.CheckedChanged += new System.EventHandler(this._ckbDefault_CheckedChanged);
            // 
            // _cbConfiguration
            // 
            this._cbConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbConfiguration, "_cbConfiguration");
            this._cbConfiguration.FormattingEnabled = true;
            this._cbConfiguration.Items.AddRange(new object[] {
            resources.GetString("_cbConfiguration.Items"),
            resources.GetString("_cbConfiguration.Items1")});
            this._cbConfiguration.Name = "_cbConfiguration";
            this._cbConfiguration.SelectedIndexChanged += new System.EventHandler(this._cbConfiguration_SelectedIndexChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _panelSettings
            // 
            this._panelSettings.Controls.Add(this._grpSettings);
            resources.ApplyResources(this._panelSettings, "_panelSettings");
            this._panelSettings.Name = "_panelSettings";
            // 
            // _panelDrive
            // 
            this._panelDrive.Controls.Add(this._grpDrive);
            resources.ApplyResources(this._panelDrive, "_panelDrive");
            this._panelDrive.Name = "_panelDrive";
            // 
            // _panelLabels
            // 
            this._panelLabels.Controls.Add(this.groupBox2);
            resources.ApplyResources(this._panelLabels, "_panelLabels");
            this._panelLabels.Name = "_panelLabels";
            // 
            // _panelIdentification
            // 
            this._panelIdentification.Controls.Add(this.groupBox1);
            resources.ApplyResources(this._panelIdentification, "_panelIdentification");
            this._panelIdentification.Name = "_panelIdentification";
            // 
            // SercosSlavePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SercosSlavePage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosSlavePage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTopAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSercosAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._grpDrive.ResumeLayout(false);
            this._grpDrive.PerformLayout();
            this._grpSettings.ResumeLayout(false);
            this._grpSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleFactor)).EndInit();
            this.panel1.ResumeLayout(false);
            this._panelModuleDiagnosis.ResumeLayout(false);
            this._grpModuleDiagnosis.ResumeLayout(false);
            this._grpModuleDiagnosis.PerformLayout();
            this._panelSMP.ResumeLayout(false);
            this._panelParameter.ResumeLayout(false);
            this._grpParameter.ResumeLayout(false);
            this._grpParameter.PerformLayout();
            this._panelSettings.ResumeLayout(false);
            this._panelDrive.ResumeLayout(false);
            this._panelLabels.ResumeLayout(false);
            this._panelIdentification.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label _lblTopologicalAddress;
        private System.Windows.Forms.Label _lblDeviceNumber;
        private System.Windows.Forms.CheckBox _ckbSlaveOptional;
        private System.Windows.Forms.TextBox _tbSercosAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox _tbDeviceName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox _tbDeviceID;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox _tbVendorName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _tbVendorCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _tbTopAddress;
        private System.Windows.Forms.TextBox _tbDeviceNumber;
        private System.Windows.Forms.TextBox _tbFSPType;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.NumericUpDown _numTopAddress;
        private System.Windows.Forms.NumericUpDown _numSercosAddress;
        private System.Windows.Forms.CheckBox _ckbVendorID;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox _ckbDeviceID;
        private System.Windows.Forms.GroupBox _grpDrive;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _comboPrimaryMode;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox _grpSettings;
        private System.Windows.Forms.Label _lblResultTime;
        private System.Windows.Forms.NumericUpDown _numCycleFactor;
        private System.Windows.Forms.Label _lblCyleFactor;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel _panelSettings;
        private System.Windows.Forms.Panel _panelDrive;
        private System.Windows.Forms.Panel _panelLabels;
        private System.Windows.Forms.Panel _panelIdentification;
        private System.Windows.Forms.Panel _panelParameter;
        private System.Windows.Forms.GroupBox _grpParameter;
        private System.Windows.Forms.CheckBox _ckbDefault;
        private System.Windows.Forms.ComboBox _cbConfiguration;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel _panelSMP;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.Windows.Forms.ComboBox _cbxConnectionSetting;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel _panelModuleDiagnosis;
        private System.Windows.Forms.GroupBox _grpModuleDiagnosis;
        private System.Windows.Forms.CheckBox _ckbEnableModuleDiagnosis;
        private System.Windows.Forms.ComboBox _cbxConnectionSetting1;
        private System.Windows.Forms.Label label3;
    }
}
