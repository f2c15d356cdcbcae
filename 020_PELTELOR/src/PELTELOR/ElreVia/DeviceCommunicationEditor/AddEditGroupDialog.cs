/*
 * Lets the user name a group and pick its user and group members, in a dialog built entirely in
 * code. Initialize must run before the dialog is shown, to fill the two checked lists. After the
 * dialog closes, GroupName, UserMembers and GroupMembers read the current text and the checked
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Asks for a group's name, its user members (from the device's users) and its group members
	/// (from the device's other groups).
	/// </summary>
	internal class AddEditGroupDialog : Form
	{
		private readonly TextBox _nameBox = new TextBox();
		private readonly CheckedListBox _usersBox = new CheckedListBox();
		private readonly CheckedListBox _groupsBox = new CheckedListBox();
		private bool _bFixedGroup;

		public AddEditGroupDialog()
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			Button okButton = new Button();
			okButton.Text = "OK";
			// A button with a DialogResult closes a modal form with that result; AcceptButton and
			// CancelButton map Enter and Escape to these buttons.
			okButton.DialogResult = DialogResult.OK;
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			panel.Controls.AddRange(new Control[] { _nameBox, _usersBox, _groupsBox, okButton, cancelButton });
			Controls.Add(panel);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		public string GroupName
		{
			get { return _nameBox.Text; }
		}

		public IList<string> UserMembers
		{
			get { return Checked(_usersBox); }
		}

		public IList<string> GroupMembers
		{
			get { return Checked(_groupsBox); }
		}

		/// <summary>Sets the title and name and lists the device's users and groups, the group's own members checked.</summary>
		public void Initialize(string stTitle, string stName, bool bFixedGroup, IDeviceUserManagement userMgmt)
		{
			Text = stTitle;
			_nameBox.Text = stName;
			_bFixedGroup = bFixedGroup;
			// An empty or null name skips the lookup, so no user is pre-checked; otherwise the
			// named group's user members are checked.
			IDeviceGroup group = string.IsNullOrEmpty(stName) ? null : userMgmt.GroupList[stName];
			foreach (IDeviceUser user in userMgmt.UserList)
				_usersBox.Items.Add(user.Name, group != null && group.UserMembers.Contains(user.Name));
			foreach (IDeviceGroup other in userMgmt.GroupList)
			{
				// The group itself is left out of the group list, so it can't be picked as its own
				// member.
				if (other.Name != stName)
					_groupsBox.Items.Add(other.Name, false);
			}
		}

		private static IList<string> Checked(CheckedListBox box)
		{
			List<string> names = new List<string>();
			// The cast holds because Initialize adds only name strings.
			foreach (object item in box.CheckedItems)
				names.Add((string)item);
			return names;
		}
	}
}
