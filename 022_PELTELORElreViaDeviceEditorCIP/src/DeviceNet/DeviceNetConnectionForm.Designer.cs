namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    partial class DeviceNetConnectionForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceNetConnectionForm));
            this._lblTimeOutAction = new System.Windows.Forms.Label();
            this._lblOTSize = new System.Windows.Forms.Label();
            this._numRPI = new System.Windows.Forms.NumericUpDown();
            this._lblRPI = new System.Windows.Forms.Label();
            this._tbOTUserPath = new System.Windows.Forms.TextBox();
            this._lblConnectionType = new System.Windows.Forms.Label();
            this._grpGenericSettings = new System.Windows.Forms.GroupBox();
            this._btnInfo = new System.Windows.Forms.Button();
            this._cmbConnectionType = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox();
            this._cmbTimeoutAction = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox();
            this._btnAdvanced = new System.Windows.Forms.Button();
            this._grpScannerToTarget = new System.Windows.Forms.GroupBox();
            this._pnOTSize = new System.Windows.Forms.Panel();
            this._numOTSize = new System.Windows.Forms.NumericUpDown();
            this._pnOTSettings = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._cmbOTConnectionEntry = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox();
            this._ckOTEnable = new System.Windows.Forms.CheckBox();
            this._ckOutputBit = new System.Windows.Forms.CheckBox();
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._grpTargetToScanner = new System.Windows.Forms.GroupBox();
            this._pnTOSettings = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._numTOSize = new System.Windows.Forms.NumericUpDown();
            this._tbTOUserPath = new System.Windows.Forms.TextBox();
            this._cmbTOConnectionEntry = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox();
            this._lblTOSize = new System.Windows.Forms.Label();
            this._ckTOEnable = new System.Windows.Forms.CheckBox();
            this.errorProvider = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._numRPI)).BeginInit();
            this._grpGenericSettings.SuspendLayout();
            this._grpScannerToTarget.SuspendLayout();
            this._pnOTSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numOTSize)).BeginInit();
            this._pnOTSettings.SuspendLayout();
            this._grpTargetToScanner.SuspendLayout();
            this._pnTOSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTOSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblTimeOutAction
            // 
            resources.ApplyResources(this._lblTimeOutAction, "_lblTimeOutAction");
            this._lblTimeOutAction.Name = "_lblTimeOutAction";
            // 
            // _lblOTSize
            // 
            resources.ApplyResources(this._lblOTSize, "_lblOTSize");
            this._lblOTSize.Name = "_lblOTSize";
            // 
            // _numRPI
            // 
            resources.ApplyResources(this._numRPI, "_numRPI");
            this._numRPI.Maximum = new decimal(new int[] {
            4294967,
            0,
            0,
            0});
            this._numRPI.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numRPI.Name = "_numRPI";
            this._numRPI.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numRPI.ValueChanged += new System.EventHandler(this._numRPI_ValueChanged);
            // 
            // _lblRPI
            // 
            resources.ApplyResources(this._lblRPI, "_lblRPI");
            this._lblRPI.Name = "_lblRPI";
            // 
            // _tbOTUserPath
            // 
            resources.ApplyResources(this._tbOTUserPath, "_tbOTUserPath");
            this._tbOTUserPath.Name = "_tbOTUserPath";
            this._tbOTUserPath.ReadOnly = true;
            this._tbOTUserPath.TextChanged += new System.EventHandler(this._tbOTUserPath_TextChanged);
            this._tbOTUserPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._HexPath_KeyPress);
            this._tbOTUserPath.Leave += new System.EventHandler(this._tbConnectionPath_Leave);
            // 
            // _lblConnectionType
            // 
            resources.ApplyResources(this._lblConnectionType, "_lblConnectionType");
            this._lblConnectionType.Name = "_lblConnectionType";
            // 
            // _grpGenericSettings
            // 
            this._grpGenericSettings.Controls.Add(this._btnInfo);
            this._grpGenericSettings.Controls.Add(this._cmbConnectionType);
            this._grpGenericSettings.Controls.Add(this._lblRPI);
            this._grpGenericSettings.Controls.Add(this._numRPI);
            this._grpGenericSettings.Controls.Add(this._lblTimeOutAction);
            this._grpGenericSettings.Controls.Add(this._cmbTimeoutAction);
            this._grpGenericSettings.Controls.Add(this._btnAdvanced);
            this._grpGenericSettings.Controls.Add(this._lblConnectionType);
            resources.ApplyResources(this._grpGenericSettings, "_grpGenericSettings");
            this._grpGenericSettings.Name = "_grpGenericSettings";
            this._grpGenericSettings.TabStop = false;
            // 
            // _btnInfo
            // 
            resources.ApplyResources(this._btnInfo, "_btnInfo");
            this._btnInfo.Name = "_btnInfo";
            this._btnInfo.UseVisualStyleBackColor = true;
            this._btnInfo.Click += new System.EventHandler(this._btnInfo_Click);
            // 
            // _cmbConnectionType
            // 
            this._cmbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbConnectionType.FormattingEnabled = true;
            this._cmbConnectionType.Items.AddRange(new object[] {
            resources.GetString("_cmbConnectionType.Items"),
            resources.GetString("_cmbConnectionType.Items1"),
            resources.GetString("_cmbConnectionType.Items2"),
            resources.GetString("_cmbConnectionType.Items3")});
            resources.ApplyResources(this._cmbConnectionType, "_cmbConnectionType");
            this._cmbConnectionType.Name = "_cmbConnectionType";
            this._cmbConnectionType.SelectedIndexChanged += new System.EventHandler(this._cmbConnectionType_SelectedIndexChanged);
            // 
            // _cmbTimeoutAction
            // 
            this._cmbTimeoutAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTimeoutAction.FormattingEnabled = true;
            this._cmbTimeoutAction.Items.AddRange(new object[] {
            resources.GetString("_cmbTimeoutAction.Items"),
            resources.GetString("_cmbTimeoutAction.Items1"),
            resources.GetString("_cmbTimeoutAction.Items2")});
            resources.ApplyResources(this._cmbTimeoutAction, "_cmbTimeoutAction");
            this._cmbTimeoutAction.Name = "_cmbTimeoutAction";
            this._cmbTimeoutAction.SelectedIndexChanged += new System.EventHandler(this._cmbTimeoutAction_SelectedIndexChanged);
            // 
            // _btnAdvanced
            // 
            resources.ApplyResources(this._btnAdvanced, "_btnAdvanced");
            this._btnAdvanced.Name = "_btnAdvanced";
            this._btnAdvanced.UseVisualStyleBackColor = true;
            this._btnAdvanced.Click += new System.EventHandler(this._btnAdvanced_Click);
            // 
            // _grpScannerToTarget
            // 
            this._grpScannerToTarget.Controls.Add(this._pnOTSize);
            this._grpScannerToTarget.Controls.Add(this._pnOTSettings);
            this._grpScannerToTarget.Controls.Add(this._ckOTEnable);
            this._grpScannerToTarget.Controls.Add(this._ckOutputBit);
            resources.ApplyResources(this._grpScannerToTarget, "_grpScannerToTarget");
            this._grpScannerToTarget.Name = "_grpScannerToTarget";
            this._grpScannerToTarget.TabStop = false;
            // 
            // _pnOTSize
            // 
            this._pnOTSize.Controls.Add(this._numOTSize);
            this._pnOTSize.Controls.Add(this._lblOTSize);
            resources.ApplyResources(this._pnOTSize, "_pnOTSize");
            this._pnOTSize.Name = "_pnOTSize";
            // 
            // _numOTSize
            // 
            resources.ApplyResources(this._numOTSize, "_numOTSize");
            this._numOTSize.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._numOTSize.Name = "_numOTSize";
            this._numOTSize.ValueChanged += new System.EventHandler(this._numOTSize_ValueChanged);
            // 
            // _pnOTSettings
            // 
            this._pnOTSettings.Controls.Add(this.label3);
            this._pnOTSettings.Controls.Add(this.label1);
            this._pnOTSettings.Controls.Add(this._tbOTUserPath);
            this._pnOTSettings.Controls.Add(this._cmbOTConnectionEntry);
            resources.ApplyResources(this._pnOTSettings, "_pnOTSettings");
            this._pnOTSettings.Name = "_pnOTSettings";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cmbOTConnectionEntry
            // 
            this._cmbOTConnectionEntry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbOTConnectionEntry.FormattingEnabled = true;
            resources.ApplyResources(this._cmbOTConnectionEntry, "_cmbOTConnectionEntry");
            this._cmbOTConnectionEntry.Name = "_cmbOTConnectionEntry";
            this._cmbOTConnectionEntry.SelectedIndexChanged += new System.EventHandler(this._cmbOTConnectionEntry_SelectedIndexChanged);
            // 
            // _ckOTEnable
            // 
            resources.ApplyResources(this._ckOTEnable, "_ckOTEnable");
            this._ckOTEnable.Name = "_ckOTEnable";
            this._ckOTEnable.UseVisualStyleBackColor = true;
            this._ckOTEnable.CheckedChanged += new System.EventHandler(this._ckOTEnable_CheckedChanged);
            // 
            // _ckOutputBit
            // 
            resources.ApplyResources(this._ckOutputBit, "_ckOutputBit");
            this._ckOutputBit.Name = "_ckOutputBit";
            this._ckOutputBit.UseVisualStyleBackColor = true;
            this._ckOutputBit.CheckedChanged += new System.EventHandler(this._ckOutputBit_CheckedChanged);
            // 
            // _btnOk
            // 
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _grpTargetToScanner
            // 
            this._grpTargetToScanner.Controls.Add(this._pnTOSettings);
            this._grpTargetToScanner.Controls.Add(this._ckTOEnable);
            resources.ApplyResources(this._grpTargetToScanner, "_grpTargetToScanner");
            this._grpTargetToScanner.Name = "_grpTargetToScanner";
            this._grpTargetToScanner.TabStop = false;
            // 
            // _pnTOSettings
            // 
            this._pnTOSettings.Controls.Add(this.label4);
            this._pnTOSettings.Controls.Add(this.label2);
            this._pnTOSettings.Controls.Add(this._numTOSize);
            this._pnTOSettings.Controls.Add(this._tbTOUserPath);
            this._pnTOSettings.Controls.Add(this._cmbTOConnectionEntry);
            this._pnTOSettings.Controls.Add(this._lblTOSize);
            resources.ApplyResources(this._pnTOSettings, "_pnTOSettings");
            this._pnTOSettings.Name = "_pnTOSettings";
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
            // _numTOSize
            // 
            resources.ApplyResources(this._numTOSize, "_numTOSize");
            this._numTOSize.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._numTOSize.Name = "_numTOSize";
            this._numTOSize.ValueChanged += new System.EventHandler(this._numTOSize_ValueChanged);
            // 
            // _tbTOUserPath
            // 
            resources.ApplyResources(this._tbTOUserPath, "_tbTOUserPath");
            this._tbTOUserPath.Name = "_tbTOUserPath";
            this._tbTOUserPath.ReadOnly = true;
            this._tbTOUserPath.TextChanged += new System.EventHandler(this._tbTOUserPath_TextChanged);
            this._tbTOUserPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._HexPath_KeyPress);
            this._tbTOUserPath.Leave += new System.EventHandler(this._tbConnectionPath_Leave);
            // 
            // _cmbTOConnectionEntry
            // 
            this._cmbTOConnectionEntry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTOConnectionEntry.FormattingEnabled = true;
            resources.ApplyResources(this._cmbTOConnectionEntry, "_cmbTOConnectionEntry");
            this._cmbTOConnectionEntry.Name = "_cmbTOConnectionEntry";
            this._cmbTOConnectionEntry.SelectedIndexChanged += new System.EventHandler(this._cmbTOConnectionEntry_SelectedIndexChanged);
            // 
            // _lblTOSize
            // 
            resources.ApplyResources(this._lblTOSize, "_lblTOSize");
            this._lblTOSize.Name = "_lblTOSize";
            // 
            // _ckTOEnable
            // 
            resources.ApplyResources(this._ckTOEnable, "_ckTOEnable");
            this._ckTOEnable.Name = "_ckTOEnable";
            this._ckTOEnable.UseVisualStyleBackColor = true;
            this._ckTOEnable.CheckedChanged += new System.EventHandler(this._ckTOEnable_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // DeviceNetConnectionForm
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._grpTargetToScanner);
            this.Controls.Add(this._grpGenericSettings);
            this.Controls.Add(this._grpScannerToTarget);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceNetConnectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numRPI)).EndInit();
            this._grpGenericSettings.ResumeLayout(false);
            this._grpGenericSettings.PerformLayout();
            this._grpScannerToTarget.ResumeLayout(false);
            this._grpScannerToTarget.PerformLayout();
            this._pnOTSize.ResumeLayout(false);
            this._pnOTSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numOTSize)).EndInit();
            this._pnOTSettings.ResumeLayout(false);
            this._pnOTSettings.PerformLayout();
            this._grpTargetToScanner.ResumeLayout(false);
            this._grpTargetToScanner.PerformLayout();
            this._pnTOSettings.ResumeLayout(false);
            this._pnTOSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTOSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox _cmbTimeoutAction;
        private System.Windows.Forms.Label _lblTimeOutAction;
        private System.Windows.Forms.Label _lblOTSize;
        private System.Windows.Forms.NumericUpDown _numRPI;
        private System.Windows.Forms.Label _lblRPI;
        private System.Windows.Forms.TextBox _tbOTUserPath;
        private System.Windows.Forms.Label _lblConnectionType;
        private System.Windows.Forms.GroupBox _grpGenericSettings;
        private System.Windows.Forms.GroupBox _grpScannerToTarget;
        private System.Windows.Forms.CheckBox _ckOutputBit;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Button _btnCancel;
        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox _cmbOTConnectionEntry;
        private System.Windows.Forms.CheckBox _ckOTEnable;
        private System.Windows.Forms.GroupBox _grpTargetToScanner;
        private System.Windows.Forms.CheckBox _ckTOEnable;
        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox _cmbTOConnectionEntry;
        private System.Windows.Forms.Label _lblTOSize;
        private System.Windows.Forms.TextBox _tbTOUserPath;
        private System.Windows.Forms.Panel _pnOTSettings;
        private System.Windows.Forms.Panel _pnTOSettings;
        private System.Windows.Forms.NumericUpDown _numOTSize;
        private System.Windows.Forms.NumericUpDown _numTOSize;
        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedComboBox _cmbConnectionType;
        private System.Windows.Forms.Button _btnAdvanced;
        private System.Windows.Forms.Panel _pnOTSize;
        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedErrorProvider errorProvider;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _btnInfo;
    }
}
