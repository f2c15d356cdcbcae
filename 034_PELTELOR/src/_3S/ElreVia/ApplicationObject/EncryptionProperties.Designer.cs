using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public partial class EncryptionProperties
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.GroupBox _grbEncryption;
		private System.Windows.Forms.Button _btLoad;
		private System.Windows.Forms.Label _lbProductCode;
		private System.Windows.Forms.TextBox _textProductCode;
		private System.Windows.Forms.Label _lbFirmCode;
		private System.Windows.Forms.TextBox _textFirmCode;
		private System.Windows.Forms.ComboBox _dropSelection;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox _grpX509;
		private System.Windows.Forms.Button _btnLoadX509;
		private System.Windows.Forms.Panel _panelTreeTable;
		private System.Windows.Forms.CheckBox _cbxSignApplication;
		private System.Windows.Forms.ToolTip _tooltip;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionProperties));
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._grbEncryption = new System.Windows.Forms.GroupBox();
			this._textFirmCode = new System.Windows.Forms.TextBox();
			this._textProductCode = new System.Windows.Forms.TextBox();
			this._btLoad = new System.Windows.Forms.Button();
			this._lbFirmCode = new System.Windows.Forms.Label();
			this._lbProductCode = new System.Windows.Forms.Label();
			this._dropSelection = new System.Windows.Forms.ComboBox();
			this._grpX509 = new System.Windows.Forms.GroupBox();
			this._cbxSignApplication = new System.Windows.Forms.CheckBox();
			this._panelTreeTable = new System.Windows.Forms.Panel();
			this._btnLoadX509 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._tooltip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._grbEncryption.SuspendLayout();
			this._grpX509.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _grbEncryption
			// 
			resources.ApplyResources(this._grbEncryption, "_grbEncryption");
			this._grbEncryption.Controls.Add(this._textFirmCode);
			this._grbEncryption.Controls.Add(this._textProductCode);
			this._grbEncryption.Controls.Add(this._btLoad);
			this._grbEncryption.Controls.Add(this._lbFirmCode);
			this._grbEncryption.Controls.Add(this._lbProductCode);
			this._grbEncryption.Name = "_grbEncryption";
			this._grbEncryption.TabStop = false;
			// 
			// _textFirmCode
			// 
			resources.ApplyResources(this._textFirmCode, "_textFirmCode");
			this._textFirmCode.Name = "_textFirmCode";
			this._textFirmCode.TextChanged += new System.EventHandler(this._textFirmCode_TextChanged);
			// 
			// _textProductCode
			// 
			resources.ApplyResources(this._textProductCode, "_textProductCode");
			this._textProductCode.Name = "_textProductCode";
			this._textProductCode.TextChanged += new System.EventHandler(this._textProductCode_TextChanged);
			// 
			// _btLoad
			// 
			resources.ApplyResources(this._btLoad, "_btLoad");
			this._btLoad.Name = "_btLoad";
			this._btLoad.UseVisualStyleBackColor = true;
			// 
			// _lbFirmCode
			// 
			resources.ApplyResources(this._lbFirmCode, "_lbFirmCode");
			this._lbFirmCode.Name = "_lbFirmCode";
			// 
			// _lbProductCode
			// 
			resources.ApplyResources(this._lbProductCode, "_lbProductCode");
			this._lbProductCode.Name = "_lbProductCode";
			// 
			// _dropSelection
			// 
			this._dropSelection.FormattingEnabled = true;
			resources.ApplyResources(this._dropSelection, "_dropSelection");
			this._dropSelection.Name = "_dropSelection";
			this._dropSelection.SelectedIndexChanged += new System.EventHandler(this._dropSelection_SelectedIndexChanged);
			// 
			// _grpX509
			// 
			resources.ApplyResources(this._grpX509, "_grpX509");
			this._grpX509.Controls.Add(this._cbxSignApplication);
			this._grpX509.Controls.Add(this._panelTreeTable);
			this._grpX509.Controls.Add(this._btnLoadX509);
			this._grpX509.Name = "_grpX509";
			this._grpX509.TabStop = false;
			// 
			// _cbxSignApplication
			// 
			resources.ApplyResources(this._cbxSignApplication, "_cbxSignApplication");
			this._cbxSignApplication.Name = "_cbxSignApplication";
			this._cbxSignApplication.UseVisualStyleBackColor = true;
			this._cbxSignApplication.CheckedChanged += new System.EventHandler(this._cbxSignApplication_CheckedChanged);
			// 
			// _panelTreeTable
			// 
			resources.ApplyResources(this._panelTreeTable, "_panelTreeTable");
			this._panelTreeTable.Name = "_panelTreeTable";
			// 
			// _btnLoadX509
			// 
			resources.ApplyResources(this._btnLoadX509, "_btnLoadX509");
			this._btnLoadX509.Name = "_btnLoadX509";
			this._btnLoadX509.UseVisualStyleBackColor = true;
			this._btnLoadX509.Click += new System.EventHandler(this._btnLoadX509_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// EncryptionProperties
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._grpX509);
			this.Controls.Add(this._grbEncryption);
			this.Controls.Add(this._dropSelection);
			this.Name = "EncryptionProperties";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._grbEncryption.ResumeLayout(false);
			this._grbEncryption.PerformLayout();
			this._grpX509.ResumeLayout(false);
			this._grpX509.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
