namespace PELTELOR.ElreVia.SecurityManager.UI
{
	partial class UserConfigurationDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserConfigurationDialog));
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._hidePassword = new System.Windows.Forms.CheckBox();
			this._passwordStrength = new System.Windows.Forms.TextBox();
			this._passwordStrengthLabel = new System.Windows.Forms.Label();
			this._confirmPasswordLabel = new System.Windows.Forms.Label();
			this._confirmPasswordTextBox = new System.Windows.Forms.TextBox();
			this._comboGroup = new System.Windows.Forms.ComboBox();
			this._lbDefaultGroup = new System.Windows.Forms.Label();
			this._cbPwdCanBeChanged = new System.Windows.Forms.CheckBox();
			this._cbPwdMustBeChanged = new System.Windows.Forms.CheckBox();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.UseSystemPasswordChar = true;
			this._passwordTextBox.TextChanged += new System.EventHandler(this._passwordTextBox_TextChanged);
			// 
			// _hidePassword
			// 
			resources.ApplyResources(this._hidePassword, "_hidePassword");
			this._hidePassword.Name = "_hidePassword";
			this._hidePassword.UseVisualStyleBackColor = true;
			this._hidePassword.CheckedChanged += new System.EventHandler(this._hidePassword_CheckedChanged);
			// 
			// _passwordStrength
			// 
			this._passwordStrength.BackColor = System.Drawing.Color.Red;
			this._passwordStrength.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this._passwordStrength, "_passwordStrength");
			this._passwordStrength.Name = "_passwordStrength";
			this._passwordStrength.ReadOnly = true;
			this._passwordStrength.TabStop = false;
			// 
			// _passwordStrengthLabel
			// 
			resources.ApplyResources(this._passwordStrengthLabel, "_passwordStrengthLabel");
			this._passwordStrengthLabel.Name = "_passwordStrengthLabel";
			// 
			// _confirmPasswordLabel
			// 
			resources.ApplyResources(this._confirmPasswordLabel, "_confirmPasswordLabel");
			this._confirmPasswordLabel.Name = "_confirmPasswordLabel";
			// 
			// _confirmPasswordTextBox
			// 
			resources.ApplyResources(this._confirmPasswordTextBox, "_confirmPasswordTextBox");
			this._confirmPasswordTextBox.Name = "_confirmPasswordTextBox";
			this._confirmPasswordTextBox.UseSystemPasswordChar = true;
			this._confirmPasswordTextBox.TextChanged += new System.EventHandler(this._confirmPasswordTextBox_TextChanged);
			this._confirmPasswordTextBox.Enter += new System.EventHandler(this._confirmPasswordTextBox_Enter);
			// 
			// _comboGroup
			// 
			resources.ApplyResources(this._comboGroup, "_comboGroup");
			this._comboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboGroup.FormattingEnabled = true;
			this._comboGroup.Name = "_comboGroup";
			// 
			// _lbDefaultGroup
			// 
			resources.ApplyResources(this._lbDefaultGroup, "_lbDefaultGroup");
			this._lbDefaultGroup.Name = "_lbDefaultGroup";
			// 
			// _cbPwdCanBeChanged
			// 
			resources.ApplyResources(this._cbPwdCanBeChanged, "_cbPwdCanBeChanged");
			this._cbPwdCanBeChanged.Name = "_cbPwdCanBeChanged";
			this._cbPwdCanBeChanged.UseVisualStyleBackColor = true;
			this._cbPwdCanBeChanged.CheckedChanged += new System.EventHandler(this._cbPwdCanBeChanged_CheckedChanged);
			// 
			// _cbPwdMustBeChanged
			// 
			resources.ApplyResources(this._cbPwdMustBeChanged, "_cbPwdMustBeChanged");
			this._cbPwdMustBeChanged.Name = "_cbPwdMustBeChanged";
			this._cbPwdMustBeChanged.UseVisualStyleBackColor = true;
			// 
			// UserConfigurationDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cbPwdMustBeChanged);
			this.Controls.Add(this._cbPwdCanBeChanged);
			this.Controls.Add(this._lbDefaultGroup);
			this.Controls.Add(this._comboGroup);
			this.Controls.Add(this._confirmPasswordLabel);
			this.Controls.Add(this._passwordStrengthLabel);
			this.Controls.Add(this._passwordStrength);
			this.Controls.Add(this._hidePassword);
			this.Controls.Add(this._confirmPasswordTextBox);
			this.Controls.Add(label2);
			this.Controls.Add(this._passwordTextBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(label1);
			this.Controls.Add(this._nameTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserConfigurationDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.TextBox _passwordTextBox;
		private System.Windows.Forms.CheckBox _hidePassword;
		private System.Windows.Forms.TextBox _passwordStrength;
		private System.Windows.Forms.Label _passwordStrengthLabel;
		private System.Windows.Forms.Label _confirmPasswordLabel;
		private System.Windows.Forms.TextBox _confirmPasswordTextBox;
		private System.Windows.Forms.ComboBox _comboGroup;
		private System.Windows.Forms.CheckBox _cbPwdCanBeChanged;
		private System.Windows.Forms.CheckBox _cbPwdMustBeChanged;
		private System.Windows.Forms.Label _lbDefaultGroup;
	}
}
