/*
 * Provides two tree table models for trace configuration. The abstract base keeps the view
 * reference and raises change events for every row that shows a given trace variable. The diagram
 * model keeps one DiagramNode root per trace diagram. Each DiagramNode gets a Y-axis node and a
 * ShownVariablesNode, and the variable rows sit under the ShownVariablesNode. Adding a variable
 * follows the record's DiagramCompatibilityOption: all diagrams, the first diagram, or a new
 * diagram node per variable. Removal first collects the matching rows and then deletes them, and
 * with OwnDiagram it also drops the diagrams that held them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	public abstract class VariableNodeContainintTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Set through the TreeTableView setter; the selection methods in the derived models read
		/// it without a null check.
		/// </summary>
		protected TreeTableView _treeTableView;
		internal TreeTableView TreeTableView
		{
			set
			{
				_treeTableView = value;
			}
		}

		internal void AddRootNode(ITraceNode traceNode)
		{
			UnderlyingModel.AddRootNode(traceNode);
		}

		/// <summary>
		/// Walks every root and all their descendants. It raises one change event for each
		/// VariableNode whose variable guid matches, so a variable shown in several diagrams is
		/// refreshed in each.
		/// </summary>
		internal void RaiseChanged(ITraceVariable traceVariable)
		{
			if (UnderlyingModel.Sentinel.HasChildren)
			{
				int iCount = UnderlyingModel.Sentinel.ChildCount;

				for (int i = 0; i < iCount; ++i)
				{
					ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(i);
					RaiseChanged(node, null, traceVariable);
				}
			}
		}

		/// <summary>
		/// parentNode is null for roots; a matching row is reported with its index inside
		/// parentNode.
		/// </summary>
		private void RaiseChanged(ITreeTableNode treeTableNode, ITreeTableNode parentNode, ITraceVariable traceVariable)
		{
			VariableNode varNode = treeTableNode as VariableNode;
			if (varNode != null && traceVariable.guid == varNode.Variable.guid)
			{
				RaiseChanged(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(varNode), varNode));
			}

			if (treeTableNode.HasChildren)
			{
				int iCount = treeTableNode.ChildCount;

				for (int i = 0; i < iCount; ++i)
				{
					ITreeTableNode node = treeTableNode.GetChild(i);
					RaiseChanged(node, treeTableNode, traceVariable);
				}
			}
		}
	}

	/// <summary>
	/// The model for the tree table viewing trace diagram objects.
	/// </summary>
	public sealed class TracePresentationTreeTableModel : VariableNodeContainintTreeTableModel
	{
		internal TracePresentationTreeTableModel() :
			base()
		{
			UnderlyingModel.AddColumn(Strings.Diagrams_Title,
				HorizontalAlignment.Left, TraceTreeTableViewRenderer.Renderer, new TraceNodeTreeTableViewEditor(), true);
		}

		private bool ContainsVariable(ITraceDiagram diagram, Guid gdVariable)
		{
			if (diagram != null)
			{
				foreach (ITraceDiagramVariable var in diagram.Variables)
				{
					if (gdVariable == var.RelatedVariableIdentification)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Stops at the first root diagram whose diagram lists a variable with the given guid,
		/// selects that row and returns it. Returns null if no diagram lists the guid.
		/// </summary>
		internal DiagramNode SelectDiagram(Guid gdVariable)
		{
			DiagramNode diagramNodeSelect = null;
			bool bMultiSelect = _treeTableView.MultiSelect;
			_treeTableView.MultiSelect = false;

			try
			{
				int iIndex = 0;
				bool bFound = false;

				while (iIndex < Sentinel.ChildCount && !bFound)
				{
					DiagramNode node = Sentinel.GetChild(iIndex) as DiagramNode;

					if (node != null)
					{
						bFound = ContainsVariable(node.Diagram, gdVariable);
						if (bFound == true)
						{
							_treeTableView.GetViewNode(node).Selected = true;
							diagramNodeSelect = node;
						}
					}

					// The index advances only while nothing is found, so the loop ends as soon as
					// a match is selected.
					if (!bFound)
					{
						++iIndex;
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = bMultiSelect;
			}

			return diagramNodeSelect;
		}

		/// <summary>
		/// A null argument selects the first DiagramNode root; otherwise only the root that is the
		/// same object is selected.
		/// </summary>
		internal void SelectDiagram(DiagramNode diagramNodeSelect)
		{
			bool bMultiSelect = _treeTableView.MultiSelect;
			_treeTableView.MultiSelect = false;

			try
			{
				int iIndex = 0;
				bool bFound = false;

				while (iIndex < Sentinel.ChildCount && !bFound)
				{
					DiagramNode node = Sentinel.GetChild(iIndex) as DiagramNode;

					if (node != null)
					{
						bFound = (diagramNodeSelect == null || object.ReferenceEquals(node, diagramNodeSelect));
						if (bFound == true)
						{
							_treeTableView.GetViewNode(node).Selected = true;
						}
					}

					if (!bFound)
					{
						++iIndex;
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = bMultiSelect;
			}
		}

		internal void AssureDiagramConfiguration(ITraceRecord6 traceRecordWorkingCopy)
		{
			AssureDiagramConfiguration(null, traceRecordWorkingCopy);
		}

		/// <summary>
		/// When the working copy's AssureDiagramConfiguration returns true, each DiagramNode is
		/// rebound to the working-copy diagram with the same name. The replacement for the passed
		/// diagram is returned. For example, a node bound to an old diagram "A" is switched to the
		/// record's current "A", while a node whose name is not found keeps its old diagram. If the
		/// call returns false, nothing changes and the passed diagram is returned.
		/// </summary>
		internal ITraceDiagram AssureDiagramConfiguration(ITraceDiagram diagram, ITraceRecord6 traceRecordWorkingCopy)
		{
			ITraceDiagram diagramRet = diagram;

			if (traceRecordWorkingCopy.AssureDiagramConfiguration())
			{
				Dictionary<string, ITraceDiagram> diagrams = new Dictionary<string, ITraceDiagram>();

				foreach (ITraceDiagram tracediagram in traceRecordWorkingCopy.Diagrams)
				{
					// Dictionary.Add throws ArgumentException if two diagrams share a name.
					diagrams.Add(tracediagram.Name, tracediagram);
				}

				int iCount = UnderlyingModel.Sentinel.ChildCount;

				for (int iIndex = 0; iIndex < iCount; ++iIndex)
				{
					DiagramNode node = UnderlyingModel.Sentinel.GetChild(iIndex) as DiagramNode;

					if (node != null)
					{
						ITraceDiagram tracediagramNode = node.Diagram;
						ITraceDiagram tracediagramNew = null;

						if (diagrams.TryGetValue(tracediagramNode.Name, out tracediagramNew))
						{
							node.Diagram = tracediagramNew;
							if (diagram != null && diagram.Name == tracediagramNode.Name)
							{
								diagramRet = tracediagramNew;
							}
						}
					}
				}
			}

			return diagramRet;
		}

		/// <summary>
		/// Builds a diagram node with its Y-axis and shown-variables children wired to it, but does
		/// not add it to the model; callers do that.
		/// </summary>
		internal void CreateDiagramNode(ITraceDiagram traceDiagram, out DiagramNode diagramNode, out ShownVariablesNode shownVariablesNode)
		{
			diagramNode = new DiagramNode(traceDiagram, this);

			ITraceNode yAxisNode = new AxisNode(this, EKindOfNode.YAxis, diagramNode);
			diagramNode.YAxisNode = yAxisNode;

			shownVariablesNode = new ShownVariablesNode(this, diagramNode);
			diagramNode.ShownVariablesNode = shownVariablesNode;
		}

		internal void RaiseChanged(DiagramNode diagramNode)
		{
			RaiseChanged(new TreeTableModelEventArgs(UnderlyingModel.Sentinel, UnderlyingModel.Sentinel.GetIndex(diagramNode), diagramNode));
		}

		internal DiagramNode AddDiagram(ITraceDiagram traceDiagram)
		{
			DiagramNode diagramNode = null;
			ShownVariablesNode shownVariablesNode = null;

			CreateDiagramNode(traceDiagram, out diagramNode, out shownVariablesNode);

			UnderlyingModel.AddRootNode(diagramNode);
			// A structure-changed event is raised for the shown-variables child so the view picks
			// up the new diagram's sub-tree.
			RaiseStructureChanged(new TreeTableModelEventArgs(diagramNode, diagramNode.GetIndex(shownVariablesNode), shownVariablesNode));

			return diagramNode;
		}

		internal void AddVariable(ITraceVariable traceVariable, ITraceDiagram traceDiagram)
		{
			DiagramNode node = FindDiagramNode(traceDiagram);

			// AddVariable expects a diagram node with exactly two children, with the
			// ShownVariablesNode at index 1; otherwise nothing is added.
			if (node != null && node.ChildCount == 2)
			{
				ShownVariablesNode variablesNode = node.GetChild(1) as ShownVariablesNode;
				if (variablesNode != null)
				{
					VariableNode varNode = new VariableNode(traceVariable, variablesNode, this);
					variablesNode.AddChild(varNode);
					RaiseStructureChanged(new TreeTableModelEventArgs(variablesNode, variablesNode.GetIndex(varNode), varNode));
				}
			}
		}

		/// <summary>
		/// Returns the diagram node that received the variable, or null. Unlike AddVariable, it
		/// raises no structure-changed event here.
		/// </summary>
		internal DiagramNode AddVariableNode(ITraceVariable traceVariable, ITraceRecord6 traceRecord6)
		{
			DiagramNode diagramNodeTarget = null;
			if (traceRecord6 != null)
			{
				switch (traceRecord6.Diagrams.CompatibilityOption)
				{
					// Every diagram gets its own VariableNode. The returned node is the last
					// diagram that had a ShownVariablesNode.
					case DiagramCompatibilityOption.AllDiagrams:
						if (UnderlyingModel.Sentinel.HasChildren)
						{
							int iCount = UnderlyingModel.Sentinel.ChildCount;

							for (int iIndex = 0; iIndex < iCount; ++iIndex)
							{
								DiagramNode node = UnderlyingModel.Sentinel.GetChild(iIndex) as DiagramNode;
								if (node != null)
								{
									int iCountChild = node.ChildCount;

									for (int iIndexChild = 0; iIndexChild < iCountChild; ++iIndexChild)
									{
										ShownVariablesNode shownVariablesNode = node.GetChild(iIndexChild) as ShownVariablesNode;
										if (shownVariablesNode != null)
										{
											diagramNodeTarget = node;
											shownVariablesNode.AddChild(new VariableNode(traceVariable, shownVariablesNode, this));
										}
									}
								}
							}
						}
						break;

					case DiagramCompatibilityOption.OwnDiagram:
						{
							// A diagram that already references the variable's guid is reused;
							// otherwise a new diagram is created in the record's collection. A new
							// DiagramNode root is added in both cases.
							ITraceDiagram tracediagram = FindDiagramForVariable(traceRecord6.Diagrams, traceVariable);

							if (tracediagram == null)
							{
								tracediagram = traceRecord6.Diagrams.CreateDiagram();
							}

							DiagramNode diagramNode = null;
							ShownVariablesNode shownVariablesNode = null;

							CreateDiagramNode(tracediagram, out diagramNode, out shownVariablesNode);

							UnderlyingModel.AddRootNode(diagramNode);
							shownVariablesNode.AddChild(new VariableNode(traceVariable, shownVariablesNode, this));
							diagramNodeTarget = diagramNode;
						}
						break;

					// Only the first root that is a DiagramNode receives the variable; with no
					// such root, null is returned.
					case DiagramCompatibilityOption.FirstDiagram:
						if (UnderlyingModel.Sentinel.HasChildren)
						{
							int iCount = UnderlyingModel.Sentinel.ChildCount;
							DiagramNode node = null;

							for (int iIndex = 0; iIndex < iCount; ++iIndex)
							{
								node = UnderlyingModel.Sentinel.GetChild(iIndex) as DiagramNode;
								if (node != null)
								{
									break;
								}
							}

							if (node != null)
							{
								diagramNodeTarget = node;
								iCount = node.ChildCount;

								for (int iIndex = 0; iIndex < iCount; ++iIndex)
								{
									ShownVariablesNode shownVariablesNode = node.GetChild(iIndex) as ShownVariablesNode;
									if (shownVariablesNode != null)
									{
										shownVariablesNode.AddChild(new VariableNode(traceVariable, shownVariablesNode, this));
									}
								}
							}
						}
						break;
				}
			}

			return diagramNodeTarget;
		}

		internal void RemoveNode(DiagramNode diagramNode)
		{
			UnderlyingModel.RemoveRootNode(diagramNode);
		}

		/// <summary>
		/// The ShownVariablesNode holding the node is searched for across all roots; if none is
		/// found, nothing is removed.
		/// </summary>
		internal void RemoveNode(VariableNode variableNode)
		{
			ShownVariablesNode shownVarNode = null;

			shownVarNode = FindShownVariablesNode(variableNode);

			if (shownVarNode != null)
			{
				shownVarNode.RemoveChild(variableNode);
			}
		}
		/// <summary>
		/// Matches the variable by reference, not by guid. Matches are collected first and removed
		/// afterwards, so no child list changes while the tree is being walked.
		/// </summary>
		internal void RemoveNodes(ITraceVariable traceVariable, ITraceRecord6 traceRecord6)
		{
			if (UnderlyingModel.Sentinel.HasChildren && traceRecord6 != null)
			{
				List<NodeToDelete> lstNodesToDelete = new List<NodeToDelete>();
				List<DiagramNode> lstAffectedDiagrams = new List<DiagramNode>();
				int iChildCount = UnderlyingModel.Sentinel.ChildCount;

				for (int i = 0; i < iChildCount; ++i)
				{
					ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(i);

					DiagramNode diagramNode = node as DiagramNode;

					RemoveNodes(node, null, diagramNode, traceVariable, lstNodesToDelete, lstAffectedDiagrams);
				}

				foreach (NodeToDelete nodeToDelete in lstNodesToDelete)
				{
					nodeToDelete.ParentNode.RemoveChild(nodeToDelete.VariableNodeToDelete);
				}
				// Only with OwnDiagram are the diagrams that contained the variable removed as
				// whole roots.
				if (DiagramCompatibilityOption.OwnDiagram == traceRecord6.Diagrams.CompatibilityOption)
				{
					foreach (DiagramNode diagramNode in lstAffectedDiagrams)
					{
						UnderlyingModel.RemoveRootNode(diagramNode);
					}
				}
			}
		}
		/// <summary>
		/// Pairs a row to delete with the shown-variables node it must be removed from.
		/// </summary>
		private class NodeToDelete
		{
			private VariableNode _nodeToDelete;
			private ShownVariablesNode _parentNode;

			internal NodeToDelete(VariableNode nodeToDelete, ShownVariablesNode parentNode)
			{
				_parentNode = parentNode;
				_nodeToDelete = nodeToDelete;
			}

			internal VariableNode VariableNodeToDelete
			{
				get
				{
					return _nodeToDelete;
				}
			}

			internal ShownVariablesNode ParentNode
			{
				get
				{
					return _parentNode;
				}
			}
		}
		/// <summary>
		/// Recurses depth-first. diagramNode is the root the walk started from, so every match is
		/// recorded against its own diagram.
		/// </summary>
		private void RemoveNodes(ITreeTableNode treeTableNode, ITreeTableNode parentNode, DiagramNode diagramNode, ITraceVariable traceVariable, List<NodeToDelete> lstNodesToDelete, List<DiagramNode> lstAffectedDiagrams)
		{
			VariableNode variableNode = treeTableNode as VariableNode;

			if (variableNode != null && object.ReferenceEquals(traceVariable, variableNode.Variable))
			{
				ShownVariablesNode parentVarNode = variableNode.Parent as ShownVariablesNode;

				if (parentVarNode != null)
				{
					lstNodesToDelete.Add(new NodeToDelete(variableNode, parentVarNode));
					lstAffectedDiagrams.Add(diagramNode);
				}
			}

			if (treeTableNode.HasChildren)
			{
				int iCount = treeTableNode.ChildCount;

				for (int i = 0; i < iCount; ++i)
				{
					ITreeTableNode node = treeTableNode.GetChild(i);
					RemoveNodes(node, treeTableNode, diagramNode, traceVariable, lstNodesToDelete, lstAffectedDiagrams);
				}
			}
		}
		/// <summary>
		/// Scans diagrams in collection order and returns the first one that references the
		/// variable's guid, or null.
		/// </summary>
		private ITraceDiagram FindDiagramForVariable(ITraceDiagramCollection diagrams, ITraceVariable traceVar)
		{
			System.Diagnostics.Debug.Assert(diagrams != null, "diagrams != null");
			System.Diagnostics.Debug.Assert(traceVar != null, "traceVar != null");


			for (int iDiag = 0; iDiag < diagrams.Count; ++iDiag)
			{
				ITraceDiagram diag = diagrams[iDiag];

				foreach (ITraceDiagramVariable diagVar in diag.Variables)
				{
					if (diagVar.RelatedVariableIdentification == traceVar.guid)
					{
						return diag;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the root whose diagram is the same object as traceDiagram; returns null when there
		/// is none.
		/// </summary>
		private DiagramNode FindDiagramNode(ITraceDiagram traceDiagram)
		{
			DiagramNode diagramNode = null;
			int iChildCount = UnderlyingModel.Sentinel.ChildCount;
			int iIndex = 0;
			bool bFound = false;

			while (iIndex < iChildCount && !bFound)
			{
				diagramNode = UnderlyingModel.Sentinel.GetChild(iIndex) as DiagramNode;

				if (diagramNode != null)
				{
					bFound = object.ReferenceEquals(diagramNode.Diagram, traceDiagram);
					if (!bFound)
					{
						diagramNode = null;
					}
				}
				if (!bFound)
				{
					++iIndex;
				}

			}

			return diagramNode;
		}
		/// <summary>
		/// Depth-first search that returns the first ShownVariablesNode reporting the variable node
		/// as its child.
		/// </summary>
		private ShownVariablesNode FindShownVariablesNode(ITraceNode traceNode, VariableNode variableNode)
		{
			ShownVariablesNode shownVarNode = traceNode as ShownVariablesNode;
			if (shownVarNode != null && shownVarNode.HasChild(variableNode))
			{
				return shownVarNode;
			}

			shownVarNode = null;
			int iChildCount = traceNode.ChildCount;
			int iIndex = 0;
			bool bFound = false;

			while (iIndex < iChildCount && !bFound)
			{
				ITraceNode node = traceNode.GetChild(iIndex) as ITraceNode;

				if (traceNode != null)
				{
					shownVarNode = FindShownVariablesNode(node, variableNode);
					bFound = (shownVarNode != null);
				}
				if (!bFound)
				{
					++iIndex;
				}
			}

			return shownVarNode;
		}

		/// <summary>
		/// Runs the depth-first search from each root in turn and stops at the first hit.
		/// </summary>
		private ShownVariablesNode FindShownVariablesNode(VariableNode variableNode)
		{
			ShownVariablesNode shownVarNode = null;
			int iChildCount = UnderlyingModel.Sentinel.ChildCount;
			int iIndex = 0;
			bool bFound = false;

			while (iIndex < iChildCount && !bFound)
			{
				ITraceNode node = UnderlyingModel.Sentinel.GetChild(iIndex) as ITraceNode;

				if (node != null)
				{
					shownVarNode = FindShownVariablesNode(node, variableNode);
					bFound = (shownVarNode != null);
				}
				if (!bFound)
				{
					++iIndex;
				}
			}

			return shownVarNode;
		}
	}
}
