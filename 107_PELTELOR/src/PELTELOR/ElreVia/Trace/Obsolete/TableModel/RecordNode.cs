using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
	///<summary>
	/// Represents the data of a packet (record).
	///</summary>
	public class RecordNode : ITraceNode, ITreeTableNode
	{
		#region fields
		private const int COLIDX_NAME = 0;
		private RecordSetModel _model;
		private TraceRec _tr;
		private ArrayList _alVariableNodes = new ArrayList();
		#endregion

		///<summary>
		/// Constructor.
		///</summary>
		public RecordNode(RecordSetModel model, TraceRec tr)
		{
			_model = model;
			_tr = tr;
		}

		///<summary>
		/// Used in TraceRecordView-Methods.
		///</summary>
		///<param name="nodeVariable"></param>
		///<returns></returns>
		public int AddChild(VariableNode nodeVariable)
		{
			// The parent is set before the child is stored. AddChild raises no insert event of its
			// own.
			nodeVariable.Parent = this;
			return _alVariableNodes.Add(
				nodeVariable);
		}

		///<summary>
		/// Used in TraceRecordView-Methods.
		///</summary>
		///<param name="nodeVariable"></param>
		///<param name="iIndex"></param>
		///<returns></returns>
		public int InsertChild(VariableNode nodeVariable, int iIndex)
		{
			// A negative index appends. The insert event is then raised with the returned append
			// index.
			if (iIndex < 0)
				iIndex = AddChild(nodeVariable);
			else
			{
				nodeVariable.Parent = this;
				_alVariableNodes.Insert(iIndex, nodeVariable);
			}
			// The event fires after the list has changed, so listeners see the new child at
			// iIndex.
			_model.RaiseInserted(new TreeTableModelEventArgs(this, iIndex, nodeVariable));
			return iIndex;
		}

		///<summary>
		/// Used in TraceRecordView-Methods.
		///</summary>
		///<param name="traceNode"></param>
		public void RemoveChild(ITraceNode traceNode)
		{
			// The index is taken before removal, because the event reports where the child used to
			// be.
			int iIndex = _alVariableNodes.IndexOf(traceNode);
			if (iIndex >= 0)
			{
				_alVariableNodes.Remove(traceNode);
				// Nothing is raised when the node is not present. The child's Parent is left
				// unchanged.
				_model.RaiseRemoved(new TreeTableModelEventArgs(this, iIndex, traceNode));
			}
		}

		#region ITreeTableNode Members

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public object GetValue(int nColumnIndex)
		{
			// The column index is ignored, and records are always shown as black text with no
			// colour swatch.
			return new TraceTreeData(Color.Black, _tr.RecordName, false);
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public void SetValue(int nColumnIndex, object value)
		{
			// Values are never written back through the view.
			throw new ArgumentOutOfRangeException();
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public ITreeTableNode Parent
		{
			// Records are root nodes, so Parent is always null.
			get { return null; }
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public bool HasChildren
		{
			get {return _alVariableNodes.Count > 0; }
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public int ChildCount
		{
			get	{return _alVariableNodes.Count;}
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _alVariableNodes[nIndex] as VariableNode;
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public int GetIndex(ITreeTableNode node)
		{
			for (int i = 0; i < _alVariableNodes.Count; i++)
			{
				// Compares by reference. Returns -1 when the node is not a child.
				if (node == (_alVariableNodes[i] as ITreeTableNode))
					return i;
			}
			return -1;
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		///<param name="nIndex1"></param>
		///<param name="nIndex2"></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Swaps without raising a model event, so the caller must refresh the view.
			object tempVariableNode = _alVariableNodes[nIndex1];
			_alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
			_alVariableNodes[nIndex2] = tempVariableNode;
		}

		#endregion
		#region properties

		///<summary/>
		public TraceRec Record
		{
			get { return _tr; }
		}

		#endregion

		///<summary>
		/// Sets parents of all child-nodes to null and removes the references from the
		/// ArrayList, so that the GC can collect the structure.
		///</summary>
		public void Clear()
		{
			// Detaching parents breaks the back references before the list is emptied. This raises
			// no removal events.
			foreach (VariableNode node in _alVariableNodes)
			{
				node.Parent = null;
			}
			_alVariableNodes.Clear();
		}

		///<summary>
		/// Method from ITraceNode.
		///</summary>
		///<returns></returns>
		public bool IsRecord()
		{
			return true;
		}
	}
}
