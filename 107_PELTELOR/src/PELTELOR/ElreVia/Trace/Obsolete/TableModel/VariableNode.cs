using System;
using System.Text;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
	///<summary>
	/// Represents the data of a Variable.
	///</summary>
	public class VariableNode : ITraceNode, ITreeTableNode
	{
		#region fields
		private TraceSignal _ts;
		// The model in which this view is embedded.
		private RecordSetModel _model;
		// the parent node
		private ITreeTableNode _nodeParent;
		#endregion

		///<summary>
		/// Constructor.
		///</summary>
		///<param name="tv">the signal obj for the node</param>
		///<param name="parentNode">the parent node</param>
		///<param name="model">the model of the treeTableView</param>
		public VariableNode(TraceSignal tv, ITraceNode parentNode, RecordSetModel model)
		{
			Parent = parentNode;
			_ts = tv;
			_model = model;
		}

		#region ITreeTableNode Members

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public object GetValue(int nColumnIndex)
		{
			StringBuilder name = new StringBuilder();
			// The two leading spaces indent the signal text under its record.
			name.Append("  ");
			name.Append(PH.DisplayName(_ts));
			return new TraceTreeData(
				Color.FromArgb(_ts.nGraphColor), name.ToString(), true);
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public bool HasChildren
		{
			get	{return false;}
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public int ChildCount
		{
			get	{return 0;}
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException();
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public ITreeTableNode Parent
		{
			get
			{
				return _nodeParent;
			}
			set
			{
				_nodeParent = value;
			}
		}

		///<summary>
		/// See ITreeTableNode for further information.
		///</summary>
		public int GetIndex(ITreeTableNode node)
		{
			// A leaf has no children, so every lookup returns -1.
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
			//not needed
		}
		#endregion
		#region properties

		///<summary/>
		public TraceSignal Signal
		{
			get { return _ts; }
		}

		#endregion

		///<summary>
		/// Invalidate me.
		///</summary>
		public void Invalidate()
		{
			// Needs a parent, because Parent.GetIndex is called here; a duplicated node has none
			// until it is added.
			_model.RaiseChanged(new TreeTableModelEventArgs(
				this.Parent, Parent.GetIndex(this), this));
		}

		///<summary>
		/// Method from ITraceNode.
		///</summary>
		///<returns></returns>
		public bool IsRecord()
		{
			return false;
		}

		/// <summary>
		/// The copy has no parent. bUniqueBuffer is passed through to the TraceSignal copy.
		/// </summary>
		public ITraceNode Duplicate (bool bUniqueBuffer)
		{
			return new VariableNode (new TraceSignal (Signal, bUniqueBuffer), null, _model);
		}
	}
}
