using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// <see cref="AbstractTreeTableModel"/> for the right editor.
	/// </summary>
	class RightsTreeTableModel : AbstractTreeTableModel
	{
		#region Fields

		private TreeTableView _rightsView;
		private TreeTableView _objectsView;
		private IDeviceUserManagement _userMgmt;
		private IDeviceRightsManagement _rightsMgmt;

		/// <summary>
		/// Set while child objects are updated recursively, so that only the outermost call prompts
		/// the user and raises PermissionsChangedEvent.
		/// </summary>
		private bool _bChangingChildrenPermission;
		/// <summary>
		/// Remembers a "Yes" given together with "don't ask again", so later objects in the same
		/// session update their children without a prompt.
		/// </summary>
		private bool _bAlwaysUpdateChildren;
		/// <summary>
		/// Stays set until the next Refill; while set, the children prompt is skipped and only
		/// _bAlwaysUpdateChildren decides.
		/// </summary>
		private bool _bDontAskAgain;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RightsTreeTableModel"/> class.
		/// </summary>
		/// <param name="objectsView">The view where the objects are shown.</param>
		/// <param name="rightsView">The view where the rights are shown.</param>
		/// <param name="userMgmt">The device interface to query for user data.</param>
		/// <param name="rightsMgmt">The device interface to query for rights.</param>
		internal RightsTreeTableModel(TreeTableView objectsView, TreeTableView rightsView,  IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
			: base()
		{
			#region Preconditions
			if (objectsView == null)
			{
				throw new ArgumentNullException("objectsView");
			}
			if (rightsView == null)
			{
				throw new ArgumentNullException("rightsView");
			}
			if (userMgmt == null)
			{
				throw new ArgumentNullException("userMgmt");
			}
			if (rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}
			#endregion

			#region Initialize fields
			_objectsView = objectsView;
			_rightsView = rightsView;
			_userMgmt = userMgmt;
			_rightsMgmt = rightsMgmt;
			#endregion

			#region Prepare editor
			LList<IconComboBoxItem> comboItems = new LList<IconComboBoxItem>();
			comboItems.Add(new IconComboBoxItem("Grant", APEnvironment.Engine.ResourceManager.GetIcon(
				typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico"), null));
			comboItems.Add(new IconComboBoxItem("Deny", APEnvironment.Engine.ResourceManager.GetIcon(
				typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico"), null));
			comboItems.Add(new IconComboBoxItem("Clear", APEnvironment.Engine.ResourceManager.GetIcon(
				typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ClearPermissionSmall.ico"), null));
			#pragma warning disable 168,219
			//the editor effects itself
			IconComboBoxTreeTableViewEditor editor = new IconComboBoxTreeTableViewEditor(comboItems);
			#pragma warning restore 168,219
			#endregion

			#region Change default
			#region Columns
			// Column order is fixed: 0 is the group name and 1 to 4 map to ChildrenChange, Modify,
			// Read and Execute in GroupPermissionsNode.GetValue and SetValue. Reordering these
			// columns breaks that mapping.
			base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnAddRemoveChildren, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true);
			base.UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnModify, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true);
			base.UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnView, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true);
			base.UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnExecute, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true);
			#endregion
			#endregion
		}

		#endregion

		#region Methods

		/// <summary>
		/// Refills the model with values.
		/// </summary>
		internal void Refill()
		{
			// Resets the session state of the children prompt so that a refill asks the user
			// again.
			_bAlwaysUpdateChildren = false;
			_bChangingChildrenPermission = false;
			_bDontAskAgain = false;

			try
			{
				_rightsView.BeginUpdate();

				// Each group node also holds the current object selection; the new nodes start
				// with an empty selection until SetSelectedObjectNodes is called.
				base.UnderlyingModel.ClearRootNodes();

				foreach (IDeviceGroup group in _userMgmt.GroupList)
				{
					GroupPermissionsNode node = new GroupPermissionsNode(group.Name, group.Flags, this);
					base.UnderlyingModel.AddRootNode(node);
				}

				// Groups are sorted by the column 0 label, ignoring case.
				base.UnderlyingModel.Sort(null, true, NodeLabelComparer.SINGLETON);
			}
			finally
			{
				_rightsView.EndUpdate();
			}
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		internal void Clear()
		{
			// Clearing an already empty model is skipped.
			if (base.Sentinel.ChildCount > 0)
			{
				base.UnderlyingModel.ClearRootNodes();
			}
		}

		/// <summary>
		/// Sets the object tree nodes whom's rights to show/to grant/to deny.
		/// </summary>
		/// <param name="nodes">The object nodes to work with.</param>
		internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
		{
			// Every group node must show the same selection, because the cells show the combined
			// state of all selected objects for that group.
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				((GroupPermissionsNode)Sentinel.GetChild(i)).SetSelectedObjectNodes(nodes);
			}

			Refresh();
		}

		private void Refresh()
		{
			try
			{
				_rightsView.BeginUpdate();
				//refresh the views
				for (int i = 0; i < Sentinel.ChildCount; i++)
				{
					//fire only for the children (not for the sentinel)
					this.RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, i, Sentinel.GetChild(i)));
				}
			}
			finally
			{
				_rightsView.EndUpdate();
			}
		}

		/// <summary>
		/// Changes the <see cref="DevicePermissions"/> to <see cref="State.Granted"/>.
		/// </summary>
		/// <param name="objectNodes">The rights objects tree nodes whom's data has to be changed.</param>
		/// <param name="groupNode">The group node whom's data has to be changed.</param>
		/// <param name="permission">The <see cref="DevicePermissions"/> to modify.</param>
		internal void Grant(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, Grant, permission);
		}

		/// <summary>
		/// Changes the <see cref="DevicePermissions"/> to <see cref="State.Denied"/>.
		/// </summary>
		/// <param name="objectNodes">The rights objects tree nodes whom's data has to be changed.</param>
		/// <param name="groupNode">The group node whom's data has to be changed.</param>
		/// <param name="permission">The <see cref="DevicePermissions"/> to modify.</param>
		internal void Deny(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, Deny, permission);
		}

		/// <summary>
		/// Clears the <see cref="DevicePermissions"/>.
		/// </summary>
		/// <param name="objectNodes">The rights objects tree nodes whom's data has to be changed.</param>
		/// <param name="groupNode">The group node whom's data has to be changed.</param>
		/// <param name="permission">The <see cref="DevicePermissions"/> to modify.</param>
		internal void Clear(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, Clear, permission);
		}

		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission)
		{
			// Collects groups already reported as not changeable, so the error shows only once
			// across the whole recursion into children.
			List<GroupPermissionsNode> errorDisplayedFor = new List<GroupPermissionsNode>();
			ChangeDevicePermissions(objectNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
		}

		/// <summary>
		/// Recursive worker. It applies dlgt to each object node and may descend into child object
		/// nodes. The error list is shared by all levels of the recursion.
		/// </summary>
		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission, ref List<GroupPermissionsNode> errorDisplayedFor)
		{
			#region Preconditions
			if (objectNodes == null)
			{
				throw new ArgumentNullException("objectNodes");
			}
			if (groupNode == null)
			{
				throw new ArgumentNullException("groupNode");
			}
			if (dlgt == null)
			{
				throw new ArgumentNullException("dlgt");
			}
			#endregion

			Boolean bNotify = false;

			DevicePermissions grantedPermissions;
			DevicePermissions deniedPermissions;

			try
			{
				foreach (ObjectTreeTableNode node in objectNodes)
				{
					// A group without the UsersAreLoggedIn flag cannot be changed. Its objects are
					// skipped after a single error message.
					if ((groupNode.Flags & DeviceUserManagementFlags.UsersAreLoggedIn) != DeviceUserManagementFlags.UsersAreLoggedIn)
					{
						if (!errorDisplayedFor.Contains(groupNode))
						{
							//show the error message only once per group node
							errorDisplayedFor.Add(groupNode);
							APEnvironment.MessageService.Error(string.Format(Strings.CanNotChangePermission, groupNode.Name), "Error_CanNotChangePermission");
						}
						continue;
					}

					// The permission read back from the object is changed only in the bits of
					// 'permission'; all other bits stay as they are.
					node.Object.GetPermissions(groupNode.Name, out grantedPermissions, out deniedPermissions);
					dlgt(ref grantedPermissions, ref deniedPermissions, permission);

					node.Object.SetPermissions(groupNode.Name, grantedPermissions, deniedPermissions);
					// Only the outermost call marks a notification, so PermissionsChangedEvent is
					// raised once per user action and not once per recursion level.
					if (!_bChangingChildrenPermission)
					{
						bNotify = true;
					}
					
					if (node.ChildCount > 0)
					{
						// Without a stored "always" choice and without asking, children default to
						// being left unchanged.
						PromptResult promptResult = PromptResult.No;
						if (_bAlwaysUpdateChildren)
						{
							promptResult = PromptResult.Yes;
						}

						// Nested calls never prompt, because the choice made for the top-level
						// node applies to the whole subtree.
						if (!_bChangingChildrenPermission && !_bDontAskAgain)
						{
							#region Ask The User -> Update childs permissions?
							string stPromptModifyAllChilds = Strings.PromptModifyAllChilds;

							if (APEnvironment.MessageService is IMessageServiceWithKeys2)
							{
								#region Repaint Errorbox with MessageServiceEx for DontAskAgain Checkbox
								DontAskAgainProvider provider = new DontAskAgainProvider();
								promptResult = ((IMessageServiceWithKeys2)APEnvironment.MessageService).PromptWithCustomControls(
								stPromptModifyAllChilds,
								provider,
								PromptChoice.YesNo,
								PromptResult.Yes,
								null,
								null,
								"CustomPromptModifyAllChilds");
								
								// The don't-ask-again state is read from the provider's control,
								// which is expected to be a CheckBox.
								Debug.Assert(provider.ControlToSelect is CheckBox, "Unexpected new control in DontAskAgainProvider!");
								_bDontAskAgain = ((CheckBox)provider.ControlToSelect).Checked;
								#endregion
							}
							else
							{
								// This fallback prompt defaults to No and offers no don't-ask-again
								// option, so it asks again for every top-level object that has children.
								promptResult = APEnvironment.MessageService.Prompt(
									stPromptModifyAllChilds,
									PromptChoice.YesNo,
									PromptResult.No,
									"PromptModifyAllChilds");
							}
							// Stored so that nested calls for the subtree, and later nodes in this
							// session once don't-ask-again is checked, reuse the same answer.
							_bAlwaysUpdateChildren = (promptResult == PromptResult.Yes);
							#endregion
						}

						if (promptResult == PromptResult.Yes)
						{
							// Set before recursing so that nested calls neither prompt nor notify.
							// The outermost finally block resets it.
							_bChangingChildrenPermission = true;

							#region Collect object nodes to change
							List<ObjectTreeTableNode> childObjectNodes = new List<ObjectTreeTableNode>();
							for (int i = 0; i < node.ChildCount; i++)
							{
								// Only ObjectTreeTableNode children are changed; other child node
								// types are skipped.
								if (node.GetChild(i) is ObjectTreeTableNode child)
									childObjectNodes.Add(child);
							}
							#endregion

							this.ChangeDevicePermissions(childObjectNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
						}
					}
				}

				Refresh();
			}
			finally
			{
				// Only the call that set bNotify resets the recursion flag. If no object was
				// written, for example when the group was not changeable, the flag keeps its
				// value.
				if (bNotify)
				{
					_bChangingChildrenPermission = false;
					PermissionsChangedEvent?.Invoke(this, new EventArgs());
				}
			}
		}

		private static void Grant(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			// Grant and Deny keep the two masks disjoint for 'permission'. Example: granted
			// 0b0101, denied 0b0010, permission 0b0010 gives granted 0b0111 and denied 0b0000.
			grantedPermissions = (grantedPermissions | permission);
			deniedPermissions = (deniedPermissions & ~permission);
		}

		private static void Deny(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions = (grantedPermissions & ~permission);
			deniedPermissions = (deniedPermissions | permission);
		}

		private static void Clear(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			// Clear removes 'permission' from both masks, which lets the state fall back to what
			// is inherited from the parent.
			grantedPermissions = (grantedPermissions & ~permission);
			deniedPermissions = (deniedPermissions & ~permission);
		}

		/// <summary>
		/// Gets the selected object nodes.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<ObjectTreeTableNode> GetSelectedObjectNodes()
		{
			// Evaluated lazily, so the selection is read from the objects view when it is
			// enumerated and not when this method is called.
			TreeTableViewNodeCollection selectedNodes = (TreeTableViewNodeCollection)_objectsView.SelectedNodes;
			foreach (TreeTableViewNode node in selectedNodes)
			{
				// Selected rows whose model node is not an ObjectTreeTableNode are skipped.
				if (_objectsView.GetModelNode(node) is ObjectTreeTableNode objecttableNode)
					yield return objecttableNode;
			}
		}
		#endregion

		#region Event Handling

		internal delegate void PermissionsChangedEventHandler(object sender, EventArgs e);

		internal event PermissionsChangedEventHandler PermissionsChangedEvent;
		#endregion

		#region Types

		private delegate void ChangeDevicePermissionsDelegate(
			ref DevicePermissions grantedPermissions,
			ref DevicePermissions deniedPermissions,
			DevicePermissions permission
			);
		#endregion
	}

	class NodeLabelComparer : IComparer
	{
		internal static readonly IComparer SINGLETON = new NodeLabelComparer();

		public int Compare(object x, object y)
		{
			// Assumes both items are tree nodes whose column 0 value is
			// IconLabelTreeTableViewCellData, as GroupPermissionsNode returns.
			IconLabelTreeTableViewCellData node1 = (IconLabelTreeTableViewCellData)((ITreeTableNode)x).GetValue(0);
			IconLabelTreeTableViewCellData node2 = (IconLabelTreeTableViewCellData)((ITreeTableNode)y).GetValue(0);
			return String.Compare(node1.Label.ToString(), node2.Label.ToString(), StringComparison.OrdinalIgnoreCase);
		}
	}
}
