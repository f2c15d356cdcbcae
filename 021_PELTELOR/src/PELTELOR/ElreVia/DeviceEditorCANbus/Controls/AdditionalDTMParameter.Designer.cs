namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	partial class AdditionalDtmParameter
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdditionalDtmParameter));
			this._groupBoxDeviceInfo = new System.Windows.Forms.GroupBox();
			this._btSDOChannelProperties = new System.Windows.Forms.Button();
			this._cbResetSubIndex = new System.Windows.Forms.ComboBox();
			this._ckbWriteDXF = new System.Windows.Forms.CheckBox();
			this._ckbSyncProducer = new System.Windows.Forms.CheckBox();
			this._ckbExpert = new System.Windows.Forms.CheckBox();
			this._ckbCreateAllSDO = new System.Windows.Forms.CheckBox();
			this._ckkNoInit = new System.Windows.Forms.CheckBox();
			this._ckbOptionalDevice = new System.Windows.Forms.CheckBox();
			this._cbAutoConfig = new System.Windows.Forms.CheckBox();
			this._ckbResetNode = new System.Windows.Forms.CheckBox();
			this._grCheckStartup = new System.Windows.Forms.GroupBox();
			this._ckbRevisionNumber = new System.Windows.Forms.CheckBox();
			this._ckbProductNumber = new System.Windows.Forms.CheckBox();
			this._ckbVendor = new System.Windows.Forms.CheckBox();
			this._grNodeGuard = new System.Windows.Forms.GroupBox();
			this._numLifeTimeFactor = new System.Windows.Forms.NumericUpDown();
			this._numGuardTime = new System.Windows.Forms.NumericUpDown();
			this._ckbEnableNodeguard = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._grEmergency = new System.Windows.Forms.GroupBox();
			this._ckbEnableEmergency = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this._tbEmergency = new System.Windows.Forms.TextBox();
			this._grHeartBeat = new System.Windows.Forms.GroupBox();
			this._btHeartbeatProperties = new System.Windows.Forms.Button();
			this._numHeartbeatProducerTime = new System.Windows.Forms.NumericUpDown();
			this._ckbEnableHeartbeatGeneration = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._groupBoxDeviceInfo.SuspendLayout();
			this._grCheckStartup.SuspendLayout();
			this._grNodeGuard.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).BeginInit();
			this._grEmergency.SuspendLayout();
			this._grHeartBeat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _groupBoxDeviceInfo
			// 
			this._groupBoxDeviceInfo.Controls.Add(this._btSDOChannelProperties);
			this._groupBoxDeviceInfo.Controls.Add(this._cbResetSubIndex);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbWriteDXF);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbSyncProducer);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbExpert);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbCreateAllSDO);
			this._groupBoxDeviceInfo.Controls.Add(this._ckkNoInit);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbOptionalDevice);
			this._groupBoxDeviceInfo.Controls.Add(this._cbAutoConfig);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbResetNode);
			resources.ApplyResources(this._groupBoxDeviceInfo, "_groupBoxDeviceInfo");
			this._groupBoxDeviceInfo.Name = "_groupBoxDeviceInfo";
			this._groupBoxDeviceInfo.TabStop = false;
			// 
			// _btSDOChannelProperties
			// 
			resources.ApplyResources(this._btSDOChannelProperties, "_btSDOChannelProperties");
			this._btSDOChannelProperties.Name = "_btSDOChannelProperties";
			this._btSDOChannelProperties.UseVisualStyleBackColor = true;
			this._btSDOChannelProperties.Click += new System.EventHandler(this._btSDOChannelProperties_Click);
			// 
			// _cbResetSubIndex
			// 
			this._cbResetSubIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbResetSubIndex.FormattingEnabled = true;
			resources.ApplyResources(this._cbResetSubIndex, "_cbResetSubIndex");
			this._cbResetSubIndex.Name = "_cbResetSubIndex";
			this._cbResetSubIndex.Sorted = true;
			this._cbResetSubIndex.SelectedIndexChanged += new System.EventHandler(this._cbResetIndex_SelectedIndexChanged);
			// 
			// _ckbWriteDXF
			// 
			resources.ApplyResources(this._ckbWriteDXF, "_ckbWriteDXF");
			this._ckbWriteDXF.Name = "_ckbWriteDXF";
			this._ckbWriteDXF.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _ckbSyncProducer
			// 
			resources.ApplyResources(this._ckbSyncProducer, "_ckbSyncProducer");
			this._ckbSyncProducer.Name = "_ckbSyncProducer";
			this._ckbSyncProducer.CheckedChanged += new System.EventHandler(this._ckbSyncProducer_CheckedChanged);
			// 
			// _ckbExpert
			// 
			resources.ApplyResources(this._ckbExpert, "_ckbExpert");
			this._ckbExpert.Name = "_ckbExpert";
			this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
			// 
			// _ckbCreateAllSDO
			// 
			resources.ApplyResources(this._ckbCreateAllSDO, "_ckbCreateAllSDO");
			this._ckbCreateAllSDO.Name = "_ckbCreateAllSDO";
			this._ckbCreateAllSDO.CheckedChanged += new System.EventHandler(this._ckbCreateAllSDO_CheckedChanged);
			// 
			// _ckkNoInit
			// 
			resources.ApplyResources(this._ckkNoInit, "_ckkNoInit");
			this._ckkNoInit.Name = "_ckkNoInit";
			this._ckkNoInit.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _ckbOptionalDevice
			// 
			resources.ApplyResources(this._ckbOptionalDevice, "_ckbOptionalDevice");
			this._ckbOptionalDevice.Name = "_ckbOptionalDevice";
			this._ckbOptionalDevice.UseVisualStyleBackColor = true;
			this._ckbOptionalDevice.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _cbAutoConfig
			// 
			resources.ApplyResources(this._cbAutoConfig, "_cbAutoConfig");
			this._cbAutoConfig.Name = "_cbAutoConfig";
			this._cbAutoConfig.CheckedChanged += new System.EventHandler(this._cbAutoConfig_CheckedChanged);
			// 
			// _ckbResetNode
			// 
			resources.ApplyResources(this._ckbResetNode, "_ckbResetNode");
			this._ckbResetNode.Name = "_ckbResetNode";
			this._ckbResetNode.CheckedChanged += new System.EventHandler(this._ckbResetNode_CheckedChanged);
			// 
			// _grCheckStartup
			// 
			this._grCheckStartup.Controls.Add(this._ckbRevisionNumber);
			this._grCheckStartup.Controls.Add(this._ckbProductNumber);
			this._grCheckStartup.Controls.Add(this._ckbVendor);
			resources.ApplyResources(this._grCheckStartup, "_grCheckStartup");
			this._grCheckStartup.Name = "_grCheckStartup";
			this._grCheckStartup.TabStop = false;
			// 
			// _ckbRevisionNumber
			// 
			resources.ApplyResources(this._ckbRevisionNumber, "_ckbRevisionNumber");
			this._ckbRevisionNumber.Name = "_ckbRevisionNumber";
			this._ckbRevisionNumber.UseVisualStyleBackColor = true;
			this._ckbRevisionNumber.CheckedChanged += new System.EventHandler(this._ckbRevisionNumber_CheckedChanged);
			// 
			// _ckbProductNumber
			// 
			resources.ApplyResources(this._ckbProductNumber, "_ckbProductNumber");
			this._ckbProductNumber.Name = "_ckbProductNumber";
			this._ckbProductNumber.UseVisualStyleBackColor = true;
			this._ckbProductNumber.CheckedChanged += new System.EventHandler(this._ckbProductNumber_CheckedChanged);
			// 
			// _ckbVendor
			// 
			resources.ApplyResources(this._ckbVendor, "_ckbVendor");
			this._ckbVendor.Name = "_ckbVendor";
			this._ckbVendor.UseVisualStyleBackColor = true;
			this._ckbVendor.CheckedChanged += new System.EventHandler(this._ckbVendor_CheckedChanged);
			// 
			// _grNodeGuard
			// 
			this._grNodeGuard.Controls.Add(this._numLifeTimeFactor);
			this._grNodeGuard.Controls.Add(this._numGuardTime);
			this._grNodeGuard.Controls.Add(this._ckbEnableNodeguard);
			this._grNodeGuard.Controls.Add(this.label3);
			this._grNodeGuard.Controls.Add(this.label2);
			resources.ApplyResources(this._grNodeGuard, "_grNodeGuard");
			this._grNodeGuard.Name = "_grNodeGuard";
			this._grNodeGuard.TabStop = false;
			// 
			// _numLifeTimeFactor
			// 
			resources.ApplyResources(this._numLifeTimeFactor, "_numLifeTimeFactor");
			this._numLifeTimeFactor.Name = "_numLifeTimeFactor";
			this._numLifeTimeFactor.ValueChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _numGuardTime
			// 
			resources.ApplyResources(this._numGuardTime, "_numGuardTime");
			this._numGuardTime.Name = "_numGuardTime";
			this._numGuardTime.ValueChanged += new System.EventHandler(this._numGuardTime_ValueChanged);
			// 
			// _ckbEnableNodeguard
			// 
			resources.ApplyResources(this._ckbEnableNodeguard, "_ckbEnableNodeguard");
			this._ckbEnableNodeguard.Name = "_ckbEnableNodeguard";
			this._ckbEnableNodeguard.CheckedChanged += new System.EventHandler(this._ckbEnableNodeguard_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _grEmergency
			// 
			this._grEmergency.Controls.Add(this._ckbEnableEmergency);
			this._grEmergency.Controls.Add(this.label5);
			this._grEmergency.Controls.Add(this._tbEmergency);
			resources.ApplyResources(this._grEmergency, "_grEmergency");
			this._grEmergency.Name = "_grEmergency";
			this._grEmergency.TabStop = false;
			// 
			// _ckbEnableEmergency
			// 
			resources.ApplyResources(this._ckbEnableEmergency, "_ckbEnableEmergency");
			this._ckbEnableEmergency.Name = "_ckbEnableEmergency";
			this._ckbEnableEmergency.CheckedChanged += new System.EventHandler(this._ckbEnableEmergency_CheckedChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// _tbEmergency
			// 
			resources.ApplyResources(this._tbEmergency, "_tbEmergency");
			this._tbEmergency.Name = "_tbEmergency";
			this._tbEmergency.TextChanged += new System.EventHandler(this.TextBoxes_TextChanged);
			// 
			// _grHeartBeat
			// 
			this._grHeartBeat.Controls.Add(this._btHeartbeatProperties);
			this._grHeartBeat.Controls.Add(this._numHeartbeatProducerTime);
			this._grHeartBeat.Controls.Add(this._ckbEnableHeartbeatGeneration);
			this._grHeartBeat.Controls.Add(this.label4);
			resources.ApplyResources(this._grHeartBeat, "_grHeartBeat");
			this._grHeartBeat.Name = "_grHeartBeat";
			this._grHeartBeat.TabStop = false;
			// 
			// _btHeartbeatProperties
			// 
			resources.ApplyResources(this._btHeartbeatProperties, "_btHeartbeatProperties");
			this._btHeartbeatProperties.Name = "_btHeartbeatProperties";
			this._btHeartbeatProperties.Click += new System.EventHandler(this._btHeartbeatProperties_Click);
			// 
			// _numHeartbeatProducerTime
			// 
			resources.ApplyResources(this._numHeartbeatProducerTime, "_numHeartbeatProducerTime");
			this._numHeartbeatProducerTime.Name = "_numHeartbeatProducerTime";
			this._numHeartbeatProducerTime.ValueChanged += new System.EventHandler(this._numHeartbeatProducerTime_ValueChanged);
			// 
			// _ckbEnableHeartbeatGeneration
			// 
			resources.ApplyResources(this._ckbEnableHeartbeatGeneration, "_ckbEnableHeartbeatGeneration");
			this._ckbEnableHeartbeatGeneration.Name = "_ckbEnableHeartbeatGeneration";
			this._ckbEnableHeartbeatGeneration.CheckedChanged += new System.EventHandler(this._ckbEnableHeartbeatGeneration_CheckedChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// AdditionalDtmParameter
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._grCheckStartup);
			this.Controls.Add(this._grNodeGuard);
			this.Controls.Add(this._grEmergency);
			this.Controls.Add(this._grHeartBeat);
			this.Controls.Add(this._groupBoxDeviceInfo);
			resources.ApplyResources(this, "$this");
			this.Name = "AdditionalDtmParameter";
			this._groupBoxDeviceInfo.ResumeLayout(false);
			this._grCheckStartup.ResumeLayout(false);
			this._grCheckStartup.PerformLayout();
			this._grNodeGuard.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).EndInit();
			this._grEmergency.ResumeLayout(false);
			this._grEmergency.PerformLayout();
			this._grHeartBeat.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.GroupBox _groupBoxDeviceInfo;
		private System.Windows.Forms.CheckBox _ckbOptionalDevice;
		private System.Windows.Forms.CheckBox _ckbSyncProducer;
		private System.Windows.Forms.CheckBox _ckbExpert;
		private System.Windows.Forms.CheckBox _ckbCreateAllSDO;
		private System.Windows.Forms.CheckBox _ckkNoInit;
		private System.Windows.Forms.GroupBox _grCheckStartup;
		private System.Windows.Forms.CheckBox _ckbRevisionNumber;
		private System.Windows.Forms.CheckBox _ckbProductNumber;
		private System.Windows.Forms.CheckBox _ckbVendor;
		private System.Windows.Forms.GroupBox _grNodeGuard;
		private System.Windows.Forms.NumericUpDown _numLifeTimeFactor;
		private System.Windows.Forms.NumericUpDown _numGuardTime;
		private System.Windows.Forms.CheckBox _ckbEnableNodeguard;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox _grEmergency;
		private System.Windows.Forms.CheckBox _ckbEnableEmergency;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox _tbEmergency;
		private System.Windows.Forms.GroupBox _grHeartBeat;
		private System.Windows.Forms.Button _btHeartbeatProperties;
		private System.Windows.Forms.NumericUpDown _numHeartbeatProducerTime;
		private System.Windows.Forms.CheckBox _ckbEnableHeartbeatGeneration;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.CheckBox _cbAutoConfig;
		private System.Windows.Forms.CheckBox _ckbWriteDXF;
		private System.Windows.Forms.ComboBox _cbResetSubIndex;
		private System.Windows.Forms.CheckBox _ckbResetNode;
		private System.Windows.Forms.Button _btSDOChannelProperties;
	}
}
