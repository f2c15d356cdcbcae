/*
 * Builds a two-level tree of permission actions over the device's rights objects. Refill reads the
 * top-level rights objects and sorts each into a file-system group or a runtime group. It does
 * this by checking whether the name starts with a backslash or slash. Each group has four action
 * nodes (view, modify, execute, add/remove children), and every object gets its own
 * ObjectTreeTableNode under each of the four actions of its group. ActionTreeTableNode supplies
 * the action rows, showing an icon and a localized label for its permission and holding the object
 * nodes added below it.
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
	#region ActionsTreeTableModel
	
	internal class ActionsTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Each Refill is bracketed by BeginUpdate/EndUpdate on this view, so the control updates
		/// once after the whole tree has been rebuilt.
		/// </summary>
		private TreeTableView _view;
		private IDeviceRightsManagement _rightsMgmt;

		internal ActionsTreeTableModel(TreeTableView view, IDeviceRightsManagement rightsMgmt)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}
			if (rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}

			_view = view;
			_rightsMgmt = rightsMgmt;

			// One column is enough because ActionTreeTableNode.GetValue answers only column index
			// 0 and throws for any other index.
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Removes all nodes; an empty model is left as it is.
		/// </summary>
		internal void Clear()
		{
			// The child count is checked first, so calling Clear on an already empty model does
			// not call ClearRootNodes.
			if (base.Sentinel.ChildCount > 0)
			{
				base.UnderlyingModel.ClearRootNodes();
			}
		}

		/// <summary>
		/// Refills this TreeTable from the device's rights management.
		/// </summary>
		internal void Refill()
		{
			try
			{
				_view.BeginUpdate();
				// Every call starts from an empty model and creates new node objects, so nodes
				// from a previous fill are dropped rather than updated.
				UnderlyingModel.ClearRootNodes();
				{  // Runtime objects
					FolderTreeTableNode folderRuntime = new FolderTreeTableNode(Strings.RuntimeObjects);
					ActionTreeTableNode viewRuntime = new ActionTreeTableNode(DevicePermissions.View, folderRuntime);
					ActionTreeTableNode modifyRuntime = new ActionTreeTableNode(DevicePermissions.Modify, folderRuntime);
					ActionTreeTableNode executeRuntime = new ActionTreeTableNode(DevicePermissions.Execute, folderRuntime);
					ActionTreeTableNode childrenRuntime = new ActionTreeTableNode(DevicePermissions.AddRemoveChildren, folderRuntime);
					// Both folders get the same four action nodes, so each permission can be set
					// separately for runtime objects and for file-system objects.
					folderRuntime.SetChildNodes(new ITreeTableNode[] { childrenRuntime, executeRuntime, modifyRuntime, viewRuntime });

					FolderTreeTableNode folderFiles = new FolderTreeTableNode(Strings.FileSystemObjects);
					ActionTreeTableNode viewFiles = new ActionTreeTableNode(DevicePermissions.View, folderFiles);
					ActionTreeTableNode modifyFiles = new ActionTreeTableNode(DevicePermissions.Modify, folderFiles);
					ActionTreeTableNode executeFiles = new ActionTreeTableNode(DevicePermissions.Execute, folderFiles);
					ActionTreeTableNode childrenFiles = new ActionTreeTableNode(DevicePermissions.AddRemoveChildren, folderFiles);
					folderFiles.SetChildNodes(new ITreeTableNode[] { childrenFiles, executeFiles, modifyFiles, viewFiles });

					// Each object is added four times, as four separate ObjectTreeTableNode
					// instances, one under each action node of its group, and each instance is
					// given that action node as its parent.
					foreach (IDeviceRightsObject obj in _rightsMgmt.TopLevelObjects)
					{
						// A name starting with "\" or "/" counts as a file-system object; for
						// example "/data" goes under the file-system folder, while "Application"
						// goes under the runtime folder.
						if (obj.Name.StartsWith("\\") || obj.Name.StartsWith("/"))
						{
							ObjectTreeTableNode objectNode = new ObjectTreeTableNode(obj, viewFiles);
							viewFiles.AddChildNode(objectNode);
							
							objectNode = new ObjectTreeTableNode(obj, modifyFiles);
							modifyFiles.AddChildNode(objectNode);

							objectNode = new ObjectTreeTableNode(obj, executeFiles);
							executeFiles.AddChildNode(objectNode);

							objectNode = new ObjectTreeTableNode(obj, childrenFiles);
							childrenFiles.AddChildNode(objectNode);
						}
						else
						{
							ObjectTreeTableNode objectNode = new ObjectTreeTableNode(obj, viewRuntime);
							viewRuntime.AddChildNode(objectNode);

							objectNode = new ObjectTreeTableNode(obj, modifyRuntime);
							modifyRuntime.AddChildNode(objectNode);

							objectNode = new ObjectTreeTableNode(obj, executeRuntime);
							executeRuntime.AddChildNode(objectNode);

							objectNode = new ObjectTreeTableNode(obj, childrenRuntime);
							childrenRuntime.AddChildNode(objectNode);
						}
					}

					UnderlyingModel.AddRootNode(folderRuntime);
					UnderlyingModel.AddRootNode(folderFiles);
				}

				// Sorting runs only after both folders have been added as root nodes, ordering
				// them with NodeLabelComparer.
				Sort(null, true, NodeLabelComparer.SINGLETON);
			}
			finally
			{
				// Runs even when reading the rights objects throws, so the view is never left in
				// update mode.
				_view.EndUpdate();
			}
		}
	}

	#endregion
	
	#region ActionTreeTableNode
	
	internal class ActionTreeTableNode : ITreeTableNode
	{
		#region Static constructor
		
		/// <summary>
		/// Loaded once per type and shared by every action node.
		/// </summary>
		private static readonly Image IMAGE_ACTION = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ActionSmall.ico").Handle);
		
		#endregion
		
		#region Variables
		
		private DevicePermissions _permission;
		private ITreeTableNode _parentNode;
		/// <summary>
		/// Holds the object nodes that Refill adds through AddChildNode; the list starts empty, so
		/// HasChildren is false until the first object is added.
		/// </summary>
		private List<ITreeTableNode> _childNodes = new List<ITreeTableNode>();
		
		#endregion
		
		#region Constructors
		
		internal ActionTreeTableNode(DevicePermissions permission, ITreeTableNode parentNode)
		{
			if (parentNode == null)
			{
				throw new ArgumentNullException("parentNode");
			}
			
			_permission = permission;
			_parentNode = parentNode;
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Null is rejected here, so GetChild never returns null.
		/// </summary>
		internal void AddChildNode(ITreeTableNode childNode)
		{
			if (childNode == null)
			{
				throw new ArgumentNullException("childNode");
			}
			_childNodes.Add(childNode);
		}
		
		#endregion
		
		#region Properties
		
		internal DevicePermissions Permission
		{
			get
			{
				return _permission;
			}
		}
		
		#endregion

		#region ITreeTableNode
		
		public int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}
		
		public ITreeTableNode GetChild(int nIndex)
		{
			// An index outside 0 to ChildCount-1 throws ArgumentOutOfRangeException from the list.
			return _childNodes[nIndex];
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 when the node is not a direct child.
			return _childNodes.IndexOf(node);
		}
		
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				string label;

				// The permission is compared for equality, so a value that combines several flags
				// matches no case and shows "?".
				switch (_permission)
				{
					case DevicePermissions.View:					label = Strings.PermissionView; break;
					case DevicePermissions.Modify:					label = Strings.PermissionModify; break;
					case DevicePermissions.Execute:					label = Strings.PermissionExecute; break;
					case DevicePermissions.AddRemoveChildren:		label = Strings.PermissionAddRemoveChildren; break;
					default:										label = "?"; break;
				}

				return new IconLabelTreeTableViewCellData(IMAGE_ACTION, label);
			}
			
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}
		
		public bool HasChildren
		{
			get
			{
				return _childNodes.Count > 0;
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
				return _parentNode;
			}
		}
		
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		
		/// <summary>
		/// Swaps the two entries in place; both indices must lie within 0 to ChildCount-1.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode tmpNode = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tmpNode;
		}
		
		#endregion
	}
	
	#endregion
}
