/*
 * Shows an SFC chart as a WinForms tree and applies the SFC commands to it. Reading goes through
 * the host editor's object: Implementation gets the chart of the read object, and Reload rebuilds
 * the tree from it, keeping the selection by element id. Every edit goes through Modify, which
 * takes the object to modify, finds the selected element again by id, applies the change,
 * reassigns ids, stores the object and reloads. Initialize must come first, because the host and
 * provider are used without checks. Copy and Paste share one static clipboard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// The editor of an SFC implementation inside the POU or action editor: the chart as a tree of
	/// its segments, elements and action associations, one element selected, and the edits the SFC
	/// commands ask for, each stored through the object manager. A position is an element's id.
	/// The input assistant offers the qualifiers of the selected action association and sets the one chosen.
	/// </summary>
	public class SFCEditor : UserControl, IEditor, IEditorView, IInputAssistantTarget
	{
		/// <summary>
		/// Static, so a copy taken in one editor instance can be pasted in another. It holds a
		/// clone, so later edits to the source element leave it unchanged.
		/// </summary>
		private static ISFCElement s_clipboard;

		private IEditorView _host;
		private ISFCImplementationObjectProvider _provider;
		private TreeView _tree = new TreeView();
		/// <summary>
		/// The enabled checks allow edits only while its InstancePath is null.
		/// </summary>
		private OnlineState _onlineState = new OnlineState();

		public SFCEditor()
		{
			_tree.Dock = DockStyle.Fill;
			_tree.HideSelection = false;
			Controls.Add(_tree);
		}

		public void Initialize(IEditorView host, ISFCImplementationObjectProvider provider)
		{
			_host = host;
			_provider = provider;
		}

		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set { _onlineState = value; }
		}

		/// <summary>The chart as it is stored.</summary>
		public ISFCImplementationObject Implementation
		{
			get
			{
				IMetaObject mo = GetObjectToRead();
				// Null while the host has no project (handle below zero), and Reload then shows an
				// empty tree.
				return mo == null ? null : _provider.GetSFCImplementationObject(mo.Object);
			}
		}

		public ISFCElement SelectedElement
		{
			// Element and association nodes carry their element in Tag. The numbered segment nodes
			// under a branch carry none, so selecting one gives null.
			get { return _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as ISFCElement; }
		}

		#region Tree

		public void Reload()
		{
			// The id is taken before the nodes are cleared, because the old nodes and their tags
			// are dropped. After the rebuild, Select finds the node with that id in the new tree,
			// if the id still exists.
			long lSelected = SelectedElement == null ? -1 : SelectedElement.Id;
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			ISFCImplementationObject impl = Implementation;
			if (impl != null)
				AddSegment(_tree.Nodes, impl.Root);
			_tree.EndUpdate();
			_tree.ExpandAll();
			if (lSelected >= 0)
				Select(lSelected, 0);
		}

		/// <summary>
		/// Adds one node per element of the segment and skips items that are not elements. A step's
		/// action associations become sibling nodes right after the step, not its children. A
		/// branch gets one child node per segment, numbered 1, 2 and so on, which holds that
		/// segment's elements. A macro's segment goes straight under the macro node.
		/// </summary>
		private void AddSegment(TreeNodeCollection nodes, ISFCSegment segment)
		{
			for (int i = 0; i < segment.ElementCount; i++)
			{
				ISFCElement element = segment.GetElement(i) as ISFCElement;
				if (element == null)
					continue;
				TreeNode node = nodes.Add(Text(element));
				node.Tag = element;
				ISFCStep step = element as ISFCStep;
				if (step != null)
				{
					for (int j = 0; j < step.ActionCount; j++)
						nodes.Add(Text(step.GetActionAssociation(j))).Tag = step.GetActionAssociation(j);
				}
				ISFCBranch branch = element as ISFCBranch;
				if (branch != null)
				{
					for (int j = 0; j < branch.SegmentCount; j++)
						AddSegment(node.Nodes.Add((j + 1).ToString()).Nodes, branch.GetSegment(j));
				}
				ISFCMacro macro = element as ISFCMacro;
				if (macro != null)
					AddSegment(node.Nodes, macro.GetSegment());
			}
		}

		/// <summary>
		/// Starts from the element factory's class key. The initial step gets an "Init" prefix, a
		/// branch's key is replaced by "Parallel" or "Alternative", and an association gets its
		/// qualifier appended. Then ": " and the name follow, so a parallel branch named B1 reads
		/// "Parallel: B1".
		/// </summary>
		private static string Text(ISFCElement element)
		{
			string stKind = new SFCElementFactory().GetElementClassKey(element);
			ISFCStep step = element as ISFCStep;
			if (step != null && step.InitStep)
				stKind = "Init" + stKind;
			ISFCBranch branch = element as ISFCBranch;
			if (branch != null)
				stKind = branch.Parallel ? "Parallel" : "Alternative";
			ISFCActionAssociation association = element as ISFCActionAssociation;
			if (association != null)
				stKind += " " + association.Qualifier.Value.Value;
			return stKind + ": " + element.Name.Value.Value;
		}

		/// <summary>
		/// Depth-first, parent before children. It includes the numbered segment nodes, which have
		/// no tag.
		/// </summary>
		private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}

		#endregion

		#region Edits

		/// <summary>
		/// Changes the stored chart: the action gets the chart to modify and the element selected
		/// in it (null without a selection); the chart is stored and shown again.
		/// </summary>
		private void Modify(Action<ISFCImplementationObject, ISFCElement> change)
		{
			// The selection comes from the tree, which was built from the read object, so it is
			// looked up again by id in the chart being modified. The change must land on that
			// chart to be stored.
			IMetaObject mo = GetObjectToModify();
			ISFCImplementationObject impl = _provider.GetSFCImplementationObject(mo.Object);
			// When the id is not found, selected is null and each change below does nothing.
			ISFCElement selected = SelectedElement == null ? null : impl.FindItem(SelectedElement.Id) as ISFCElement;
			change(impl, selected);
			SFCImplementationObject sfc = impl as SFCImplementationObject;
			if (sfc != null)
				sfc.AssignIds();
			APEnvironment.ObjectMgr.SetObject(mo, true, this);
			// Reloads from the stored chart, so the tree shows the result and keeps the selection
			// by id.
			Reload();
		}

		public bool InitStepChecked()
		{
			ISFCStep step = SelectedElement as ISFCStep;
			return step != null && step.InitStep;
		}

		public bool SetInitStepEnabled()
		{
			// Enabled only for a step and only while no instance path is set.
			return SelectedElement is ISFCStep && _onlineState.InstancePath == null;
		}

		/// <summary>Makes the selected step the initial step, or takes the mark from it.</summary>
		public void SetInitStep()
		{
			Modify((impl, selected) =>
			{
				ISFCStep step = selected as ISFCStep;
				if (step != null)
					step.InitStep = !step.InitStep;
			});
		}

		public bool BranchModeChecked(bool bParallel)
		{
			ISFCBranch branch = SelectedElement as ISFCBranch;
			return branch != null && branch.Parallel == bParallel;
		}

		public bool BranchModeEnabled()
		{
			return SelectedElement is ISFCBranch && _onlineState.InstancePath == null;
		}

		/// <summary>Toggles the selected branch: one of the mode given becomes one of the other mode and back.</summary>
		public void SetBranchMode(bool bParallel)
		{
			Modify((impl, selected) =>
			{
				ISFCBranch branch = selected as ISFCBranch;
				if (branch != null)
					branch.Parallel = branch.Parallel == bParallel ? !bParallel : bParallel;
			});
		}

		public bool AddEntryExitActionEnabled(bool bExit)
		{
			ISFCStep step = SelectedElement as ISFCStep;
			// Enabled only while the step has no entry (or exit) action name yet.
			return step != null && string.IsNullOrEmpty((bExit ? step.ExitAction : step.EntryAction).Value.Value);
		}

		/// <summary>Gives the selected step an entry (or exit) action named after it.</summary>
		public void AddEntryExitAction(bool bExit)
		{
			Modify((impl, selected) =>
			{
				ISFCStep step = selected as ISFCStep;
				if (step != null)
					(bExit ? step.ExitAction : step.EntryAction).Value.Value = step.Name.Value.Value.Trim() + (bExit ? "_exit" : "_entry");
			});
		}

		/// <summary>Keeps a copy of the selected element for Paste.</summary>
		public void Copy()
		{
			SFCElement element = SelectedElement as SFCElement;
			// Only an SFCElement can be cloned. Any other selection, or none, empties the
			// clipboard.
			s_clipboard = element == null ? null : (ISFCElement)element.Clone();
		}

		public bool CanPasteAfter
		{
			// Needs a kept element, a selected segment element that is not an action association,
			// and no instance path.
			get { return s_clipboard != null && SelectedElement is ISFCSegmentElement && !(SelectedElement is ISFCActionAssociation) && _onlineState.InstancePath == null; }
		}

		/// <summary>Inserts a copy of the kept element after (or before) the selected one, with new ids.</summary>
		public void Paste(bool bAfter)
		{
			if (s_clipboard == null)
				return;
			Modify((impl, selected) =>
			{
				if (selected == null)
					return;
				// The selected element's parent id names the segment that holds it. Without such a
				// segment nothing is inserted.
				ISFCSegment segment = impl.FindItem(selected.IdParent) as ISFCSegment;
				if (segment == null)
					return;
				int idx = 0;
				// Finds the index of the selected element in its segment by comparing ids.
				while (idx < segment.ElementCount && segment.GetElement(idx).Id != selected.Id)
					idx++;
				// Clones again, so the clipboard keeps its own copy and can be pasted more than
				// once.
				SFCElement copy = (SFCElement)((SFCElement)s_clipboard).Clone();
				// Zeroes the ids of the copy and everything inside it, so it does not carry the
				// copied elements' ids. Modify then calls AssignIds before storing.
				ClearIds(copy);
				segment.InsertElement(bAfter ? idx + 1 : idx, copy);
			});
		}

		/// <summary>
		/// Zeroes the item's id and, for an element, its attributes' ids. It then recurses into a
		/// container's items and a macro's segment.
		/// </summary>
		private static void ClearIds(SFCItem item)
		{
			item.Id = 0;
			SFCElement element = item as SFCElement;
			if (element != null)
			{
				foreach (SFCAttribute attribute in element.Attributes)
					attribute.Id = 0;
			}
			SFCContainer container = item as SFCContainer;
			if (container != null)
			{
				for (int i = 0; i < container.Count; i++)
					ClearIds((SFCItem)container.Get(i));
			}
			SFCMacro macro = item as SFCMacro;
			if (macro != null)
				ClearIds((SFCItem)macro.GetSegment());
		}

		/// <summary>Sets the duplication attribute of every step and transition of the chart.</summary>
		public void ChangeObjectDuplicationMode(bool bDeep)
		{
			Modify((impl, selected) =>
			{
				// Walks the tree rather than the chart, so only steps and transitions shown in the
				// tree change. Each one is found again by id in the chart being modified.
				foreach (TreeNode node in AllNodes(_tree.Nodes))
				{
					SFCElement element = node.Tag is ISFCStep || node.Tag is ISFCTransition ? impl.FindItem(((ISFCElement)node.Tag).Id) as SFCElement : null;
					ISFCAttribute duplication = element == null ? null : element.GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_DUPLICATION);
					if (duplication != null)
						duplication.Value.Value = bDeep ? "TRUE" : "FALSE";
				}
			});
		}

		#endregion

		#region IInputAssistantTarget (the qualifier of the selected action association)

		/// <summary>
		/// None of the call formatters is offered, since the assistant here only sets a qualifier.
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get { return null; } }

		public bool IsEnabled
		{
			// Needs the concrete SFCActionAssociation and no instance path.
			get { return SelectedElement is SFCActionAssociation && _onlineState.InstancePath == null; }
		}

		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			SFCActionAssociation association = SelectedElement as SFCActionAssociation;
			// With no association selected the assistant gets an empty array, not null.
			return association == null ? new IInputAssistantCategory[0] : association.GetInputAssistantCategories(SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER);
		}

		public void InputAssistantCompleted(string stText)
		{
			// The chosen text replaces the qualifier through Modify, so it is stored and the tree
			// reloads.
			Modify((impl, selected) =>
			{
				SFCActionAssociation association = selected as SFCActionAssociation;
				if (association != null)
					association.Qualifier.Value.Value = stText;
			});
		}

		#endregion

		#region IEditor (the hosting editor's object)

		public Guid ObjectGuid
		{
			// Identity and object access pass through to the host editor, so this view edits the
			// host's object.
			get { return _host.Editor.ObjectGuid; }
		}

		public int ProjectHandle
		{
			get { return _host.Editor.ProjectHandle; }
		}

		/// <summary>
		/// Does nothing, because Modify stores every edit as it is made.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

		public IMetaObject GetObjectToRead()
		{
			// Returns null while the host has no project (handle below zero).
			return _host.Editor.ProjectHandle < 0 ? null : _host.Editor.GetObjectToRead();
		}

		public IMetaObject GetObjectToModify()
		{
			return _host.Editor.GetObjectToModify();
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_host.Editor.SetObject(nProjectHandle, objectGuid);
		}

		#endregion

		#region IEditorView

		public IEditor Editor
		{
			get { return this; }
		}

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[0]; }
		}

		public string Caption
		{
			get { return _host.Caption; }
		}

		public string Description
		{
			get { return Strings.GetString("POUEditor.Factory.Description"); }
		}

		public Icon SmallIcon
		{
			get { return Strings.GetIcon("SFCSmall.ico"); }
		}

		public Icon LargeIcon
		{
			// Uses the small icon as the large icon too.
			get { return SmallIcon; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.MDI; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.MDI; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// No standard command is handled here.
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		/// <summary>Selects the element with the id.</summary>
		public void Select(long lPosition, int nLength)
		{
			// The position is an element id and nLength is not used. When no node has that id, the
			// selection stays as it was.
			foreach (TreeNode node in AllNodes(_tree.Nodes))
			{
				ISFCElement element = node.Tag as ISFCElement;
				if (element != null && element.Id == lPosition)
				{
					_tree.SelectedNode = node;
					return;
				}
			}
		}

		public void GetSelection(out long lPosition, out int nLength)
		{
			// Gives -1 with no selection or with a numbered segment node selected, and the length
			// is always 0.
			lPosition = SelectedElement == null ? -1 : SelectedElement.Id;
			nLength = 0;
		}

		public int ComparePositions(long lPositionX, long lPositionY)
		{
			// Ids compare as numbers, so position order is id order, not the order in the chart.
			return lPositionX.CompareTo(lPositionY);
		}

		#endregion
	}
}
