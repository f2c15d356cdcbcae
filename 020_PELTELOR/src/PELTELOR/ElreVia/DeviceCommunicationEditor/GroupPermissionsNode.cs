using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Node representing a node for the <see cref="RightsTreeTableModel"/>.
	/// </summary>
	internal class GroupPermissionsNode : ITreeTableNode2
	{
		private IEnumerable<ObjectTreeTableNode> _selectedObjectNodes;
		private RightsTreeTableModel _model;

		internal GroupPermissionsNode(string stName, DeviceUserManagementFlags flags, RightsTreeTableModel model)
		{
			// Throws ArgumentNullException for an empty name as well.
			if (string.IsNullOrEmpty(stName))
			{
				throw new ArgumentNullException("stName");
			}
			this.Name = stName;
			this.Flags = flags;
			// Starts with no selection, so every permission cell shows Unknown until a selection
			// is set.
			this._selectedObjectNodes = new List<ObjectTreeTableNode>();
			this._model = model;
		}

		/// <summary>
		/// Gets the name of the node.
		/// </summary>
		/// <value>
		/// The name of the node.
		/// </value>
		internal string Name
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="DeviceUserManagementFlags"/> of the node.
		/// </summary>
		/// <value>
		/// The <see cref="DeviceUserManagementFlags"/> of the node.
		/// </value>
		internal DeviceUserManagementFlags Flags
		{
			get;
		}

		/// <summary>
		/// Sets the object tree nodes whom's rights to show/to grant/to deny.
		/// </summary>
		/// <param name="nodes">The object nodes to work with.</param>
		internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
		{
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}

			// The enumerable is stored without copying and is enumerated again on every GetValue
			// call.
			this._selectedObjectNodes = nodes;
		}

		#region ITreeTableNode2 Members

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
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

		/// <summary>
		/// Walks up the parent objects until one explicitly grants or denies the permission. The
		/// result is reported as GrantedImplicitly or DeniedImplicitly. The walk stops with Cleared
		/// at the root or at a parent whose permissions cannot be read.
		/// </summary>
		private State GetParentStateRecursively(string stName, IDeviceRightsObject objectChild, DevicePermissions permissionToCheck)
		{
			State state = State.Cleared;

			#region Get state recursively
			DevicePermissions grantedPermissions;
			DevicePermissions deniedPermissions;
			if (objectChild.ParentObject != null  &&
				objectChild.ParentObject.GetPermissions(this.Name, out grantedPermissions, out deniedPermissions))
			{
				State s = GetState(grantedPermissions, deniedPermissions, permissionToCheck);
				if (s == State.Granted)
				{
					state = State.GrantedImplicitly;
				}
				else if (s == State.Denied)
				{
					state = State.DeniedImplicitly;
				}

				// Recurses only while the parent has its own parent, so the walk ends at the
				// topmost object.
				if (state == State.Cleared && objectChild.ParentObject.ParentObject != null)
				{
					state = GetParentStateRecursively(stName, objectChild.ParentObject, permissionToCheck);
				}
			}
			#endregion
			return state;
		}
		/// <summary>
		/// Gets the value for the given column of the tree node.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column to get the node value for.</param>
		/// <returns>
		/// The value for the specified column index on this tree node.
		/// </returns>
		public object GetValue(int nColumnIndex)
		{
			// The first selected object sets each column's value. Any later value that differs turns the
			// column into Indeterminate. With no selection, every column stays Unknown.
			bool bFirstNode = true;
			State groupState = State.Unknown;
			State modifyState = State.Unknown;
			State viewState = State.Unknown;
			State executeState = State.Unknown;
			State state, nodeModifyState, nodeViewState, nodeExecuteState;
			DevicePermissions grantedPermissions, deniedPermissions;
			foreach (ObjectTreeTableNode node in this._selectedObjectNodes)
			{
				state = State.Unknown;
				nodeModifyState = State.Unknown;
				nodeViewState = State.Unknown;
				nodeExecuteState = State.Unknown;

				if (node.Object.GetPermissions(this.Name, out grantedPermissions, out deniedPermissions))
				{
					if (node.Object is IDeviceRightsObject2 extendedObject)
					{
						// Permissions the object does not offer stay Unknown, which shows as "not
						// available".
						if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.ChildrenChange))
						{
							state = GetState(grantedPermissions, deniedPermissions, DevicePermissions.ChildrenChange);
							// An explicit setting wins; inheritance is consulted only when this
							// object leaves the bit cleared.
							if (state == State.Cleared)
							{
								state = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.ChildrenChange);
							}
						}
						if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Modify))
						{
							nodeModifyState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Modify);
							if (nodeModifyState == State.Cleared)
							{
								nodeModifyState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Modify);
							}
						}
						if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Read))
						{
							nodeViewState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Read);
							if (nodeViewState == State.Cleared)
							{
								nodeViewState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Read);
							}
						}
						if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Execute))
						{
							nodeExecuteState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Execute);
							if (nodeExecuteState == State.Cleared)
							{
								nodeExecuteState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Execute);
							}
						}
					}
					else
					{
						// Objects without AvailablePermissions show only their explicit state and
						// never inherit from parents.
						state = GetState(grantedPermissions, deniedPermissions, DevicePermissions.ChildrenChange);
						nodeModifyState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Modify);
						nodeViewState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Read);
						nodeExecuteState = GetState(grantedPermissions, deniedPermissions, DevicePermissions.Execute);
					}
				}
				else
				{
					//if we don't have any rights on this group take the current device group options into account
					if (node.Object is IDeviceRightsObject2 extendedObject)
					{
						// If the group's permissions cannot be read, an administrator group is
						// shown as granted for every permission the object offers.
						if ((this.Flags & DeviceUserManagementFlags.AdministratorGroup) == DeviceUserManagementFlags.AdministratorGroup)
						{
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.ChildrenChange))
								state = State.Granted;
							else
								state = State.Unknown;
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Modify))
								nodeModifyState = State.Granted;
							else
								nodeModifyState = State.Unknown;
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Read))
								nodeViewState = State.Granted;
							else
								nodeViewState = State.Unknown;
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Execute))
								nodeExecuteState = State.Granted;
							else
								nodeExecuteState = State.Unknown;
						}
						else
						{
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.ChildrenChange))
							{
								state = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.ChildrenChange);
							}
							else
							{
								state = State.Unknown;
							}
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Modify))
							{
								nodeModifyState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Modify);
							}
							else
							{
								nodeModifyState = State.Unknown;
							}
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Read))
							{
								nodeViewState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Read);
							}
							else
							{
								nodeViewState = State.Unknown;
							}
							if (extendedObject.AvailablePermissions.HasFlag(DevicePermissions.Execute))
							{
								nodeExecuteState = GetParentStateRecursively(this.Name, node.Object, DevicePermissions.Execute);
							}
							else
							{
								nodeExecuteState = State.Unknown;
							}
						}
					}
					else
					{
						if ((this.Flags & DeviceUserManagementFlags.AdministratorGroup) == DeviceUserManagementFlags.AdministratorGroup)
						{
							state = State.Granted;
							nodeModifyState = State.Granted;
							nodeViewState = State.Granted;
							nodeExecuteState = State.Granted;
						}
						else
						{
							// Non-administrator groups on objects without inheritance information
							// are shown as Cleared.
							state = State.Cleared;
							nodeModifyState = State.Cleared;
							nodeViewState = State.Cleared;
							nodeExecuteState = State.Cleared;
						}
					}
				}
				// Example: selected objects give Granted and then Denied, so the column becomes
				// Indeterminate. Unknown from an unavailable permission also counts as a differing
				// value.
				if (bFirstNode)
				{
					groupState = state;
				}
				else if (state != groupState)
				{
					groupState = State.Indeterminate;
				}

				if (bFirstNode)
				{
					executeState = nodeExecuteState;
				}
				else if (nodeExecuteState != executeState)
				{
					executeState = State.Indeterminate;
				}

				if (bFirstNode)
				{
					modifyState = nodeModifyState;
				}
				else if (nodeModifyState != modifyState)
				{
					modifyState = State.Indeterminate;
				}

				if (bFirstNode)
				{
					viewState = nodeViewState;
				}
				else if (nodeViewState != viewState)
				{
					viewState = State.Indeterminate;
				}
				bFirstNode = false;
			}

			switch (nColumnIndex)
			{
				case 0:
					return new IconLabelTreeTableViewCellData(null, this.Name);
				case 1:
					return groupState;
				case 2:
					return modifyState;
				case 3:
					return viewState;
				case 4:
					return executeState;
				default:
					throw new IndexOutOfRangeException(nColumnIndex.ToString());
			}
		}

		private static State GetState(DevicePermissions explicitelyGrantedPermissions, DevicePermissions explicitelyDeniedPermissions, DevicePermissions permissionToSearchFor)
		{
			State state;

			// Granted is checked first, so a bit that is set in both masks reads as Granted.
			// HasFlag with a zero flag always returns true.
			if (explicitelyGrantedPermissions.HasFlag(permissionToSearchFor))
			{
				state = State.Granted;
			}
			else if (explicitelyDeniedPermissions.HasFlag(permissionToSearchFor))
			{
				state = State.Denied;
			}
			else
			{
				state = State.Cleared;
			}

			return state;
		}

		/// <summary>
		/// Returns whether the specified model column is editable or not.
		/// </summary>
		/// <param name="nColumnIndex">The model column to retrieve edit ability information for.</param>
		/// <returns>
		/// <b>true</b> if the node's value in the specified column is editable; otherwise <b>false</b>.
		/// </returns>
		public bool IsEditable(int nColumnIndex)
		{
			// Column 0, the group name, is read-only.
			return nColumnIndex > 0;
		}

		/// <summary>
		/// Sets the value for the specified node column.
		/// </summary>
		/// <param name="nColumnIndex">The model's column index to set the data for.</param>
		/// <param name="value">The new node data.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			State? state = value as State?;
			// Column 0 or an unknown index leaves permissions at 0. Grant, Deny and Clear with 0
			// change no bits but still run the prompt and notification path.
			DevicePermissions permissions = 0;
			switch (nColumnIndex)
			{
				case 1:
					permissions = DevicePermissions.ChildrenChange;
					break;
				case 2:
					permissions = DevicePermissions.Modify;
					break;
				case 3:
					permissions = DevicePermissions.Read;
					break;
				case 4:
					permissions = DevicePermissions.Execute;
					break;
			}

			// Only Granted, Denied and Cleared start a change. The implicit, Indeterminate and
			// Unknown states, and non-State values, are ignored.
			if (state!=null)
				switch (state)
				{
					case State.Granted:
						// The change applies to the selection read from the objects view at this
						// moment, not to the selection stored in this node.
						_model.Grant(_model.GetSelectedObjectNodes(), this, permissions);
						break;
					case State.Denied:
						_model.Deny(_model.GetSelectedObjectNodes(), this, permissions);
						break;
					case State.Cleared:
						_model.Clear(_model.GetSelectedObjectNodes(), this, permissions);
						break;
				}
		}

		/// <summary>
		/// Reverses the two children at the specified positions.
		/// </summary>
		/// <param name="nIndex1">The first child to swap.</param>
		/// <param name="nIndex2">The first child to swap.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the string to display as tooltip.
		/// </summary>
		/// <param name="nColumnIndex">The model column number to retrieve the tooltip for.</param>
		/// <returns>
		/// The tooltip text.
		/// </returns>
		public string GetToolTipText(int nColumnIndex)
		{
			// Recomputes the combined state over the whole selection for each tooltip request.
			State? state = this.GetValue(nColumnIndex) as State?;
			if (state != null)
			{
				return this.GetToolTipText(state.Value);
			}

			return null;
		}

		#endregion
		#region Methods

		private string GetToolTipText(State state)
		{
			switch (state)
			{
				case State.Granted:
					return Strings.UserRightGranted;
				case State.GrantedImplicitly:
					return Strings.UserRightsGrantedByParent;
				case State.Denied:
					return Strings.UserRightDenied;
				case State.DeniedImplicitly:
					return Strings.UserRightsDeniedByParent;
				case State.Cleared:
					return Strings.UserRightCleared;
				case State.Indeterminate:
					return Strings.UserRightIndeterminate;
				case State.Unknown:
					return Strings.UserRightNotAvailable;
			}
			return Strings.UserRightNotAvailable;
		}

		#endregion
	}
}
