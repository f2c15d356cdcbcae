namespace PELTELOR.ElreVia.DeviceEditorCIP {
	partial class TargetEditorPage {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetEditorPage));
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._pnTarget = new System.Windows.Forms.FlowLayoutPanel();
			this._grpKeying = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._panKeying = new System.Windows.Forms.Panel();
			this._gBKeyingOptions = new System.Windows.Forms.GroupBox();
			this._rBCompatibilityCheck = new System.Windows.Forms.RadioButton();
			this._rBStrictVersionCheck = new System.Windows.Forms.RadioButton();
			this._ckbMinorRev = new System.Windows.Forms.CheckBox();
			this._ckbMajorRev = new System.Windows.Forms.CheckBox();
			this._ckbProductCode = new System.Windows.Forms.CheckBox();
			this._ckbVendorCode = new System.Windows.Forms.CheckBox();
			this._ckbDeviceType = new System.Windows.Forms.CheckBox();
			this._tbVendorCode = new System.Windows.Forms.TextBox();
			this._tbDeviceType = new System.Windows.Forms.TextBox();
			this._tbProductCode = new System.Windows.Forms.TextBox();
			this._tbMinorRevision = new System.Windows.Forms.TextBox();
			this._tbMajorRevision = new System.Windows.Forms.TextBox();
			this._btnLoadDefaultIdValues = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this._pnTarget.SuspendLayout();
			this._grpKeying.SuspendLayout();
			this._panKeying.SuspendLayout();
			this._gBKeyingOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// _pnTarget
			// 
			resources.ApplyResources(this._pnTarget, "_pnTarget");
			this._pnTarget.Controls.Add(this._grpKeying);
			this._pnTarget.Name = "_pnTarget";
			// 
			// _grpKeying
			// 
			resources.ApplyResources(this._grpKeying, "_grpKeying");
			this._grpKeying.BackColor = System.Drawing.Color.Transparent;
			this._grpKeying.Controls.Add(this._panKeying);
			this._grpKeying.Controls.Add(this._btnLoadDefaultIdValues);
			this._grpKeying.ExpandedHeight = 256;
			this._grpKeying.HeaderTooltip = null;
			this._grpKeying.Name = "_grpKeying";
			// 
			// _panKeying
			// 
			this._panKeying.Controls.Add(this._gBKeyingOptions);
			this._panKeying.Controls.Add(this._ckbMinorRev);
			this._panKeying.Controls.Add(this._ckbMajorRev);
			this._panKeying.Controls.Add(this._ckbProductCode);
			this._panKeying.Controls.Add(this._ckbVendorCode);
			this._panKeying.Controls.Add(this._ckbDeviceType);
			this._panKeying.Controls.Add(this._tbVendorCode);
			this._panKeying.Controls.Add(this._tbDeviceType);
			this._panKeying.Controls.Add(this._tbProductCode);
			this._panKeying.Controls.Add(this._tbMinorRevision);
			this._panKeying.Controls.Add(this._tbMajorRevision);
			resources.ApplyResources(this._panKeying, "_panKeying");
			this._panKeying.Name = "_panKeying";
			// 
			// _gBKeyingOptions
			// 
			this._gBKeyingOptions.Controls.Add(this._rBCompatibilityCheck);
			this._gBKeyingOptions.Controls.Add(this._rBStrictVersionCheck);
			resources.ApplyResources(this._gBKeyingOptions, "_gBKeyingOptions");
			this._gBKeyingOptions.Name = "_gBKeyingOptions";
			this._gBKeyingOptions.TabStop = false;
			// 
			// _rBCompatibilityCheck
			// 
			resources.ApplyResources(this._rBCompatibilityCheck, "_rBCompatibilityCheck");
			this._rBCompatibilityCheck.Name = "_rBCompatibilityCheck";
			this.toolTip1.SetToolTip(this._rBCompatibilityCheck, resources.GetString("_rBCompatibilityCheck.ToolTip"));
			this._rBCompatibilityCheck.UseVisualStyleBackColor = true;
			this._rBCompatibilityCheck.CheckedChanged += new System.EventHandler(this._rBCompatibilityCheck_CheckedChanged);
			// 
			// _rBStrictVersionCheck
			// 
			resources.ApplyResources(this._rBStrictVersionCheck, "_rBStrictVersionCheck");
			this._rBStrictVersionCheck.Checked = true;
			this._rBStrictVersionCheck.Name = "_rBStrictVersionCheck";
			this._rBStrictVersionCheck.TabStop = true;
			this.toolTip1.SetToolTip(this._rBStrictVersionCheck, resources.GetString("_rBStrictVersionCheck.ToolTip"));
			this._rBStrictVersionCheck.UseVisualStyleBackColor = true;
			this._rBStrictVersionCheck.CheckedChanged += new System.EventHandler(this._rBStrictVersionCheck_CheckedChanged);
			// 
			// _ckbMinorRev
			// 
			resources.ApplyResources(this._ckbMinorRev, "_ckbMinorRev");
			this._ckbMinorRev.Name = "_ckbMinorRev";
			this._ckbMinorRev.UseVisualStyleBackColor = true;
			this._ckbMinorRev.CheckedChanged += new System.EventHandler(this._ckbMinorRev_CheckedChanged);
			// 
			// _ckbMajorRev
			// 
			resources.ApplyResources(this._ckbMajorRev, "_ckbMajorRev");
			this._ckbMajorRev.Name = "_ckbMajorRev";
			this._ckbMajorRev.UseVisualStyleBackColor = true;
			this._ckbMajorRev.CheckedChanged += new System.EventHandler(this._ckbMajorRev_CheckedChanged);
			// 
			// _ckbProductCode
			// 
			resources.ApplyResources(this._ckbProductCode, "_ckbProductCode");
			this._ckbProductCode.Name = "_ckbProductCode";
			this._ckbProductCode.UseVisualStyleBackColor = true;
			this._ckbProductCode.CheckedChanged += new System.EventHandler(this._ckbProductCode_CheckedChanged);
			// 
			// _ckbVendorCode
			// 
			resources.ApplyResources(this._ckbVendorCode, "_ckbVendorCode");
			this._ckbVendorCode.Name = "_ckbVendorCode";
			this._ckbVendorCode.UseVisualStyleBackColor = true;
			this._ckbVendorCode.CheckedChanged += new System.EventHandler(this._ckbVendorCode_CheckedChanged);
			// 
			// _ckbDeviceType
			// 
			resources.ApplyResources(this._ckbDeviceType, "_ckbDeviceType");
			this._ckbDeviceType.Name = "_ckbDeviceType";
			this._ckbDeviceType.UseVisualStyleBackColor = true;
			this._ckbDeviceType.CheckedChanged += new System.EventHandler(this._ckbDeviceType_CheckedChanged);
			// 
			// _tbVendorCode
			// 
			resources.ApplyResources(this._tbVendorCode, "_tbVendorCode");
			this._tbVendorCode.Name = "_tbVendorCode";
			this._tbVendorCode.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbVendorCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbDeviceType
			// 
			resources.ApplyResources(this._tbDeviceType, "_tbDeviceType");
			this._tbDeviceType.Name = "_tbDeviceType";
			this._tbDeviceType.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbDeviceType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbProductCode
			// 
			resources.ApplyResources(this._tbProductCode, "_tbProductCode");
			this._tbProductCode.Name = "_tbProductCode";
			this._tbProductCode.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbProductCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbMinorRevision
			// 
			resources.ApplyResources(this._tbMinorRevision, "_tbMinorRevision");
			this._tbMinorRevision.Name = "_tbMinorRevision";
			this._tbMinorRevision.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbMinorRevision.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbMajorRevision
			// 
			resources.ApplyResources(this._tbMajorRevision, "_tbMajorRevision");
			this._tbMajorRevision.Name = "_tbMajorRevision";
			this._tbMajorRevision.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbMajorRevision.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _btnLoadDefaultIdValues
			// 
			resources.ApplyResources(this._btnLoadDefaultIdValues, "_btnLoadDefaultIdValues");
			this._btnLoadDefaultIdValues.Name = "_btnLoadDefaultIdValues";
			this._btnLoadDefaultIdValues.UseVisualStyleBackColor = true;
			this._btnLoadDefaultIdValues.Click += new System.EventHandler(this._btnLoadDefaultIdValues_Click);
			// 
			// TargetEditorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._pnTarget);
			this.Name = "TargetEditorPage";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this._pnTarget.ResumeLayout(false);
			this._pnTarget.PerformLayout();
			this._grpKeying.ResumeLayout(false);
			this._panKeying.ResumeLayout(false);
			this._panKeying.PerformLayout();
			this._gBKeyingOptions.ResumeLayout(false);
			this._gBKeyingOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.FlowLayoutPanel _pnTarget;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpKeying;
		private System.Windows.Forms.Panel _panKeying;
		private System.Windows.Forms.CheckBox _ckbMinorRev;
		private System.Windows.Forms.CheckBox _ckbMajorRev;
		private System.Windows.Forms.CheckBox _ckbProductCode;
		private System.Windows.Forms.CheckBox _ckbVendorCode;
		private System.Windows.Forms.CheckBox _ckbDeviceType;
		private System.Windows.Forms.TextBox _tbVendorCode;
		private System.Windows.Forms.TextBox _tbDeviceType;
		private System.Windows.Forms.TextBox _tbProductCode;
		private System.Windows.Forms.TextBox _tbMinorRevision;
		private System.Windows.Forms.TextBox _tbMajorRevision;
		private System.Windows.Forms.Button _btnLoadDefaultIdValues;
		private System.Windows.Forms.GroupBox _gBKeyingOptions;
		private System.Windows.Forms.RadioButton _rBCompatibilityCheck;
		private System.Windows.Forms.RadioButton _rBStrictVersionCheck;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
