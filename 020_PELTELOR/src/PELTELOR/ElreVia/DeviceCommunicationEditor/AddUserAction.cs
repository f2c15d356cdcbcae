/*
 * Adds one user when the action runs, by handing the stored name and flags to the base class's
 * AddUser helper inside Change.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Adds a user to the device's user list.</summary>
	internal class AddUserAction : UserManagementAction
	{
		private readonly string _userName;
		private readonly DeviceUserManagementFlags _flags;

		public AddUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, string userName, string password, string context, DeviceUserManagementFlags flags)
			: base(groupListModel, userListModel, userMgmt)
		{
			_userName = userName;
			_flags = flags;
		}

		protected override void Change(XmlElement lists)
		{
			// EditUserAction reaches the same helper with an existing user's name.
			AddUser(lists, _userName, _flags);
		}
	}
}
