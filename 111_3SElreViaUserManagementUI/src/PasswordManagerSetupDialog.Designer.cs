using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UserManagementUI
{
	partial class PasswordManagerSetupDialog
	{
		private IContainer components;
		private TextBox _masterPasswordTextBox;
		private TextBox _confirmMasterPasswordTextBox;
		private Button _cancelButton;
		private Button _okButton;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordManagerSetupDialog));
			_masterPasswordTextBox = new TextBox();
			_confirmMasterPasswordTextBox = new TextBox();
			_cancelButton = new Button();
			_okButton = new Button();
			Label label1 = new Label();
			Label label2 = new Label();
			Label label3 = new Label();
			Label label4 = new Label();
			SuspendLayout();

			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";

			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";

			// label3
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";

			// label4
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";

			// _masterPasswordTextBox
			resources.ApplyResources(_masterPasswordTextBox, "_masterPasswordTextBox");
			_masterPasswordTextBox.Name = "_masterPasswordTextBox";

			// _confirmMasterPasswordTextBox
			resources.ApplyResources(_confirmMasterPasswordTextBox, "_confirmMasterPasswordTextBox");
			_confirmMasterPasswordTextBox.Name = "_confirmMasterPasswordTextBox";

			// _cancelButton
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;

			// _okButton
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += new EventHandler(OnOkButtonClick);

			// PasswordManagerSetupDialog
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(label4);
			Controls.Add(_confirmMasterPasswordTextBox);
			Controls.Add(label3);
			Controls.Add(_masterPasswordTextBox);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PasswordManagerSetupDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
