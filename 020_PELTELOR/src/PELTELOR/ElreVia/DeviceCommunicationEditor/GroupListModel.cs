/*
 * Holds the device's groups as the root nodes of a one-column tree table model. Refill rebuilds
 * the nodes from the group list, and Clear empties them.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>The groups of the device's user management, one node each, by name.</summary>
	internal class GroupListModel : AbstractTreeTableModel
	{
		private readonly IDeviceUserManagement _userMgmt;

		public GroupListModel(TreeTableView view, IDeviceUserManagement userMgmt)
		{
			_userMgmt = userMgmt;
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void Refill()
		{
			// Clearing first means that repeated Refill calls never duplicate rows.
			UnderlyingModel.ClearRootNodes();
			foreach (IDeviceGroup item in _userMgmt.GroupList)
				UnderlyingModel.AddRootNode(new GroupNode(_userMgmt, item));
		}

		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}
	}
}
