/*
 * Shows the device's user groups as a flat, label-sorted list and, per group, the state of the
 * permission selected in the actions tree. Refill creates one GroupPermissionNode per group.
 * SetSelectedObjectNodes hands the current object selection to every group node, and Refresh
 * raises a change event per root so the view reads their values again. Each group node's GetValue
 * reads the granted and denied sets that the selected objects store for that group and merges them
 * into one icon. Grant, Deny and Clear share one recursive routine that rewrites those sets on the
 * objects, can descend into child objects after asking the user, and then refreshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region GroupPermissionTreeTableModel
	
	internal class GroupPermissionTreeTableModel : AbstractTreeTableModel
	{
		#region Variables
		
		private TreeTableView _view;
		/// <summary>
		/// Source of the group list read by Refill.
		/// </summary>
		private IDeviceUserManagement _userMgmt;
		private IDeviceRightsManagement _rightsMgmt;
		
		#endregion
		
		#region Constructors
		
		internal GroupPermissionTreeTableModel(TreeTableView view, IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}
			if (userMgmt == null)
			{
				throw new ArgumentNullException("userMgmt");
			}
			if (rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}

			_view = view;
			_userMgmt = userMgmt;
			_rightsMgmt = rightsMgmt;

			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Refills this TreeTable from the device's user management.
		/// </summary>
		internal void Refill()
		{
			try
			{
				_view.BeginUpdate();
				UnderlyingModel.ClearRootNodes();
				
				foreach (IDeviceGroup group in _userMgmt.GroupList)
				{
					// Name and flags are copied when the node is built, so a change to a group on
					// the device shows only after the next Refill.
					GroupPermissionNode groupNode = new GroupPermissionNode(group.Name, group.Flags);
					UnderlyingModel.AddRootNode(groupNode);
				}
				UnderlyingModel.Sort(null, true, NodeLabelComparer.SINGLETON);
			}
			finally
			{
				_view.EndUpdate();
			}
		}
		
		/// <summary>
		/// The same enumerable is passed to every group node and kept by reference; each node
		/// enumerates it again on every GetValue.
		/// </summary>
		internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
		{
			for (int nIndex = 0; nIndex < Sentinel.ChildCount; nIndex++)
			{
				// The cast holds because Refill adds only GroupPermissionNode instances as root
				// nodes.
				GroupPermissionNode node = (GroupPermissionNode)Sentinel.GetChild(nIndex);
				node.SetSelectedObjectNodes(nodes);
			}
			Refresh();
		}
		
		/// <summary>
		/// Grants the specified permission to the specified groups for the specified objects.
		/// </summary>
		internal void Grant(IEnumerable<ObjectTreeTableNode> objectNodes, IEnumerable<GroupPermissionNode> groupNodes)
		{
			// Grant here names the private static Grant with ref parameters, chosen by the
			// delegate signature, not this method.
			ChangeDevicePermissions(objectNodes, groupNodes, Grant);
		}
		
		/// <summary>
		/// Denies the specified permission to the specified groups for the specified objects.
		/// </summary>
		internal void Deny(IEnumerable<ObjectTreeTableNode> objectNodes, IEnumerable<GroupPermissionNode> groupNodes)
		{
			ChangeDevicePermissions(objectNodes, groupNodes, Deny);
		}
		
		/// <summary>
		/// Clears the specified permission for the specified groups for the specified objects.
		/// </summary>
		internal void Clear(IEnumerable<ObjectTreeTableNode> objectNodes, IEnumerable<GroupPermissionNode> groupNodes)
		{
			ChangeDevicePermissions(objectNodes, groupNodes, Clear);
		}
		
		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, IEnumerable<GroupPermissionNode> groupNodes, ChangeDevicePermissionsDelegate dlgt)
		{
			// A new list is created per user action, so each group lacking the rights-change flag
			// is reported at most once, even when the recursion visits it again for child objects.
			List<GroupPermissionNode> errorDisplayedFor = new List<GroupPermissionNode>();
			ChangeDevicePermissions(objectNodes, groupNodes, dlgt, ref errorDisplayedFor);
		}
		
		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, IEnumerable<GroupPermissionNode> groupNodes, ChangeDevicePermissionsDelegate dlgt, ref List<GroupPermissionNode> errorDisplayedFor)
		{
			if (objectNodes == null)
			{
				throw new ArgumentNullException("objectNodes");
			}
			if (groupNodes == null)
			{
				throw new ArgumentNullException("groupNodes");
			}
			if (dlgt == null)
			{
				throw new ArgumentNullException("dlgt");
			}
			
			DevicePermissions grantedPermissions = default(DevicePermissions), deniedPermissions = default(DevicePermissions);
			
			foreach (ObjectTreeTableNode objectNode in objectNodes)
			{
				// An object whose action node comes back null is skipped entirely.
				ActionTreeTableNode aNode = objectNode.GetActionNode();
				if (aNode != null)
				{
					foreach (GroupPermissionNode groupNode in groupNodes)
					{
						// Groups without AllowRightsChange keep their permissions unchanged; only
						// the error message is shown.
						if ((groupNode.Flags & DeviceUserManagementFlags.AllowRightsChange) != DeviceUserManagementFlags.AllowRightsChange)
						{
							if (!errorDisplayedFor.Contains(groupNode))
							{
								errorDisplayedFor.Add(groupNode);
								APEnvironment.MessageService.Error(String.Format(Strings.CanNotChangePermission, groupNode.Name), "Error_CanNotChangePermission");
							}
						}
						else
						{
							// Read, modify, write: the delegate changes only this action's bits
							// and both sets are written back. Example: granted View|Modify, denied
							// Execute, then Deny(Modify) gives granted View, denied
							// Execute|Modify.
							objectNode.Object.GetPermissions(groupNode.Name, out grantedPermissions, out deniedPermissions);
							dlgt.Invoke(ref grantedPermissions, ref deniedPermissions, aNode.Permission);
							objectNode.Object.SetPermissions(groupNode.Name, grantedPermissions, deniedPermissions);

							if (objectNode.ChildCount > 0)
							{
								// Asked inside the group loop, so the user answers once per group
								// for each object that has children; the default answer is No.
								if (APEnvironment.MessageService.Prompt(Strings.PromptModifyAllChilds, PromptChoice.YesNo, PromptResult.No, "PromptModifyAllChilds") == PromptResult.Yes)
								{
									List<ObjectTreeTableNode> childNodes = new List<ObjectTreeTableNode>();
									for (int nIndex = 0; nIndex < objectNode.ChildCount; nIndex++)
									{
										// Children that are not ObjectTreeTableNode instances are
										// left out of the recursion.
										ObjectTreeTableNode childNode = objectNode.GetChild(nIndex) as ObjectTreeTableNode;
										if (childNode != null)
										{
											childNodes.Add(childNode);
										}
									}
									// The error list is passed by ref, so groups already reported
									// in the parent call are not reported again for the children.
									ChangeDevicePermissions(childNodes, groupNodes, dlgt, ref errorDisplayedFor);
								}
							}
						}
					}
				}
			}
			// Runs at the end of every call, including each recursive call for child objects.
			Refresh();
		}
		
		/// <summary>
		/// Sets the bit in granted and removes it from denied, so after this call the action is
		/// never in both sets.
		/// </summary>
		private static void Grant(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions |= permission;
			deniedPermissions &= ~permission;
		}
		
		private static void Deny(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions &= ~permission;
			deniedPermissions |= permission;
		}
		
		/// <summary>
		/// Removes the action from both sets, which GetValue then shows as cleared when the object
		/// still returns an entry for the group.
		/// </summary>
		private static void Clear(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions &= ~permission;
			deniedPermissions &= ~permission;
		}
		
		private void Refresh()
		{
			try
			{
				_view.BeginUpdate();
				// all nodes will be refreshed
				for (int nIndex = 0; nIndex < Sentinel.ChildCount; nIndex++)
				{
					// A Changed event per root index, with a null parent, makes the view reread
					// every group's cell; the permission data itself is not touched here.
					RaiseChanged(new TreeTableModelEventArgs(null, nIndex, Sentinel.GetChild(nIndex)));
				}
			}
			finally
			{
				_view.EndUpdate();
			}
		}
		
		#endregion
		
		#region Types
		
		private delegate void ChangeDevicePermissionsDelegate(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission);
		
		#endregion
	}
	
	#endregion
	
	#region GroupPermissionNode
	
	internal class GroupPermissionNode : ITreeTableNode
	{
		#region Static constructor
		
		/// <summary>
		/// The four state icons are loaded once and shared by every group node.
		/// </summary>
		private static readonly Image IMAGE_GRANTED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico").Handle);
		private static readonly Image IMAGE_DENIED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico").Handle);
		private static readonly Image IMAGE_CLEARED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ClearPermissionSmall.ico").Handle);
		private static readonly Image IMAGE_NONE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.EmptySmall.ico").Handle);
		
		#endregion
		
		#region Variables
		
		private string _stName;
		private DeviceUserManagementFlags _flags;
		/// <summary>
		/// Starts as an empty list, so before the first SetSelectedObjectNodes, GetValue finds no
		/// objects and shows IMAGE_NONE.
		/// </summary>
		private IEnumerable<ObjectTreeTableNode> _selectedObjectNodes;
		
		#endregion
		
		#region Constructors
		
		internal GroupPermissionNode(string stName, DeviceUserManagementFlags flags)
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}

			_stName = stName;
			_flags = flags;
			_selectedObjectNodes = new List<ObjectTreeTableNode>();
		}
		
		#endregion
		
		#region Properties
		
		internal string Name
		{
			get
			{
				return _stName;
			}
		}
		
		internal DeviceUserManagementFlags Flags
		{
			get
			{
				return _flags;
			}
		}
		
		#endregion
		
		#region Methods
		
		internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
		{
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}

			// Stores the reference, not a copy, so later changes to the passed collection appear
			// on the next GetValue.
			_selectedObjectNodes = nodes;
		}
		
		#endregion
		
		#region ITreeTableNode
		
		/// <summary>
		/// Group nodes are leaves at root level with no parent, so GetChild and SwapChildren always
		/// throw.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}
		
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				DevicePermissions grantedPermissions = default(DevicePermissions), deniedPermissions = default(DevicePermissions);
				State externalState = State.Unknown;
				// The first object's state becomes the result, and any differing state turns it to
				// Indeterminate and stops the loop. For example, one object granted and one
				// cleared gives Indeterminate, shown as IMAGE_NONE.
				foreach (ObjectTreeTableNode node in _selectedObjectNodes)
				{
					ActionTreeTableNode aNode = node.GetActionNode();
					if (aNode != null)
					{
						State state = State.Unknown;

						// All bits of the action must be present in a set; if they are in both
						// sets, granted wins because it is checked first.
						if (node.Object.GetPermissions(_stName, out grantedPermissions, out deniedPermissions))
						{
							if ((grantedPermissions & aNode.Permission) == aNode.Permission)
							{
								state = State.Granted;
							}
							else if ((deniedPermissions & aNode.Permission) == aNode.Permission)
							{
								state = State.Denied;
							}
							else
							{
								state = State.Cleared;
							}
						}
						else if ((_flags & DeviceUserManagementFlags.IsAdmin) == DeviceUserManagementFlags.IsAdmin)
						{
							state = State.Granted;
						}
						else
						{
							state = State.Cleared;
						}

						if (externalState == State.Unknown)
						{
							externalState = state;
						}
						else if (state != externalState)
						{
							externalState = State.Indeterminate;
							break;
						}
					}
				}
				// Unknown (no selected object has an action node) and Indeterminate both fall
				// through to IMAGE_NONE.
				switch (externalState)
				{
					case State.Unknown:
						break;
					case State.Granted:
						return new IconLabelTreeTableViewCellData(IMAGE_GRANTED, _stName);
					case State.Denied:
						return new IconLabelTreeTableViewCellData(IMAGE_DENIED, _stName);
					case State.Cleared:
						return new IconLabelTreeTableViewCellData(IMAGE_CLEARED, _stName);
					case State.Indeterminate:
						break;
				}
				return new IconLabelTreeTableViewCellData(IMAGE_NONE, _stName);
			}
			
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}
		
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}
		
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
		
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		
		#endregion
		
		#region Types
		
		/// <summary>
		/// Unknown means no object has contributed a state yet; Indeterminate means the selected
		/// objects disagree.
		/// </summary>
		private enum State
		{
			Unknown,
			Granted,
			Denied,
			Cleared,
			Indeterminate
		}
		
		#endregion
	}
	
	#endregion
}
