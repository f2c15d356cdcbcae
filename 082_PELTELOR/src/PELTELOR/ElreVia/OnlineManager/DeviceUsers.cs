/*
 * Holds the device's user management in memory as users, groups and the two lists that own them,
 * and writes and reads that state as XML. DeviceUserList and DeviceGroupList each keep their
 * entries in a private list, hand them out by index and by enumeration, and take new ones through
 * AddNoCheck. Save writes a UserList or GroupList element with a Flags attribute and one child per
 * entry. Load clears the list first and rebuilds it from such an element, so loading replaces the
 * entries and never merges them. Flags are written and parsed as unsigned decimal text in the
 * invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// A user of the device's user management, as uploaded from the device or loaded from the
	/// project. The password is kept only as the hash the device knows.
	/// </summary>
	internal class DeviceUser : IDeviceUser
	{
		private readonly DeviceUserManagement _userManagement;

		internal DeviceUser(DeviceUserManagement userManagement, DeviceUserManagementFlags flags, string stName)
		{
			_userManagement = userManagement;
			Flags = flags;
			Name = stName;
		}

		public string Name { get; private set; }

		public DeviceUserManagementFlags Flags { get; private set; }

		internal string PasswordHash { get; private set; }

		/// <summary>
		/// Stores the hash as given; a null hash is kept, and Save then leaves the PasswordHash
		/// attribute out.
		/// </summary>
		internal void SetPasswordHashNoCheck(string stPasswordHash)
		{
			PasswordHash = stPasswordHash;
		}
	}

	/// <summary>
	/// A group of the device's user management with the names of its member users and groups.
	/// </summary>
	internal class DeviceGroup : IDeviceGroup
	{
		private readonly DeviceUserManagement _userManagement;

		internal DeviceGroup(DeviceUserManagement userManagement, DeviceUserManagementFlags flags, string stName, LList<string> userMembers, LList<string> groupMembers)
		{
			_userManagement = userManagement;
			Flags = flags;
			Name = stName;
			// The List constructor copies the member names, so later changes to the LList passed
			// in do not reach the group.
			UserMembers = new List<string>(userMembers);
			GroupMembers = new List<string>(groupMembers);
		}

		public string Name { get; private set; }

		public DeviceUserManagementFlags Flags { get; private set; }

		public IList<string> UserMembers { get; private set; }

		/// <summary>
		/// Unlike UserMembers this is internal, but Save and Load carry it all the same.
		/// </summary>
		internal IList<string> GroupMembers { get; private set; }
	}

	/// <summary>
	/// The users of the device's user management. Saved to and loaded from the project as XML.
	/// </summary>
	internal class DeviceUserList : IDeviceUserList
	{
		private readonly DeviceUserManagement _userManagement;
		private readonly List<DeviceUser> _users = new List<DeviceUser>();

		internal DeviceUserList(DeviceUserManagement userManagement)
		{
			_userManagement = userManagement;
		}

		public DeviceUserManagementFlags Flags { get; internal set; }

		public int Count
		{
			get { return _users.Count; }
		}

		public IDeviceUser this[int nIndex]
		{
			get { return _users[nIndex]; }
		}

		/// <summary>
		/// Adds the user as the device reported it, without checking the name against the others.
		/// </summary>
		internal void AddNoCheck(DeviceUser user)
		{
			_users.Add(user);
		}

		public IEnumerator<IDeviceUser> GetEnumerator()
		{
			// Yields lazily from the live list, so adding a user while a caller is still
			// enumerating makes the List enumerator throw on its next step.
			foreach (DeviceUser user in _users)
				yield return user;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal void Save(XmlWriter writer)
		{
			writer.WriteStartElement("UserList");
			// Casting to uint before formatting writes the flags as a plain number rather than as
			// enum names, which is the form Load parses back.
			writer.WriteAttributeString("Flags", ((uint)Flags).ToString(CultureInfo.InvariantCulture));
			foreach (DeviceUser user in _users)
			{
				writer.WriteStartElement("User");
				writer.WriteAttributeString("Name", user.Name);
				writer.WriteAttributeString("Flags", ((uint)user.Flags).ToString(CultureInfo.InvariantCulture));
				// A user without a hash gets no attribute, and Load sets a hash only when the
				// attribute exists, so a null hash is still null after a save and load.
				if (user.PasswordHash != null)
					writer.WriteAttributeString("PasswordHash", user.PasswordHash);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		internal void Load(XmlElement element)
		{
			_users.Clear();
			// If the Flags attribute is missing or not a number, Parse throws after the list was
			// already cleared, which leaves it empty.
			Flags = (DeviceUserManagementFlags)UInt32.Parse(element.GetAttribute("Flags"), CultureInfo.InvariantCulture);
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement userElement = node as XmlElement;
				// Text, comments and elements with any other name are skipped, so only User
				// children become entries.
				if (userElement == null || userElement.Name != "User")
					continue;
				DeviceUser user = new DeviceUser(_userManagement, (DeviceUserManagementFlags)UInt32.Parse(userElement.GetAttribute("Flags"), CultureInfo.InvariantCulture), userElement.GetAttribute("Name"));
				if (userElement.HasAttribute("PasswordHash"))
					user.SetPasswordHashNoCheck(userElement.GetAttribute("PasswordHash"));
				_users.Add(user);
			}
		}
	}

	/// <summary>
	/// The groups of the device's user management. Saved to and loaded from the project as XML.
	/// </summary>
	internal class DeviceGroupList : IDeviceGroupList
	{
		private readonly DeviceUserManagement _userManagement;
		private readonly List<DeviceGroup> _groups = new List<DeviceGroup>();

		internal DeviceGroupList(DeviceUserManagement userManagement)
		{
			_userManagement = userManagement;
		}

		public DeviceUserManagementFlags Flags { get; internal set; }

		public int Count
		{
			get { return _groups.Count; }
		}

		public IDeviceGroup this[int nIndex]
		{
			get { return _groups[nIndex]; }
		}

		/// <summary>The group with the name, or null.</summary>
		public IDeviceGroup this[string stName]
		{
			// Exact, case-sensitive name match; if two groups share a name, Find returns the one
			// added first.
			get { return _groups.Find(g => g.Name == stName); }
		}

		internal void AddNoCheck(DeviceGroup group)
		{
			_groups.Add(group);
		}

		public IEnumerator<IDeviceGroup> GetEnumerator()
		{
			foreach (DeviceGroup group in _groups)
				yield return group;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal void Save(XmlWriter writer)
		{
			writer.WriteStartElement("GroupList");
			writer.WriteAttributeString("Flags", ((uint)Flags).ToString(CultureInfo.InvariantCulture));
			foreach (DeviceGroup group in _groups)
			{
				writer.WriteStartElement("Group");
				writer.WriteAttributeString("Name", group.Name);
				writer.WriteAttributeString("Flags", ((uint)group.Flags).ToString(CultureInfo.InvariantCulture));
				// Members are written in list order, users before groups; Load sorts them back by
				// element name, so the order between the two kinds does not matter.
				foreach (string stUser in group.UserMembers)
					writer.WriteElementString("UserMember", stUser);
				foreach (string stGroup in group.GroupMembers)
					writer.WriteElementString("GroupMember", stGroup);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		internal void Load(XmlElement element)
		{
			_groups.Clear();
			Flags = (DeviceUserManagementFlags)UInt32.Parse(element.GetAttribute("Flags"), CultureInfo.InvariantCulture);
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement groupElement = node as XmlElement;
				if (groupElement == null || groupElement.Name != "Group")
					continue;
				LList<string> users = new LList<string>();
				LList<string> groups = new LList<string>();
				// Children with other names are ignored, and the whole InnerText of a member
				// element is taken as the name.
				foreach (XmlNode member in groupElement.ChildNodes)
				{
					if (member.Name == "UserMember")
						users.Add(member.InnerText);
					else if (member.Name == "GroupMember")
						groups.Add(member.InnerText);
				}
				// Flags are parsed as for users, so a bad value throws here after the groups
				// before it were already added.
				_groups.Add(new DeviceGroup(_userManagement, (DeviceUserManagementFlags)UInt32.Parse(groupElement.GetAttribute("Flags"), CultureInfo.InvariantCulture), groupElement.GetAttribute("Name"), users, groups));
			}
		}
	}
}
