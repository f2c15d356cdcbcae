/*
 * Contract for a control that browses visualizations as a tree: SetContent takes a project handle,
 * an object GUID and an optional filter callback, after which callers read the focused, selected
 * or all nodes and react to selection changes and double clicks. Nodes link through Parent and
 * Children; object nodes add a project handle and GUID, and visualization and folder nodes are
 * object nodes with no further members.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using System;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
	public delegate bool VisuNavigatorFilterCallback(IVisuNavigator navigator, IVisuNavigatorNode node);

	public interface IVisuNavigator
	{
		void SetContent(int projectHandleCtx, Guid objectGuidCtx, VisuNavigatorFilterCallback optFilterCallback);

		int ProjectHandle { get; }

		System.Guid ObjectGuid { get; }

		System.Guid ApplicationGuid { get; }

		VisuNavigatorFilterCallback FilterCallback { get; }

		Control Control { get; }

		bool MultiSelect { get; set; }

		bool Focus();

		void ExpandAll();

		void CollapseAll();

		System.Guid PersistenceGuid { get; set; }

		IVisuNavigatorNode FocusedNode { get; }

		IEnumerable<IVisuNavigatorNode> SelectedNodes { get; }

		IEnumerable<IVisuNavigatorNode> AllNodes { get; }

		event EventHandler SelectionChanged;

		event EventHandler DoubleClick;
	}

	public interface IVisuNavigatorNode
	{
		IVisuNavigatorNode Parent { get; }

		IEnumerable<IVisuNavigatorNode> Children { get; }
	}

	public interface IVisuNavigatorObjectNode : IVisuNavigatorNode
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }
	}

	public interface IVisuNavigatorNamespaceNode : IVisuNavigatorNode
	{
		string Namespace { get; }
	}

	public interface IVisuNavigatorVisuNode : IVisuNavigatorObjectNode
	{
	}

	public interface IVisuNavigatorFolderNode : IVisuNavigatorObjectNode
	{
	}

}
