using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>A user of the device in the users list: its name, and its flags as the page reads them.</summary>
	internal class UserNode : ITreeTableNode, IUser
	{
		private readonly IDeviceUser _user;

		internal UserNode(IDeviceUserManagement userMgmt, IDeviceUser user)
		{
			UserMgmt = userMgmt;
			_user = user;
		}

		internal IDeviceUserManagement UserMgmt { get; private set; }

		public IUser User
		{
			get { return this; }
		}

		public string Name
		{
			get { return _user.Name; }
		}

		/// <summary>
		/// Writeable and deletable when the device's user list allows adding and removing; the
		/// password flags from the user's own.
		/// </summary>
		public DeviceUserFlags Flags
		{
			get
			{
				DeviceUserFlags flags = 0;
				if ((UserMgmt.UserList.Flags & DeviceUserManagementFlags.AddRemove) != 0)
					flags |= DeviceUserFlags.Writeable | DeviceUserFlags.DeleteAllowed;
				if ((_user.Flags & DeviceUserManagementFlags.CanChangePassword) != 0)
					flags |= DeviceUserFlags.CantChangePasswordWhenOnline;
				if ((_user.Flags & DeviceUserManagementFlags.MustChangePasswordAtNextLogin) == 0)
					flags |= DeviceUserFlags.NoChangePasswordWhenOnline;
				return flags;
			}
		}

		public int ChildCount { get { return 0; } }

		public bool HasChildren { get { return false; } }

		public ITreeTableNode Parent { get { return null; } }

		public ITreeTableNode GetChild(int nIndex) { return null; }

		public int GetIndex(ITreeTableNode node) { return -1; }

		public object GetValue(int nColumnIndex) { return _user.Name; }

		public void SetValue(int nColumnIndex, object value) { }

		public bool IsEditable(int nColumnIndex) { return false; }

		public void SwapChildren(int nIndex1, int nIndex2) { }
	}
}
