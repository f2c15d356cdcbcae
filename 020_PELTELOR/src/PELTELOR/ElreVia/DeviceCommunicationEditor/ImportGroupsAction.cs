/*
 * Adds several groups in one action. It calls SetGroup once per name, with no old name, the same
 * flags as AddGroupAction, and no group members.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Adds the selected groups, each with its user members.</summary>
	internal class ImportGroupsAction : UserManagementAction
	{
		private readonly string[] _groupNames;
		private readonly string[][] _userNames;

		public ImportGroupsAction(TreeTableView groupsView, GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string[] groupNames, string[][] userNames)
			: base(groupListModel, userListModel, userMgmt)
		{
			_groupNames = groupNames;
			_userNames = userNames;
		}

		protected override void Change(XmlElement lists)
		{
			for (int i = 0; i < _groupNames.Length; i++)
				SetGroup(lists, null, _groupNames[i], DeviceUserManagementFlags.AllowRightsChange | DeviceUserManagementFlags.AddRemove, _userNames != null && i < _userNames.Length ? _userNames[i] : null, null);
		}
	}
}
