/*
 * Lists the primary project's user groups as a one-column, read-only table for picking groups. The
 * model reads the groups once when constructed, wraps each in a ProjectGroupNode that shows a
 * group icon and the group name, and sorts the rows by name ignoring case. Each node is a leaf
 * with no parent, so its child operations throw or return -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{

  internal class ProjectGroupListModel : AbstractTreeTableModel {

	internal ProjectGroupListModel() {
	  UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
	  // Groups are read only here, so groups added later appear only in a newly built model.
	  foreach (IGroup group in APEnvironment.UserManagement.GetGroups(APEnvironment.Engine.Projects.PrimaryProject.Handle)) 
	  {
		UnderlyingModel.AddRootNode(new ProjectGroupNode(group));
	  }
	  // Sorting by ProjectGroupNodeComparer orders "admin", "Developers" and "Service" in that
	  // order regardless of case.
	  UnderlyingModel.Sort(null, true, ProjectGroupNodeComparer.SINGLETON);
	}
  }

  internal class ProjectGroupNode : ITreeTableNode {

	/// <summary>
	/// Static, so the icon is loaded and converted to a bitmap once and shared by all nodes.
	/// </summary>
	private static readonly Image IMAGE_GROUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ProjectGroupNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.GroupSmall.ico").Handle);

	private IGroup _group;

	internal ProjectGroupNode(IGroup group) {
	  // A null group is rejected here so Group and GetValue never see null.
	  if (group == null) throw new ArgumentNullException("group");
	  _group = group;
	}

	internal IGroup Group
	{
	  get
	  {
		return _group;
	  }
	}

	#region ITreeTableNode Members

	/// <summary>
	/// Zero children make every child index out of range, which GetChild and SwapChildren report by
	/// throwing.
	/// </summary>
	public int ChildCount {
	  get {
		return 0;
	  }
	}

	public ITreeTableNode GetChild(int nIndex) {
	  throw new ArgumentOutOfRangeException("nIndex");
	}

	public int GetIndex(ITreeTableNode node) {
	  return -1;
	}

	public object GetValue(int nColumnIndex) {
	  // Column 0 is the only column the model defines; any other index throws.
	  if (nColumnIndex == 0) {
		return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _group.Name);
	  } else {
		throw new ArgumentOutOfRangeException("nColumnIndex");
	  }
	}

	public bool HasChildren {
	  get {
		return false;
	  }
	}

	/// <summary>
	/// No cell is editable, and SetValue throws if it is called anyway.
	/// </summary>
	public bool IsEditable(int nColumnIndex) {
	  return false;
	}

	public ITreeTableNode Parent {
	  get {
		return null;
	  }
	}

	public void SetValue(int nColumnIndex, object value) {
	  throw new InvalidOperationException("This node is read-only.");
	}

	public void SwapChildren(int nIndex1, int nIndex2) {
	  throw new ArgumentOutOfRangeException("nIndex1");
	}

	#endregion

  }

  internal class ProjectGroupNodeComparer : IComparer {

	internal static readonly IComparer SINGLETON = new ProjectGroupNodeComparer();

	public int Compare(object x, object y) {
	  // Both arguments must be ProjectGroupNode; any other type throws InvalidCastException.
	  ProjectGroupNode node1 = (ProjectGroupNode)x;
	  ProjectGroupNode node2 = (ProjectGroupNode)y;
	  // Ordinal comparison makes the order independent of the current culture.
	  return String.Compare(node1.Group.Name, node2.Group.Name, StringComparison.OrdinalIgnoreCase);
	}
  }
}
