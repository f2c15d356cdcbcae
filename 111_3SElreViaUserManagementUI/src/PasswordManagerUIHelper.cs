/*
 * Adds password manager support to a login dialog supplied through IPasswordManagerHost. The
 * constructor shows the host's password manager button only when a password manager and a subject
 * exist. It pre-fills the credentials when a cached master password is still accepted. Clicking
 * the button builds a context menu for using a stored user, saving the typed credentials or
 * opening the full manager. Each of those actions first passes through SetupPasswordManager, which
 * reuses the cached master password or obtains one through the setup or login dialog. The master
 * password is held in a static property, so it is shared by every helper instance.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Helper for using password manager.
	/// </summary>
	class PasswordManagerUIHelper
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="host">The host.</param>
		public PasswordManagerUIHelper(IPasswordManagerHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			Host = host;

			Host.PasswordManagerButton.Visible = APEnvironment.PasswordMgrOrNull != null && Host.Subject != null;
			// The click handler is attached even when the button is hidden.
			Host.PasswordManagerButton.Click += new EventHandler(OnPasswordManagerButtonClick);

			// Because MasterPassword is static, a password entered through an earlier helper lets
			// this one pre-fill without prompting; it is checked again before use, and a null or
			// rejected value skips pre-filling.
			if (MasterPassword != null && APEnvironment.PasswordMgrOrNull != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(MasterPassword))
			{
				int nCount = 0;
				string strSingleUserName = null;
				foreach (string strUserName in APEnvironment.PasswordMgrOrNull.GetUsers(Host.Subject))
				{
					nCount++;
					strSingleUserName = strUserName;
				}

				// Only a single stored user gives an unambiguous choice; with none or several
				// users the text boxes stay untouched.
				if (nCount == 1)
				{
					// fill textboxes automatically
					Host.UserNameTextBox.Text = strSingleUserName;
					Host.PasswordTextBox.Text = APEnvironment.PasswordMgrOrNull.GetPassword(Host.Subject, strSingleUserName, MasterPassword);
				}
			}
		}

		IPasswordManagerHost Host
		{
			get;
			set;
		}

		static string MasterPassword
		{
			get;
			set;
		}

		void OnPasswordManagerButtonClick(object sender, EventArgs e)
		{
			ContextMenuStrip menu = new ContextMenuStrip();

			if (APEnvironment.PasswordMgrOrNull != null)
			{
				foreach (string strUserName in APEnvironment.PasswordMgrOrNull.GetUsers(Host.Subject))
				{
					ToolStripMenuItem menuItem = new ToolStripMenuItem(string.Format(Strings.PasswordMgr_UseCredentials, strUserName), null, new EventHandler(OnUseCredentialsClick));
					menuItem.Tag = strUserName;
					menu.Items.Add(menuItem);
				}
			}

			// A separator is added only when at least two user items precede it, so with one
			// stored user the save item follows directly, and with none there is nothing to
			// separate.
			if (menu.Items.Count > 1)
			{
				menu.Items.Add(new ToolStripSeparator());
			}

			ToolStripMenuItem saveMenuItem = new ToolStripMenuItem(Strings.PasswordMgr_SaveCredentials, null, new EventHandler(OnSaveCredentialsClick));
			menu.Items.Add(saveMenuItem);

			ToolStripMenuItem openPasswordMenuItem = new ToolStripMenuItem(Strings.PasswordMgr_OpenPasswordMgr, null, new EventHandler(OnOpenPasswordMgrClick));
			menu.Items.Add(openPasswordMenuItem);

			// Opens the menu just below the button's lower left corner.
			menu.Show(Host.PasswordManagerButton, 0, Host.PasswordManagerButton.Height + 1);
		}

		void OnUseCredentialsClick(object sender, EventArgs e)
		{
			// check state
			if (APEnvironment.PasswordMgrOrNull == null || !SetupPasswordManager())
			{
				return;
			}

			// get user name
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			// The user name comes from the Tag set when the menu was built; a sender without a
			// string tag ends the action.
			string strUserName = menu != null ? menu.Tag as string : null;
			if (strUserName == null)
			{
				return;
			}

			// get password
			string strPassword = APEnvironment.PasswordMgrOrNull.GetPassword(Host.Subject, strUserName, MasterPassword);
			// A null password from the manager leaves the host dialog open and unchanged.
			if (strPassword == null)
			{
				return;
			}

			// fill textboxes and close login dialog
			Host.UserNameTextBox.Text = strUserName;
			Host.PasswordTextBox.Text = strPassword;
			// Setting DialogResult before Close makes the host's ShowDialog report OK, as if the
			// user had confirmed the filled credentials.
			Host.Dialog.DialogResult = DialogResult.OK;
			Host.Dialog.Close();
		}

		void OnSaveCredentialsClick(object sender, EventArgs e)
		{
			// check state
			if (APEnvironment.PasswordMgrOrNull == null || !SetupPasswordManager())
			{
				return;
			}
			// A user name is required, but the password is passed on as typed, even when empty.
			if (Host.UserNameTextBox.Text.Length == 0)
			{
				APEnvironment.MessageService.Error(Strings.LoginNameRequired, "LoginNameRequired", new object[0]);
				return;
			}

			APEnvironment.PasswordMgrOrNull.SetPassword(Host.Subject, Host.UserNameTextBox.Text, Host.PasswordTextBox.Text, MasterPassword);
		}

		/// <summary>
		/// Setup password manager if necessary: either ask user to setup a master password or ask for the master password.
		/// </summary>
		/// <returns>true if the password manager is setup</returns>
		bool SetupPasswordManager()
		{
			// already setup
			if (APEnvironment.PasswordMgrOrNull == null)
			{
				return false;
			}
			// A cached master password is reused only while the manager still accepts it.
			if (MasterPassword != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(MasterPassword))
			{
				return true;
			}

			// is no master password set?
			if (APEnvironment.PasswordMgrOrNull.CheckMasterPassword(String.Empty))
			{
				// ask user to setup a master password
				PasswordManagerSetupDialog dialog = new PasswordManagerSetupDialog();
				if (dialog.ShowDialog(Host.Dialog) == DialogResult.OK)
				{
					MasterPassword = dialog.MasterPassword;
					// The setup dialog returns OK only with a non-empty password typed identically
					// twice, which then replaces the empty master password and is cached for later
					// calls.
					APEnvironment.PasswordMgrOrNull.ChangeMasterPassword(String.Empty, MasterPassword);

					return true;
				}

				return false;
			}
			else
			{
				// ask user to enter master password
				PasswordManagerLoginDialog dialog = new PasswordManagerLoginDialog();
				// The login dialog enables OK only for a password the manager accepts, so the
				// cached value is valid here; Cancel, including the close after clearing via the
				// forgot button, returns false.
				if (dialog.ShowDialog(Host.Dialog) == DialogResult.OK)
				{
					MasterPassword = dialog.MasterPassword;

					return true;
				}

				return false;
			}
		}

		void OnOpenPasswordMgrClick(object sender, EventArgs e)
		{
			// show password manager dialog
			if (!SetupPasswordManager())
			{
				return;
			}

			PasswordManagerDialog dialog = new PasswordManagerDialog();
			// SetupPasswordManager has just ensured that MasterPassword holds an accepted value
			// for the dialog to use.
			dialog.Initialize(MasterPassword);
			dialog.ShowDialog(Host.Dialog);
		}
	}
}
