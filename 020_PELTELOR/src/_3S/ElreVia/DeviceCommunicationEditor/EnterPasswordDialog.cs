/*
 * Modal dialog that asks for the password of a known user. The caller calls Initialize with the
 * user ID and name, shows the form, and then reads Password. The OK handler checks the typed
 * password against the primary project's authentication and keeps the dialog open when the check
 * fails.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Dialog for entering a password for login
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_users_and_groups.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/users_and_groups.htm")]
	public class EnterPasswordDialog : Form
	{
		/// <summary>
		/// Set by Initialize and used only by the OK handler's password check, so it stays
		/// Guid.Empty until Initialize is called.
		/// </summary>
		private Guid _userId;
		private System.ComponentModel.IContainer components;
		private TextBox _userNameTextBox;
		private TextBox _passwordTextBox;
		private Button _cancelButton;
		private Button _okButton;

		public EnterPasswordDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must run before the dialog is shown; the name is only displayed in a read-only box,
		/// while the ID decides whose password is checked.
		/// </summary>
		internal void Initialize(Guid userId, string stUserName)
		{
			_userId = userId;
			_userNameTextBox.Text = stUserName;
		}

		internal string Password
		{
			get { return _passwordTextBox.Text; }
		}

		#region Ereignishandler
		private void _okButton_Click(object sender, System.EventArgs e)
		{
			int appHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// The check runs against the authentication of the primary project, not against any
			// project chosen by the caller.
			if (!APEnvironment.UserManagement.GetAuthentication(appHandle).CheckPassword(_userId, _passwordTextBox.Text))
			{				
				APEnvironment.MessageService.Error(Strings.WrongPassword, "Error_WrongPassword");
				// The OK button's DialogResult is OK, so the form would close after this click;
				// resetting it to None keeps the dialog open so the user can try again.
				DialogResult = DialogResult.None;
				return;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generierter Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterPasswordDialog));
			this._userNameTextBox = new System.Windows.Forms.TextBox();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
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
			// label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			// _userNameTextBox
			// 
			resources.ApplyResources(this._userNameTextBox, "_userNameTextBox");
			this._userNameTextBox.Name = "_userNameTextBox";
			this._userNameTextBox.ReadOnly = true;
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.UseSystemPasswordChar = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(label3);
			this.Controls.Add(this._passwordTextBox);
			this.Controls.Add(this._userNameTextBox);
			this.Controls.Add(label2);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterPasswordDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
