using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Offers the account of this machine's user to import as a device user; the checked ones are
	/// the selection (names, no groups).
	/// </summary>
	internal class ImportUsersDialog : Form
	{
		private readonly CheckedListBox _usersBox = new CheckedListBox();

		public ImportUsersDialog()
		{
			_usersBox.Dock = DockStyle.Fill;
			_usersBox.Items.Add(Environment.UserName, false);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Dock = DockStyle.Bottom;
			Controls.Add(_usersBox);
			Controls.Add(okButton);
			AcceptButton = okButton;
		}

		public void GetSelection(out Guid[] userSids, out string[] userNames, out string[][] userGroupNames)
		{
			List<string> names = new List<string>();
			foreach (object item in _usersBox.CheckedItems)
				names.Add((string)item);
			userNames = names.ToArray();
			userSids = new Guid[userNames.Length];
			userGroupNames = new string[userNames.Length][];
		}
	}
}
