using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>A group of the device in the groups list: its name, members and flags as the page reads them.</summary>
	internal class GroupNode : ITreeTableNode, IGroup
	{
		private readonly IDeviceGroup _group;

		internal GroupNode(IDeviceUserManagement userMgmt, IDeviceGroup group)
		{
			UserMgmt = userMgmt;
			_group = group;
		}

		internal IDeviceUserManagement UserMgmt { get; private set; }

		public IGroup Group
		{
			get { return this; }
		}

		public string Name
		{
			get { return _group.Name; }
		}

		/// <summary>
		/// The administrator group is fixed; a group is writeable when its rights may change, and
		/// deletable when the group list allows removing and it is not fixed.
		/// </summary>
		public DeviceGroupFlags Flags
		{
			get
			{
				DeviceGroupFlags flags = 0;
				bool bFixed = (_group.Flags & DeviceUserManagementFlags.AdministratorGroup) != 0;
				if (bFixed)
					flags |= DeviceGroupFlags.Fixed;
				if ((_group.Flags & DeviceUserManagementFlags.AllowRightsChange) != 0 || (UserMgmt.GroupList.Flags & DeviceUserManagementFlags.AddRemove) != 0)
					flags |= DeviceGroupFlags.Writeable;
				if (!bFixed && (UserMgmt.GroupList.Flags & DeviceUserManagementFlags.AddRemove) != 0)
					flags |= DeviceGroupFlags.DeleteAllowed;
				return flags;
			}
		}

		/// <summary>The users of the device that are members of the group.</summary>
		public IEnumerable<IUser> GetAllUserMembers(bool bRecursive)
		{
			foreach (IDeviceUser user in UserMgmt.UserList)
			{
				if (_group.UserMembers.Contains(user.Name))
					yield return new UserNode(UserMgmt, user);
			}
		}

		public int ChildCount { get { return 0; } }

		public bool HasChildren { get { return false; } }

		public ITreeTableNode Parent { get { return null; } }

		public ITreeTableNode GetChild(int nIndex) { return null; }

		public int GetIndex(ITreeTableNode node) { return -1; }

		public object GetValue(int nColumnIndex) { return _group.Name; }

		public void SetValue(int nColumnIndex, object value) { }

		public bool IsEditable(int nColumnIndex) { return false; }

		public void SwapChildren(int nIndex1, int nIndex2) { }
	}
}
