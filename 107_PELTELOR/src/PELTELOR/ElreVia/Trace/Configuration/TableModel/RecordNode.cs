/*
 * Represents one trace record as a root row of the record tree table, holding that record's
 * variable nodes as an ordered child list. The row shows the record name in every column and
 * cannot be edited. Its Parent is null because it hangs directly under the model's sentinel.
 * Inserting and removing children notify the view through the owning model's RaiseInserted and
 * RaiseRemoved. Clear and SwapChildren change the list without raising any event.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	/// <summary>
	/// The appearance and behaviour of how nodes representing TraceVariables are
	/// displayed, edited and updated.
	/// </summary>
	internal sealed class RecordNode : ITraceNode
	{

		/// <summary>
		/// Owning model, used only to raise the insert and remove notifications.
		/// </summary>
		private RecordSetTreeTableModel _model;
		private ITraceRecord6 _traceRecord;
		/// <summary>
		/// Child rows in display order; a child's position in this list is the row index reported
		/// in events.
		/// </summary>
		private List<VariableNode> _alVariableNodes = new List<VariableNode>();

		internal RecordNode(RecordSetTreeTableModel model, ITraceRecord6 traceRecord)
		{
			_model = model;
			_traceRecord = traceRecord;
		}

		/// <summary>
		/// Appends the node, sets its Parent to this record and returns its new index. It raises no
		/// event itself; InsertChild raises one after calling it.
		/// </summary>
		internal int AddChild(VariableNode nodeVariable)
		{
			nodeVariable.Parent = this;
			_alVariableNodes.Add(nodeVariable);

			return _alVariableNodes.Count - 1;
		}

		internal int InsertChild(VariableNode nodeVariable, int iIndex)
		{
			// A negative index means append. For example, with three children an index of -1 goes
			// through AddChild, which returns 2, and the insert event reports index 2.
			if (iIndex < 0)
			{
				iIndex = AddChild(nodeVariable);
			}
			else
			{
				// A non-negative index shifts the later children down by one; List.Insert throws
				// if the index is greater than Count.
				_alVariableNodes.Insert(iIndex, nodeVariable);
			}
			_model.RaiseInserted(new TreeTableModelEventArgs(this, iIndex, nodeVariable));

			return iIndex;
		}

		#region ITraceNode Members
		public void RemoveChild(ITraceNode traceNode)
		{
			// Only VariableNode children are removed; other node kinds and nodes not in the list
			// are ignored without an event.
			VariableNode node = traceNode as VariableNode;

			if (node != null)
			{
				// The index is taken before removal so that the event reports the position the
				// node had.
				int iIndex = _alVariableNodes.IndexOf(node);

				if (iIndex >= 0)
				{
					_alVariableNodes.Remove(node);
					_model.RaiseRemoved(new TreeTableModelEventArgs(this, iIndex, traceNode));
				}
			}
		}
		#endregion

		#region ITreeTableNode Members
		public object GetValue(int nColumnIndex)
		{
			return new TraceTreeData(_traceRecord.stRecordName);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public bool HasChildren
		{
			get { return 0 < _alVariableNodes.Count; }
		}

		public int ChildCount
		{
			get { return _alVariableNodes.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _alVariableNodes[nIndex];
		}

		/// <summary>
		/// Compares by reference, not Equals, and returns -1 when the node is not a direct child.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			for (int iIndex = 0; iIndex < _alVariableNodes.Count; ++iIndex)
			{
				if (Object.ReferenceEquals(node, _alVariableNodes[iIndex]))
				{
					return iIndex;
				}
			}

			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Only the list is reordered; no model event is raised here.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			VariableNode nodeTemp = _alVariableNodes[nIndex1];

			_alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
			_alVariableNodes[nIndex2] = nodeTemp;
		}
		#endregion

		public void Clear()
		{
			// Children are detached by clearing their Parent, and no removal events are raised for
			// them.
			foreach (VariableNode node in _alVariableNodes)
			{
				node.Parent = null;
			}

			_alVariableNodes.Clear();
		}
		#region ITraceNode Members

		public EKindOfNode WhichNode
		{
			get { return EKindOfNode.Record; }
		}

		#endregion
	}
}
