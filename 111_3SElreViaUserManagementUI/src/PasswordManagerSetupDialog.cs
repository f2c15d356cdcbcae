using System;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Dialog for setting the password manager master password.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_logon_via_user_account.htm")]
	public partial class PasswordManagerSetupDialog : Form
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		public PasswordManagerSetupDialog()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Gets the master password.
		/// </summary>
		public string MasterPassword
		{
			get;
			private set;
		}

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// Reset first so that a rejected attempt leaves MasterPassword null.
			MasterPassword = null;
			// An empty password is rejected because the helper treats an empty master password as
			// not yet set up.
			if (_masterPasswordTextBox.Text.Length == 0)
			{
				APEnvironment.Engine.MessageService.Error(Strings.PasswordMgr_MasterPasswordRequired);
				// None keeps the dialog open despite the OK button's DialogResult, so the user can
				// correct the input.
				DialogResult = DialogResult.None;
				return;
			}
			if (_masterPasswordTextBox.Text != _confirmMasterPasswordTextBox.Text)
			{
				APEnvironment.Engine.MessageService.Error(Strings.PasswordMismatch);
				DialogResult = DialogResult.None;
				return;
			}

			MasterPassword = _masterPasswordTextBox.Text;
			DialogResult = DialogResult.OK;
		}
	}
}
