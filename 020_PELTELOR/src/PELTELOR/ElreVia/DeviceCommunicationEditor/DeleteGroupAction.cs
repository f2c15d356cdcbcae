/*
 * Removes one group when the action runs: the constructor keeps the group's name, and Change hands
 * it, with the lists element, to the base class's RemoveGroup helper.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Removes a group from the device's group list.</summary>
	internal class DeleteGroupAction : UserManagementAction
	{
		private readonly string _groupName;

		public DeleteGroupAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string name)
			: base(groupListModel, userListModel, userMgmt)
		{
			_groupName = name;
		}

		protected override void Change(XmlElement lists)
		{
			RemoveGroup(lists, _groupName);
		}
	}
}
