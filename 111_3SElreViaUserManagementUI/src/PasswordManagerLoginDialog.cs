/*
 * Asks for the password manager's master password. OK is enabled only while the typed text is
 * accepted by the password manager, and this is rechecked on load and on every text change, so OK
 * can only close the dialog with a correct password. After a Yes to a confirmation prompt, the
 * forgot-password button clears the password manager and closes the dialog with Cancel.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Dialog for entering the password manager master password.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_struct_project_protection_storage.htm")]
	public partial class PasswordManagerLoginDialog : Form
	{
		/// <summary>
		/// Creates an instance of this type.
		/// </summary>
		public PasswordManagerLoginDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets the entered master password.
		/// </summary>
		public string MasterPassword
		{
			get
			{
				return _textBox.Text;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			// Stays disabled whenever no password manager exists.
			_okButton.Enabled = APEnvironment.PasswordMgrOrNull != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(_textBox.Text);
		}

		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnForgotThePasswordButtonClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull != null && APEnvironment.Engine.MessageService.Prompt(Strings.PromptClearPasswordManager, PromptChoice.YesNo, PromptResult.No) == PromptResult.Yes)
			{
				APEnvironment.PasswordMgrOrNull.Clear();
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}
	}
}
