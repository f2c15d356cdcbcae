using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_users_and_groups.htm")]
  [AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/users_and_groups.htm")]
  public partial class ImportGroupsDialog : Form
  {
	#region Variables
	/// <summary>
	/// Set only by the OK click and null until then. After Cancel they keep whatever an earlier OK
	/// stored.
	/// </summary>
	string[]		_groupNames;
	/// <summary>
	/// Parallel to _groupNames: entry i holds the user names of group i.
	/// </summary>
	string[][]		_groupMemberships;
	#endregion

	#region public ctor
	/// <summary>
	/// Initializes a new ImportGroupsDialog
	/// </summary>
	public ImportGroupsDialog()
	{
	  InitializeComponent();
	}
	#endregion

	#region public methods
	/// <summary>
	/// Outputs the names of the selected groups and their user memberships.
	/// </summary>
	/// <param name="groupNames">The names of the selected groups.
	/// </param>
	/// <param name="groupMemberships">The user names of each selected group.
	/// </param>
	internal void GetSelection(out string[] groupNames, out string[][] groupMemberships)
	{
	  // Hands out the stored arrays themselves, not copies.
	  groupNames = _groupNames;
	  groupMemberships = _groupMemberships;
	}
	#endregion

	#region Overriden methods
	/// <summary>
	/// Raises the Load event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected override void OnLoad(EventArgs e)
	{
	  base.OnLoad(e);

	  // The model is built at load time, so the list reflects the primary project's groups when
	  // the dialog is shown.
	  _projectGroupListView.Model = new ProjectGroupListModel();
	}
	#endregion

	#region Event handlers
	private void _okButton_Click(object sender, EventArgs e)
	{
	  _groupNames = new string[_projectGroupListView.SelectedNodes.Count];
	  _groupMemberships = new string[_projectGroupListView.SelectedNodes.Count][];
	  for (int i = 0; i < _projectGroupListView.SelectedNodes.Count; i++)
	  {
		TreeTableViewNode node = _projectGroupListView.SelectedNodes[i];
		// The cast relies on every model node being a ProjectGroupNode, as ProjectGroupListModel
		// creates them.
		IGroup group = ((ProjectGroupNode)_projectGroupListView.GetModelNode(node)).Group;
		_groupNames[i] = group.Name;
		List<string> userNames = new List<string>();
		foreach (IUser user in group.GetAllUserMembers(true))
		{
		  userNames.Add(user.Name);
		}
		_groupMemberships[i] = userNames.ToArray();
	  }
	}
	#endregion

  }

}
