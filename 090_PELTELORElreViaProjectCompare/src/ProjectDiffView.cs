/*
 * Hosts the project compare as an embedded diff viewer, a tree view over the nodes that
 * ProjectComparer builds. Initialize stores both projects and flags and compares; the tree itself
 * is filled by UpdateContents, which also keeps the selection by object guid. The accept commands
 * only set AcceptState on nodes and repaint them. Nothing reaches the projects until Finish with
 * commit walks the tree through Apply and AddFromRight, clears all marks and compares again.
 * Navigation, the dirty check and the counts all work on the flattened node list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The embedded viewer of the differences of two projects: a tree of their objects, paired by
	/// object guid (else by name and type), each marked as added (only in the left project), deleted
	/// (only in the right one), replaced (another type) or differing in name, content or properties.
	/// Accepting a difference takes the right side's state into the left project when the viewer
	/// finishes with commit.
	/// </summary>
	internal class ProjectDiffView : UserControl, IEmbeddedDiffViewer2
	{
		private readonly TreeView _tree = new TreeView();
		private readonly ImageList _images = new ImageList();
		private ICompareProject _leftProject;
		private ICompareProject _rightProject;
		private bool _bIgnoreWhitespace;
		private bool _bIgnoreComments;
		private bool _bIgnoreProperties;
		private List<ProjectDiffNode> _roots = new List<ProjectDiffNode>();

		public ProjectDiffView()
		{
			// The order of these pictures fixes the indices ImageIndex returns, e.g.
			// AcceptedAddition sits at 7 and HasModifiedChildren at 9; inserting or moving one
			// shifts every later index.
			foreach (Bitmap bitmap in new[] { Common.Empty, Common.DifferentContent, Common.DifferentProperties, Common.DifferentAccessRights,
				Common.AcceptedContents, Common.AcceptedProperties, Common.AcceptedAccessRights, Common.AcceptedAddition, Common.AcceptedDeletion,
				Common.HasModifiedChildren, Common.MarkedAsFailure })
			{
				_images.Images.Add(bitmap);
			}
			_tree.ImageList = _images;
			_tree.HideSelection = false;
			_tree.Dock = DockStyle.Fill;
			// The tree's double-click is raised again with this control as sender.
			_tree.DoubleClick += (sender, e) => { if (TreeDoubleClick != null) TreeDoubleClick(this, e); };
			Controls.Add(_tree);
		}

		/// <summary>Raised when the user double-clicks an object of the tree.</summary>
		public event EventHandler TreeDoubleClick;

		/// <summary>When set, the tree is not expanded: the user opens the nodes.</summary>
		public bool ExplicitNodeExpand { get; set; }

		public void Initialize(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			if (leftProject == null)
				throw new ArgumentNullException("leftProject");
			if (rightProject == null)
				throw new ArgumentNullException("rightProject");
			_leftProject = leftProject;
			_rightProject = rightProject;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;
			// Only the node list is built here; the tree stays empty until UpdateContents fills
			// it.
			Compare();
		}

		internal IList<ProjectDiffNode> Roots
		{
			get { return _roots; }
		}

		private IEnumerable<ProjectDiffNode> AllNodes
		{
			// Recomputed on every access, so it always reflects the current _roots.
			get { return _roots.SelectMany(r => r.Flatten()); }
		}

		#region Comparing

		private void Compare()
		{
			// The comparer returns new nodes, so accept marks set on the old nodes do not carry
			// over.
			_roots = new ProjectComparer(_leftProject.ProjectHandle, _rightProject.ProjectHandle, _bIgnoreWhitespace, _bIgnoreProperties).Compare();
		}

		#endregion

		#region Tree

		private void FillTree()
		{
			// The selection is saved by guid before the nodes are rebuilt and restored afterwards;
			// a guid that no longer occurs leaves the tree without a selection.
			Guid selected = SelectedObjectGuid;
			// BeginUpdate and EndUpdate stop repainting per node, and the finally block turns
			// painting back on even if building throws.
			_tree.BeginUpdate();
			try
			{
				_tree.Nodes.Clear();
				foreach (ProjectDiffNode node in _roots)
					_tree.Nodes.Add(CreateTreeNode(node));
				if (!ExplicitNodeExpand)
					_tree.ExpandAll();
			}
			finally
			{
				_tree.EndUpdate();
			}
			SelectedObjectGuid = selected;
		}

		private TreeNode CreateTreeNode(ProjectDiffNode node)
		{
			TreeNode treeNode = new TreeNode();
			treeNode.Tag = node;
			UpdateTreeNode(treeNode);
			foreach (ProjectDiffNode child in node.Children)
				treeNode.Nodes.Add(CreateTreeNode(child));
			return treeNode;
		}

		private static void UpdateTreeNode(TreeNode treeNode)
		{
			ProjectDiffNode node = (ProjectDiffNode)treeNode.Tag;
			// Both names are shown only for a pair whose names differ, e.g. "Foo <> Bar";
			// one-sided nodes and pairs with equal names show node.Name.
			string stText = node.LeftName != null && node.RightName != null && node.LeftName != node.RightName
				? string.Format("{0} <> {1}", node.LeftName, node.RightName)
				: node.Name;
			treeNode.Text = stText;
			// Green for added, blue for deleted, red for any other change, the normal window text
			// colour otherwise.
			treeNode.ForeColor = Common.IsAdded(node.DiffState) ? Color.Green
				: Common.IsDeleted(node.DiffState) ? Color.Blue
				: Common.IsAnythingChanged(node.DiffState) ? Color.Red
				: SystemColors.WindowText;
			// The selected picture is set to the same index, so the picture does not change when
			// the node is selected.
			treeNode.ImageIndex = treeNode.SelectedImageIndex = ImageIndex(node);
		}

		/// <summary>The index in the image list (in the order the constructor adds the pictures).</summary>
		private static int ImageIndex(ProjectDiffNode node)
		{
			// The checks run in this order, so a node that differs in both content and properties
			// shows only the content picture; added and deleted nodes show the empty picture 0
			// until accepted.
			if (Common.IsAdded(node.DiffState))
				return Common.IsContentAccepted(node.AcceptState) ? 7 : 0;
			if (Common.IsDeleted(node.DiffState))
				return Common.IsContentAccepted(node.AcceptState) ? 8 : 0;
			if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsReplaced(node.DiffState))
				return Common.IsContentAccepted(node.AcceptState) ? 4 : 1;
			if (Common.IsPropertiesDifferent(node.DiffState))
				return Common.IsPropertiesAccepted(node.AcceptState) ? 5 : 2;
			if (Common.IsAccessRightsDifferent(node.DiffState))
				return Common.IsAccessRightsAccepted(node.AcceptState) ? 6 : 3;
			// An equal node whose subtree holds changes gets picture 9.
			return node.HasModifiedChildren ? 9 : 0;
		}

		private void UpdateTreeNodes(TreeNodeCollection treeNodes)
		{
			foreach (TreeNode treeNode in treeNodes)
			{
				UpdateTreeNode(treeNode);
				UpdateTreeNodes(treeNode.Nodes);
			}
		}

		internal ProjectDiffNode SelectedNode
		{
			get { return _tree.SelectedNode == null ? null : (ProjectDiffNode)_tree.SelectedNode.Tag; }
			// The match is by reference, through a depth-first search over all tree nodes.
			set { _tree.SelectedNode = value == null ? null : FindTreeNode(_tree.Nodes, n => n == value); }
		}

		private static TreeNode FindTreeNode(TreeNodeCollection treeNodes, Func<ProjectDiffNode, bool> match)
		{
			foreach (TreeNode treeNode in treeNodes)
			{
				if (match((ProjectDiffNode)treeNode.Tag))
					return treeNode;
				TreeNode found = FindTreeNode(treeNode.Nodes, match);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>The guid of the selected object (of the left project where it holds one).</summary>
		public Guid SelectedObjectGuid
		{
			get
			{
				ProjectDiffNode node = SelectedNode;
				// The left guid is preferred; a node that exists only on the right yields its
				// right guid.
				return node == null ? Guid.Empty : node.LeftGuid != Guid.Empty ? node.LeftGuid : node.RightGuid;
			}
			set
			{
				if (value == Guid.Empty)
					return;
				// Either side's guid matches, so a node that exists only on the right can be
				// selected again; the first match in depth-first order wins.
				TreeNode treeNode = FindTreeNode(_tree.Nodes, n => n.LeftGuid == value || n.RightGuid == value);
				if (treeNode != null)
					_tree.SelectedNode = treeNode;
			}
		}

		#endregion

		#region Forward to object

		/// <summary>An object that both projects hold (of the same type) can be compared on its own.</summary>
		public bool CanForwardToObject
		{
			get
			{
				ProjectDiffNode node = SelectedNode;
				// Replaced pairs have different types, so they are not offered for an object
				// compare.
				return node != null && node.IsPair && !Common.IsReplaced(node.DiffState);
			}
		}

		public bool GetForwardToObjectTarget(out int nLeftProjectHandle, out Guid leftObjectGuid, out int nRightProjectHandle, out Guid rightObjectGuid, out AcceptState acceptState)
		{
			ProjectDiffNode node = SelectedNode;
			nLeftProjectHandle = _leftProject.ProjectHandle;
			nRightProjectHandle = _rightProject.ProjectHandle;
			leftObjectGuid = node == null ? Guid.Empty : node.LeftGuid;
			rightObjectGuid = node == null ? Guid.Empty : node.RightGuid;
			acceptState = node == null ? AcceptState.NotAccepted : node.AcceptState;
			// The out values are filled even when false is returned: empty guids and NotAccepted
			// when nothing is selected.
			return CanForwardToObject;
		}

		#endregion

		#region IEmbeddedDiffViewer

		public Control EmbeddedControl
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return null; }
		}

		public void UpdateContents(bool bOpposeChanges)
		{
			// The oppose flag is ignored, matching CanOpposeChanges being false.
			Compare();
			FillTree();
		}

		/// <summary>
		/// With commit, writes what was accepted into the left project, parents before children:
		/// an accepted addition is removed, an accepted deletion copied from the right project, an
		/// accepted change of name, content or properties taken over. Then compares again.
		/// </summary>
		public void Finish(bool bCommit)
		{
			if (bCommit)
			{
				// Roots are applied with an empty parent guid, so a restored top-level object is
				// added at the top of the left project.
				foreach (ProjectDiffNode node in _roots)
					Apply(node, Guid.Empty);
			}
			// The marks are cleared after applying and also on cancel, so a finished session
			// leaves nothing accepted.
			foreach (ProjectDiffNode node in AllNodes)
				node.AcceptState = AcceptState.NotAccepted;
			// After commit the projects have changed, so the whole comparison is rebuilt; on
			// cancel only the pictures and colours are refreshed.
			if (bCommit)
				UpdateContents(false);
			else
				UpdateTreeNodes(_tree.Nodes);
		}

		private void Apply(ProjectDiffNode node, Guid leftParentGuid)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			int nLeft = _leftProject.ProjectHandle;
			int nRight = _rightProject.ProjectHandle;
			bool bContent = Common.IsContentAccepted(node.AcceptState);
			// An added node whose content was not accepted falls through to its children, which
			// may carry accept marks of their own.
			if (Common.IsAdded(node.DiffState))
			{
				if (bContent)
				{
					// The object exists only in the left project, so taking the right side's state
					// means removing it; the return skips its children.
					om.RemoveObject(nLeft, node.LeftGuid);
					return;
				}
			}
			else if (Common.IsDeleted(node.DiffState))
			{
				if (!bContent)
					return;
				// Only this object is copied, not its subtree, and its new left guid is stored on
				// the node so that accepted children are added beneath it by the recursion at the
				// end.
				node.LeftGuid = AddFromRight(node.RightGuid, leftParentGuid, false);
			}
			else if (Common.IsReplaced(node.DiffState))
			{
				if (bContent)
				{
					// The left object's position is read before removal so the copy of the right
					// object takes its place; the copy is recursive because the right subtree
					// replaces the left one, hence the early return.
					int nIndex = om.GetMetaObjectStub(nLeft, node.LeftGuid).Index;
					om.RemoveObject(nLeft, node.LeftGuid);
					AddFromRight(node.RightGuid, leftParentGuid, true, nIndex);
					return;
				}
			}
			else if (bContent || Common.IsAnyPropertyAccepted(node.AcceptState))
			{
				IMetaObject right = om.GetObjectToRead(nRight, node.RightGuid);
				IMetaObject left = om.GetObjectToModify(nLeft, node.LeftGuid);
				// The object taken for modification is handed back through SetObject: with true
				// after the copies, with false in the catch before the exception goes on.
				try
				{
					// Content is copied only when it actually differs, so a node accepted only for
					// its name is not rewritten.
					if (bContent && Common.IsContentDifferent(node.DiffState))
						ObjectContent.CopyContent(left.Object, right.Object);
					if (Common.IsPropertiesAccepted(node.AcceptState))
						ObjectContent.CopyProperties(left, right.Properties);
					om.SetObject(left, true);
				}
				catch
				{
					om.SetObject(left, false);
					throw;
				}
				// Renaming runs after SetObject and outside the try, using the right side's name
				// from compare time.
				if (bContent && (node.DiffState & DiffState.DifferentName) != 0)
					om.RenameObject(nLeft, node.LeftGuid, node.RightName);
			}
			if (node.LeftGuid == Guid.Empty)
				return;
			// Children are applied under the left object this node has now, which for an accepted
			// deletion is the copy just made.
			foreach (ProjectDiffNode child in node.Children)
				Apply(child, node.LeftGuid);
		}

		/// <summary>Adds a copy of the right project's object (with its objects below when asked) to the left project.</summary>
		private Guid AddFromRight(Guid rightGuid, Guid leftParentGuid, bool bRecursive, int nIndex = -1)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			int nLeft = _leftProject.ProjectHandle;
			IMetaObject right = om.GetObjectToRead(_rightProject.ProjectHandle, rightGuid);
			// The right guid is reused unless the left project already holds it, so a restored
			// object usually keeps its identity; otherwise a new guid avoids a clash.
			Guid newGuid = om.ExistsObject(nLeft, rightGuid) ? Guid.NewGuid() : rightGuid;
			om.AddObject(nLeft, leftParentGuid, newGuid, (IObject)right.Object.Clone(), right.Name, nIndex);
			// Properties are written in a second step, through modify and SetObject, after
			// AddObject has placed the object with its name.
			if (right.Properties.Length > 0)
			{
				IMetaObject left = om.GetObjectToModify(nLeft, newGuid);
				ObjectContent.CopyProperties(left, right.Properties);
				om.SetObject(left, true);
			}
			if (bRecursive)
			{
				// Children are added at the default position, each with its own guid check.
				foreach (Guid childGuid in right.SubObjectGuids)
					AddFromRight(childGuid, newGuid, true);
			}
			return newGuid;
		}

		public bool IsDirty()
		{
			// Dirty means at least one accept mark is waiting for Finish.
			return AllNodes.Any(n => Common.IsAnythingAccepted(n.AcceptState));
		}

		public bool CanNextDiff
		{
			get { return NextDifference(1) != null; }
		}

		public void NextDiff()
		{
			SelectedNode = NextDifference(1) ?? SelectedNode;
		}

		public bool CanPreviousDiff
		{
			get { return NextDifference(-1) != null; }
		}

		public void PreviousDiff()
		{
			SelectedNode = NextDifference(-1) ?? SelectedNode;
		}

		/// <summary>The next (or previous) differing object after the selected one in tree order.</summary>
		private ProjectDiffNode NextDifference(int nDirection)
		{
			// The list is built afresh on each call; for the previous difference it is reversed so
			// the same forward search works.
			List<ProjectDiffNode> nodes = AllNodes.ToList();
			if (nDirection < 0)
				nodes.Reverse();
			// The search starts just past the selection; with no selection it starts at the first
			// node, or the last one when going back.
			int nStart = SelectedNode == null ? 0 : nodes.IndexOf(SelectedNode) + 1;
			// Only nodes whose own DiffState is not Equal count; an equal node that holds changed
			// children is passed over.
			return nodes.Skip(nStart).FirstOrDefault(n => !Common.IsEqual(n.DiffState));
		}

		public bool CanAcceptBlock
		{
			get { return SelectedNode != null && SelectedNode.Flatten().Any(n => !Common.IsEqual(n.DiffState)); }
		}

		/// <summary>Accepts the selected object and every object below it (or takes that back when the selected one was accepted).</summary>
		public void AcceptBlock()
		{
			ProjectDiffNode selected = SelectedNode;
			if (selected == null)
				return;
			// The toggle is decided by the selected node alone: if it holds any mark, every
			// differing node below is unmarked, otherwise every one is marked, whatever its own
			// state.
			bool bAccept = !Common.IsAnythingAccepted(selected.AcceptState);
			foreach (ProjectDiffNode node in selected.Flatten().Where(n => !Common.IsEqual(n.DiffState)))
				node.AcceptState = Accept(node, bAccept, true);
			UpdateTreeNodes(_tree.Nodes);
		}

		public bool CanAcceptSingle
		{
			get { return SelectedNode != null && !Common.IsEqual(SelectedNode.DiffState); }
		}

		public void AcceptSingle()
		{
			ProjectDiffNode node = SelectedNode;
			if (node == null || Common.IsEqual(node.DiffState))
				return;
			node.AcceptState = Accept(node, !Common.IsAnythingAccepted(node.AcceptState), true);
			UpdateTreeNodes(_tree.Nodes);
		}

		public bool CanAcceptProperties
		{
			get { return SelectedNode != null && SelectedNode.IsPair && (Common.IsPropertiesDifferent(SelectedNode.DiffState) || Common.IsAccessRightsDifferent(SelectedNode.DiffState)); }
		}

		public void AcceptProperties()
		{
			ProjectDiffNode node = SelectedNode;
			if (!CanAcceptProperties)
				return;
			// With bContent false only the property and access-right marks flip, and the content
			// mark stays as it was.
			node.AcceptState = Accept(node, !Common.IsAnyPropertyAccepted(node.AcceptState), false);
			UpdateTreeNodes(_tree.Nodes);
		}

		/// <summary>The accept state for what differs of the node: its content (and with it additions and deletions) and its properties.</summary>
		private static AcceptState Accept(ProjectDiffNode node, bool bAccept, bool bContent)
		{
			AcceptState state = node.AcceptState;
			// The content mark covers name changes, additions, deletions and replacements too; it
			// is the mark Apply reads to remove, copy, replace or rename.
			if (bContent && (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState) || Common.IsReplaced(node.DiffState)))
				state = Common.SetContentAccepted(state, bAccept);
			// The property and access-right marks follow bAccept wherever those differ, also for a
			// content accept.
			if (Common.IsPropertiesDifferent(node.DiffState))
				state = Common.SetPropertiesAccepted(state, bAccept);
			if (Common.IsAccessRightsDifferent(node.DiffState))
				state = Common.SetAccessRightsAccepted(state, bAccept);
			return state;
		}

		public AcceptState? CurrentAcceptState
		{
			get { return SelectedNode == null ? (AcceptState?)null : SelectedNode.AcceptState; }
		}

		public bool CanOpposeChanges
		{
			get { return false; }
		}

		public string LeftLabel
		{
			get { return _leftProject == null ? string.Empty : _leftProject.Label; }
		}

		public string RightLabel
		{
			get { return _rightProject == null ? string.Empty : _rightProject.Label; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return true; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return false; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return true; }
		}

		public int AdditionsCount
		{
			// Counts run over every node, the children of one-sided nodes included, so an added
			// object with three objects below it counts as four additions.
			get { return AllNodes.Count(n => Common.IsAdded(n.DiffState)); }
		}

		public int DeletionsCount
		{
			get { return AllNodes.Count(n => Common.IsDeleted(n.DiffState)); }
		}

		public int ChangesCount
		{
			get { return AllNodes.Count(n => Common.IsAnythingChanged(n.DiffState)); }
		}

		#endregion
	}
}
