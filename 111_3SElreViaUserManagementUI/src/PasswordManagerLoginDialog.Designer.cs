using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UserManagementUI
{
	partial class PasswordManagerLoginDialog
	{
		private IContainer components;
		private TextBox _textBox;
		private Button _okButton;
		private Button _cancelButton;
		private Button _forgotThePasswordButton;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordManagerLoginDialog));
			_textBox = new TextBox();
			_okButton = new Button();
			_cancelButton = new Button();
			_forgotThePasswordButton = new Button();
			Label label1 = new Label();
			Label label2 = new Label();
			SuspendLayout();

			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";

			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";

			// _textBox
			resources.ApplyResources(_textBox, "_textBox");
			_textBox.Name = "_textBox";
			_textBox.TextChanged += new EventHandler(OnTextBoxTextChanged);

			// _okButton
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;

			// _cancelButton
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;

			// _forgotThePasswordButton
			resources.ApplyResources(_forgotThePasswordButton, "_forgotThePasswordButton");
			_forgotThePasswordButton.Name = "_forgotThePasswordButton";
			_forgotThePasswordButton.UseVisualStyleBackColor = true;
			_forgotThePasswordButton.Click += new EventHandler(OnForgotThePasswordButtonClick);

			// PasswordManagerLoginDialog
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_forgotThePasswordButton);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(label2);
			Controls.Add(_textBox);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PasswordManagerLoginDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
