/*
 * Removes one user when the action runs: the constructor keeps the user's name, and Change passes
 * it, with the lists element, to the base class's RemoveUser helper.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Removes a user from the device's user list and from its groups.</summary>
	internal class DeleteUserAction : UserManagementAction
	{
		private readonly string _userName;

		public DeleteUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, string name)
			: base(groupListModel, userListModel, userMgmt)
		{
			_userName = name;
		}

		protected override void Change(XmlElement lists)
		{
			RemoveUser(lists, _userName);
		}
	}
}
