/*
 * Gives user-management edits their undo and redo. The first Redo saves the current lists twice,
 * lets the subclass edit one copy, loads that copy into the management and saves the result. Later
 * Redo and Undo calls only reload the stored snapshot. Static helpers edit the lists XML by
 * element tag and Name attribute, and keep memberships consistent when users or groups are removed
 * or renamed. Both list models are refilled after every load.
 */
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// An undoable change of the device's user management. The lists are kept as the XML that
	/// <see cref="IDeviceUserManagement.Save"/> writes: the change edits that XML and loads it back;
	/// undo loads the lists as they were before, redo as they were after.
	/// </summary>
	internal abstract class UserManagementAction : IUndoableAction
	{
		protected readonly GroupListModel _groupListModel;
		protected readonly UserListModel _userListModel;
		protected readonly IDeviceUserManagement _userMgmt;
		/// <summary>
		/// Snapshot from the first Redo. Undo loads it, so Undo must follow at least one Redo.
		/// </summary>
		private XmlDocument _before;
		/// <summary>
		/// Null until the first Redo. Once it is set, Redo replays it instead of calling Change
		/// again.
		/// </summary>
		private XmlDocument _after;

		protected UserManagementAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt)
		{
			_groupListModel = groupListModel;
			_userListModel = userListModel;
			_userMgmt = userMgmt;
		}

		public virtual string Description
		{
			get { return GetType().Name; }
		}

		/// <summary>Changes the lists, given as the element that holds UserList and GroupList.</summary>
		protected abstract void Change(XmlElement lists);

		public object Redo()
		{
			if (_after == null)
			{
				// Two separate saves are needed: one stays untouched for Undo, and the other is
				// edited by Change.
				_before = SaveLists();
				XmlDocument doc = SaveLists();
				Change(doc.DocumentElement);
				_userMgmt.Load(doc.DocumentElement);
				// The after-state is saved again from the management rather than taken from the
				// edited XML, so it holds what Load actually accepted.
				_after = SaveLists();
			}
			else
			{
				_userMgmt.Load(_after.DocumentElement);
			}
			Refill();
			return null;
		}

		public object Undo()
		{
			_userMgmt.Load(_before.DocumentElement);
			Refill();
			return null;
		}

		/// <summary>
		/// Actions are never merged, so each one is its own undo step.
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>
		/// Either model may be null, and a null model is skipped.
		/// </summary>
		private void Refill()
		{
			if (_userListModel != null)
				_userListModel.Refill();
			if (_groupListModel != null)
				_groupListModel.Refill();
		}

		private XmlDocument SaveLists()
		{
			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				_userMgmt.Save(writer);
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text.ToString());
			return doc;
		}

		protected static XmlElement List(XmlElement lists, string stName)
		{
			// Returns the first child element with that tag, or null when there is none.
			return lists[stName];
		}

		/// <summary>
		/// Linear search that returns the first element child whose Name attribute matches exactly,
		/// or null. Text and other non-element children are skipped.
		/// </summary>
		protected static XmlElement Find(XmlElement list, string stName)
		{
			foreach (XmlNode node in list.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null && element.GetAttribute("Name") == stName)
					return element;
			}
			return null;
		}

		protected static void AddUser(XmlElement lists, string stName, DeviceUserManagementFlags flags)
		{
			XmlElement users = List(lists, "UserList");
			XmlElement user = Find(users, stName);
			// An existing name has its flags updated instead of getting a duplicate entry.
			if (user == null)
			{
				user = lists.OwnerDocument.CreateElement("User");
				user.SetAttribute("Name", stName);
				users.AppendChild(user);
			}
			// Flags are stored as the enum's unsigned decimal value.
			user.SetAttribute("Flags", ((uint)flags).ToString());
		}

		/// <summary>Removes the user and its memberships in the groups.</summary>
		protected static void RemoveUser(XmlElement lists, string stName)
		{
			XmlElement user = Find(List(lists, "UserList"), stName);
			if (user != null)
				user.ParentNode.RemoveChild(user);
			// Memberships are removed even when no user of that name was found.
			foreach (XmlNode group in List(lists, "GroupList").ChildNodes)
				RemoveMember(group, "UserMember", stName);
		}

		protected static void SetGroup(XmlElement lists, string stOldName, string stName, DeviceUserManagementFlags flags, string[] userMembers, string[] groupMembers)
		{
			XmlElement groups = List(lists, "GroupList");
			// The lookup tries the old name first and then the new one, so a rename finds the
			// existing group. If neither name exists, a new group is created.
			XmlElement group = stOldName != null ? Find(groups, stOldName) : null;
			if (group == null)
				group = Find(groups, stName);
			if (group == null)
			{
				group = lists.OwnerDocument.CreateElement("Group");
				// Flags are only written when the group is created, so an existing group keeps its
				// flags.
				group.SetAttribute("Flags", ((uint)flags).ToString());
				groups.AppendChild(group);
			}
			group.SetAttribute("Name", stName);
			// All existing members are replaced by the given ones, and a null array counts as
			// empty.
			while (group.HasChildNodes)
				group.RemoveChild(group.FirstChild);
			foreach (string stUser in userMembers ?? new string[0])
				group.AppendChild(lists.OwnerDocument.CreateElement("UserMember")).InnerText = stUser;
			foreach (string stGroup in groupMembers ?? new string[0])
				group.AppendChild(lists.OwnerDocument.CreateElement("GroupMember")).InnerText = stGroup;
			// On a rename, every GroupMember that names the old group in any group is rewritten.
			// For example, renaming A to B turns each GroupMember text A into B, so nested
			// memberships follow the rename.
			if (stOldName != null && stOldName != stName)
			{
				foreach (XmlNode other in groups.ChildNodes)
				{
					foreach (XmlNode member in other.ChildNodes)
						if (member.Name == "GroupMember" && member.InnerText == stOldName)
							member.InnerText = stName;
				}
			}
		}

		/// <summary>Removes the group and its memberships in other groups.</summary>
		protected static void RemoveGroup(XmlElement lists, string stName)
		{
			XmlElement groups = List(lists, "GroupList");
			XmlElement group = Find(groups, stName);
			if (group != null)
				groups.RemoveChild(group);
			// Other groups lose the removed group as a member. User memberships are not touched.
			foreach (XmlNode other in groups.ChildNodes)
				RemoveMember(other, "GroupMember", stName);
		}

		protected static void AddMember(XmlElement lists, string stGroup, string stUser)
		{
			XmlElement group = Find(List(lists, "GroupList"), stGroup);
			// An unknown group makes the call do nothing.
			if (group == null)
				return;
			// A user who is already a member is not added again.
			foreach (XmlNode member in group.ChildNodes)
				if (member.Name == "UserMember" && member.InnerText == stUser)
					return;
			group.AppendChild(lists.OwnerDocument.CreateElement("UserMember")).InnerText = stUser;
		}

		private static void RemoveMember(XmlNode group, string stKind, string stName)
		{
			// The loop walks backwards so that removing a child does not shift the indices still
			// to visit. Every matching entry is removed, duplicates included.
			for (int i = group.ChildNodes.Count - 1; i >= 0; i--)
			{
				XmlNode member = group.ChildNodes[i];
				if (member.Name == stKind && member.InnerText == stName)
					group.RemoveChild(member);
			}
		}
	}
}
