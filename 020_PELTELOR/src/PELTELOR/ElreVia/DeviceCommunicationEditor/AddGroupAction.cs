/*
 * Adds a new group when the action runs. Change passes null as the old name to SetGroup, the same
 * helper that EditGroupAction calls with a group's current name, along with the name, the members
 * and fixed flags.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Adds a group with its members to the device's group list.</summary>
	internal class AddGroupAction : UserManagementAction
	{
		private readonly string _groupName;
		private readonly string[] _userMembers;
		private readonly string[] _groupMembers;

		public AddGroupAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string groupName, string[] userMembers, string[] groupMembers)
			: base(groupListModel, userListModel, userMgmt)
		{
			_groupName = groupName;
			_userMembers = userMembers;
			_groupMembers = groupMembers;
		}

		protected override void Change(XmlElement lists)
		{
			// These are the same flags that EditGroupAction and ImportGroupsAction pass.
			SetGroup(lists, null, _groupName, DeviceUserManagementFlags.AllowRightsChange | DeviceUserManagementFlags.AddRemove, _userMembers, _groupMembers);
		}
	}
}
