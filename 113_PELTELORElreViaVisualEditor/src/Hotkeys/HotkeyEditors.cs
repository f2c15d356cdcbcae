using System;
using System.Windows.Forms;
using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	#region AccessRightsHotkeyEditor
	/// <summary>
	/// Tree table view editor for the access rights hotkey dialog. 
	/// </summary>
	public class AccessRightsHotkeyEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Passed to the provider as the parent object. The parameterless constructor leaves it
		/// Guid.Empty.
		/// </summary>
		private Guid _parentGuid;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AccessRightsHotkeyEditor()
		{
		}

		public AccessRightsHotkeyEditor(Guid ParentGuid)
		{
			_parentGuid = ParentGuid;
		}

		#region ITreeTableViewEditor Members

		/// <summary>
		/// Is never called for this editor.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="control">The control.</param>
		/// <returns>Is never done.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// BeginEdit writes the value itself and returns no control, so there is never anything
			// to accept here.
			return null;
		}

		/// <summary>
		/// Inits a complex editing. General infos are written in an own access rights hotkey dialog.
		/// </summary>
		/// <param name="node">The node being edited.</param>
		/// <param name="nColumnIndex">The index of the cell in the node being edited.</param>
		/// <param name="cImmediate">First character entered to initiate an edit.</param>
		/// <param name="bEditComplete">Whether the edit is immediately complete.</param>
		/// <returns>The control for editing the node value.</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			TreeTableView view = node.View;

			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			NodeIndexCellData cellData = new NodeIndexCellData(node, nColumnIndex);

			if (cellData != null)
			{
				List<IVisuAccessRightHotkeyInfo> lList = new List<IVisuAccessRightHotkeyInfo>();
				lList = (List<IVisuAccessRightHotkeyInfo>)node.CellValues[nColumnIndex];

				// The dialog shows the provider's entries built from the current cell list, not
				// the raw list itself.
				IInputHelperAccessRightsDialog provider = (IInputHelperAccessRightsDialog)ComponentManager.Singleton.CreateInstance(Guids.InputHelperAccessRightsDialog);
				provider.InitializeForHotkeys(lList, _parentGuid, false);
				List<IVisuAccessRightHotkeyInfo> lShowList = provider.GetEntriesForHotkeyDialog();

				// Without configured user management no dialog opens and the cell value stays
				// unchanged.
				if (provider.NoUserMgmtConfigured == false)
				{
					IOptionHelperAccessRights opt = (IOptionHelperAccessRights)ComponentManager.Singleton.CreateInstance(Guids.OptionHelperAccessRightHierarchy);
					AccessRightsHotkeyDialog AccessRightsinfo = new AccessRightsHotkeyDialog(lShowList, provider.ShowErrorProvider, opt.IsGroupHierarchyUsed);

					ITreeTableNode modelNode = view.GetModelNode(cellData.Node);

					if (modelNode == null)
					{
						throw new ArgumentException("The node is not associated to a model node.");
					}

					// The cell edit is closed before the modal dialog opens, and the result goes
					// through the model node instead.
					cellData.Node.EndEdit(cellData.ColumnIndex, true);

					if (AccessRightsinfo.ShowDialog(view) == DialogResult.OK)
					{
						// Resetting to default stores an empty list, which the renderer shows as
						// the default text.
						if (AccessRightsinfo.SetNodeToDefault() == false)
						{
							modelNode.SetValue(cellData.ColumnIndex, AccessRightsinfo.GroupsAndRights);
						}
						else
						{
							modelNode.SetValue(cellData.ColumnIndex, new List<IVisuAccessRightHotkeyInfo>());
						}
					}
				}
			}
			// No inline control is used. On OK the value is already set, and on cancel it stays
			// unchanged.
			return null;
		}

		/// <summary>
		/// Is always true for this editor.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">The index of the cell in the node being edited.</param>
		/// <returns>Always true.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// A single click opens the dialog.
			return true;
		}

		#endregion ITreeTableViewEditor Members
	}
	#endregion AccessRightsHotkeyEditor

	#region AccessRightsHotkeyInfo
	/// <summary>
	/// The type guid, storage versions and serialization names make up the stored format, so
	/// changing them changes what stored data is read and written.
	/// </summary>
	[TypeGuid("{A3B6B8FE-0798-47B4-87EC-1B2AF444EB76}")]
	[StorageVersion("3.5.3.0")]
	public class VisuAccessRightHotkeyInfo : PELTELOR.ElreVia.Core.Objects.GenericObject2, IVisuAccessRightHotkeyInfo
	{
		/// <summary>
		/// signals, that the group can operate the according object
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("OperableAccess")]
		[StorageVersion("3.5.3.0")]
		private bool _bOperable = false;

		/// <summary>
		/// group name for user mgmt
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.3.0")]
		[DefaultSerialization("GroupName")]
		private string _groupName = string.Empty;

		/// <summary>
		/// unique indentification id
		/// </summary>
		[StorageVersion("3.5.3.0")]
		[DefaultSerialization("GroupId")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private int _groupId = -1;

		#region ctor
		/// <summary>
		/// This leaves an empty group name and id -1, which ToString reports as the default
		/// settings.
		/// </summary>
		public VisuAccessRightHotkeyInfo()
		{
		}

		public VisuAccessRightHotkeyInfo(string stGroupName, int iId, bool bAccessRight)
		{
			_groupName = stGroupName;
			_groupId = iId;
			_bOperable = bAccessRight;
		}
		#endregion ctor

		#region accessor methods
		public string GroupName
		{
			// A null value is ignored, so the group name is never null.
			set { if (value != null) _groupName = value; }
			get { return _groupName; }
		}

		public int GroupId
		{
			set { _groupId = value; }
			get { return _groupId; }
		}

		public bool IsOperable
		{
			set { _bOperable = value; }
			get { return _bOperable; }
		}
		#endregion accessor methods

		public override string ToString()
		{
			string stList = string.Empty;
			// An empty group name marks the default entry rather than a real group.
			if (_groupName == string.Empty)
			{
				stList = "Defaultsettings";
			}
			else
			{
				stList = _groupName;
				stList += " is operable: ";
				stList += _bOperable.ToString();
			}
			return stList;
		}

	} // VisuAccessRightHotkeyInfo
	#endregion AccessRightsHotkeyInfo
}
