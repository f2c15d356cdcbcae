/*
 * Replaces an existing group when the action runs, by calling SetGroup with the group's old and
 * new names, its new members, and the same flags AddGroupAction uses.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Renames a group of the device and sets its members.</summary>
	internal class EditGroupAction : UserManagementAction
	{
		private readonly string _oldName;
		private readonly string _groupName;
		private readonly string[] _userMembers;
		private readonly string[] _groupMembers;

		public EditGroupAction(GroupNode groupNode, GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, string groupName, string[] userMembers, string[] groupMembers)
			: base(groupListModel, userListModel, groupNode.UserMgmt)
		{
			// The old name is read once here, so Change always targets the group by the name it
			// had when the action was built.
			_oldName = groupNode.Group.Name;
			_groupName = groupName;
			_userMembers = userMembers;
			_groupMembers = groupMembers;
		}

		protected override void Change(XmlElement lists)
		{
			SetGroup(lists, _oldName, _groupName, DeviceUserManagementFlags.AllowRightsChange | DeviceUserManagementFlags.AddRemove, _userMembers, _groupMembers);
		}
	}
}
