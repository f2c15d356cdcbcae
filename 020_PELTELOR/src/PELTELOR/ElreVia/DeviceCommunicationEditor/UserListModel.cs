/*
 * Shows the device's users as a flat table with one column and no header. Refill rebuilds all root
 * nodes from the management's current user list, and the undoable actions call it after every
 * change.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>The users of the device's user management, one node each, by name.</summary>
	internal class UserListModel : AbstractTreeTableModel
	{
		private readonly IDeviceUserManagement _userMgmt;

		public UserListModel(TreeTableView view, IDeviceUserManagement userMgmt)
		{
			_userMgmt = userMgmt;
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void Refill()
		{
			// Clearing first keeps repeated refills from duplicating users.
			UnderlyingModel.ClearRootNodes();
			foreach (IDeviceUser item in _userMgmt.UserList)
				UnderlyingModel.AddRootNode(new UserNode(_userMgmt, item));
		}

		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}
	}
}
