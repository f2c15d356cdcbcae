/*
 * Groups a diagram's variable nodes under a fixed "shown variables" caption, as a child of the
 * diagram node. It keeps an ordered list of VariableNode children. InsertChild and RemoveChild
 * change the list and raise the owning model's inserted and removed events with the child's index.
 * AddChild, SwapChildren and Clear change the list without raising any event. AddChild and Clear
 * set or reset each child's Parent back-reference. The caption cannot be edited, and SetValue
 * always throws.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	/// <summary>
	/// while TraceDiagram is a simple node in the TraceDiagram tree
	/// then ShownVariablesNode could be regardedk as a substructure
	/// of the Trace diagram tree  
	/// </summary>
	internal sealed class ShownVariablesNode : ITraceNode
	{
		private TracePresentationTreeTableModel _model;
		private PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _diagramNode;
		private List<VariableNode> _alVariableNodes = new List<VariableNode>();

		internal ShownVariablesNode(TracePresentationTreeTableModel model, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode diagramNode)
		{
			_model = model;
			_diagramNode = diagramNode;
		}

		/// <summary>
		/// Appends the node and returns its new index, which is the old count. For example, with
		/// three children the result is 3. No model event is raised here.
		/// </summary>
		internal int AddChild(VariableNode nodeVariable)
		{
			nodeVariable.Parent = this;
			_alVariableNodes.Add(nodeVariable);
			return _alVariableNodes.Count - 1;
		}

		internal bool HasChild(VariableNode nodeVariable)
		{
			return _alVariableNodes.Contains(nodeVariable);
		}

		internal int InsertChild(VariableNode nodeVariable, int iIndex)
		{
			// A negative index means "append". The index that AddChild returns is then the one
			// reported in the inserted event.
			if (iIndex < 0)
			{
				iIndex = AddChild(nodeVariable);
			}
			else
			{
				// List.Insert throws ArgumentOutOfRangeException for an index greater than the
				// current count.
				_alVariableNodes.Insert(iIndex, nodeVariable);
			}
			_model.RaiseInserted(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(this, iIndex, nodeVariable));
			return iIndex;
		}

		public void RemoveChild(ITraceNode traceNode)
		{
			// Nodes that are not VariableNode instances are ignored.
			if (null != (traceNode as VariableNode))
			{
				int iIndex = _alVariableNodes.IndexOf(((VariableNode)traceNode));
				
				// The event carries the index the node had before removal, so the view can drop
				// the matching row. A node not in the list raises no event.
				if (0 <= iIndex)
				{
					_alVariableNodes.Remove((VariableNode)traceNode);
					_model.RaiseRemoved(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(this, iIndex, traceNode));
				}
			}
		}
			
		#region ITreeTableModel Members

		public object GetValue(int nColumnIndex)
		{
			return new TraceTreeData(Strings.ShownVariables);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get { return _diagramNode; }
		}

		public bool HasChildren
		{
			get
			{
				return 0 < _alVariableNodes.Count;
			}
		}

		public int ChildCount
		{
			get
			{
				return _alVariableNodes.Count;
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			// An index outside the list throws ArgumentOutOfRangeException from the list.
			return _alVariableNodes[nIndex];
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			for (int i = 0; i < _alVariableNodes.Count; i++)
			{
				if (node == _alVariableNodes[i])
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Swaps the two entries in place without raising a model event. Either index being out of
		/// range throws.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			VariableNode temporaryNode = _alVariableNodes[nIndex1];
			_alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
			_alVariableNodes[nIndex2] = temporaryNode;
		}
		#endregion

		public void Clear()
		{
			// Each child's Parent is reset before the list is emptied. No removal events are
			// raised.
			foreach (VariableNode variableNode in _alVariableNodes)
			{
				variableNode.Parent = null;
			}
			_alVariableNodes.Clear();
		}
		
		public EKindOfNode WhichNode
		{
			get{ return EKindOfNode.ShownVariables; }
		}
	}
}
