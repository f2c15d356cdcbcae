/*
 * Lets the user pick one culture from a drop-down of every culture the runtime knows, sorted by
 * name, optionally leaving out cultures the caller already has. The sorted list is bound as the
 * combo box's data source. The current thread culture is preselected when it is in the list.
 * SelectedCulture reads the choice back once OK or Cancel closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class CultureSelectionDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private ComboBox _cboCulture;
		private Button _btnCancel;
		private Button _btnOk;

		public CultureSelectionDialog() { Init(); }
		public CultureSelectionDialog(List<CultureInfo> existingCultures) {
			Init();
			//remove the cultures already in the project
			List<CultureInfo> toremove = _cboCulture.DataSource as List<CultureInfo>;
			// Init has already bound the full sorted list, so that list is read back and the given
			// cultures are subtracted from it before rebinding.
			var availableCultures = toremove.Except<CultureInfo>(existingCultures).ToList<CultureInfo>();
			_cboCulture.DataSource = null;
			SetCultureDataSource(availableCultures);
		}
		
		void Init()
		{
			InitializeComponent();			
			SetCultureDataSource(CultureInfo.GetCultures(CultureTypes.AllCultures).OrderBy<CultureInfo, string>(p => p.Name).ToList());
		}

		void SetCultureDataSource(List<CultureInfo> source)
		{
			_cboCulture.DataSource = source;
			_cboCulture.DisplayMember = "Name";
			if (source.Contains(System.Threading.Thread.CurrentThread.CurrentCulture)) {
				_cboCulture.SelectedItem = System.Threading.Thread.CurrentThread.CurrentCulture;	
			} else {
				// If the list is empty, First throws.
				_cboCulture.SelectedItem = source.First<CultureInfo>();
			}
			
		}

		public CultureInfo SelectedCulture
		{
			// No ValueMember is set, so SelectedValue is the selected CultureInfo item itself.
			get { return (CultureInfo)_cboCulture.SelectedValue; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CultureSelectionDialog));
			this.label1 = new System.Windows.Forms.Label();
			this._cboCulture = new System.Windows.Forms.ComboBox();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _cboCulture
			// 
			this._cboCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cboCulture, "_cboCulture");
			this._cboCulture.FormattingEnabled = true;
			this._cboCulture.Name = "_cboCulture";
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// CultureSelectionDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._cboCulture);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CultureSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
