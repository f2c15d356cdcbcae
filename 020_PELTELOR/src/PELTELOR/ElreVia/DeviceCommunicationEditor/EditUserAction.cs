/*
 * Updates a user's flags when the action runs, through the same AddUser helper that AddUserAction
 * uses, with the name taken from the user node.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Sets the flags of a user of the device.</summary>
	internal class EditUserAction : UserManagementAction
	{
		private readonly string _userName;
		private readonly DeviceUserManagementFlags _flags;

		public EditUserAction(UserNode userNode, GroupListModel groupListModel, UserListModel userListModel, string password, string context, DeviceUserManagementFlags flags)
			: base(groupListModel, userListModel, userNode.UserMgmt)
		{
			// The name is read at construction, and Change uses this copy.
			_userName = userNode.User.Name;
			_flags = flags;
		}

		protected override void Change(XmlElement lists)
		{
			AddUser(lists, _userName, _flags);
		}
	}
}
