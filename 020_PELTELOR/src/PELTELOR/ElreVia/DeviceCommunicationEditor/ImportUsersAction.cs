/*
 * Adds several users in one action. For each name it calls AddUser with a fixed flags value, then
 * AddMember for each group listed for that user at the same index.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Adds the selected users, each to those of its groups that the device has.</summary>
	internal class ImportUsersAction : UserManagementAction
	{
		private readonly string[] _userNames;
		private readonly string[][] _userGroupNames;

		public ImportUsersAction(UserControl page, TreeTableView usersView, GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, Guid[] userSids, string[] userNames, string[][] userGroupNames)
			: base(groupListModel, userListModel, userMgmt)
		{
			_userNames = userNames;
			_userGroupNames = userGroupNames;
		}

		protected override void Change(XmlElement lists)
		{
			for (int i = 0; i < _userNames.Length; i++)
			{
				AddUser(lists, _userNames[i], (DeviceUserManagementFlags)0xff);
				// Membership is added only after the user exists, and only when a group list
				// exists at that index: names {a, b} with lists {{g1}} put a into g1 and b into no
				// group.
				if (_userGroupNames != null && i < _userGroupNames.Length && _userGroupNames[i] != null)
				{
					foreach (string stGroup in _userGroupNames[i])
						AddMember(lists, stGroup, _userNames[i]);
				}
			}
		}
	}
}
