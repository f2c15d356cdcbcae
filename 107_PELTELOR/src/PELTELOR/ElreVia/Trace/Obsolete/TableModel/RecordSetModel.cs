using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
	///<summary>
	/// Represents the model for TraceRecordView.
	///</summary>
	public class RecordSetModel : AbstractTreeTableModel
	{
		#region fields
		private TreeTableView _treeTableView;
		#endregion

		#region ctor
		///<summary>
		/// Constructor.
		///</summary>
		public RecordSetModel(TreeTableView treeTableView)
		{
			_treeTableView = treeTableView;
			UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left,
				TraceTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion

		#region methods
		///<summary>
		/// Refills the whole model/tree with one new record.
		///</summary>
		///<param name="tr"></param>
		public void Refill(TraceRec tr)
		{
			// BeginUpdate and EndUpdate are paired in finally, so the view is unfrozen even if
			// filling throws.
			_treeTableView.BeginUpdate();
			try
			{
				Clear();
				RecordNode recordNode = new RecordNode(this, tr);
				RefillRecordNode(recordNode);
				// The node is filled before it is added as a root, so the view sees it complete.
				base.UnderlyingModel.AddRootNode(recordNode);
				_treeTableView.ExpandAll();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

        ///<summary>
		/// Refills the whole model/tree with the list of records.
		///</summary>
		///<param name="trl"></param>
		public void Refill(List<TraceRec> trl)
		{
			_treeTableView.BeginUpdate();
			try
			{
				Clear();

				for (int i = 0; i < trl.Count; i++)
				{
					TraceRec tr = trl[i];
					RecordNode recordNode = new RecordNode(this, tr);
					RefillRecordNode(recordNode);
					base.UnderlyingModel.AddRootNode(recordNode);
					// Only the first record is selected. An empty list leaves nothing selected.
					if (i == 0)
					{
						_treeTableView.GetViewNode(recordNode).Selected = true;
					}
				}
				_treeTableView.ExpandAll();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		///<summary>
		/// Selects the only displayed record node. Used by TraceDiagramView.
		///</summary>
		public void SelectRecord()
		{
			// MultiSelect is turned off so that the new selection replaces the old one. It is
			// always restored to true afterwards, even if a previous value was false.
			_treeTableView.MultiSelect = false;
			try
			{
				// Throws if no record is shown.
				RecordNode recordNode = (RecordNode)Sentinel.GetChild(0);
				_treeTableView.GetViewNode(recordNode).Selected = true;
			}
			finally
			{
				_treeTableView.MultiSelect = true;
			}
		}

		///<summary>
		/// Selects the TraceVariableNode, that contains the TraceVariable
		/// with a special guid.
		///</summary>
		///<param name="guidVariable"></param>
		public void SelectVariable(Guid guidVariable)
		{
			_treeTableView.MultiSelect = false;
			try
			{
				for (int i = 0; i < this.Sentinel.ChildCount; i++)
				{
					RecordNode recordNode = Sentinel.GetChild(i) as RecordNode;
					for (int j = 0; j < recordNode.ChildCount; j++)
					{
						VariableNode variableNode = recordNode.GetChild(j) as VariableNode;
						// Stops at the first match. An unknown guid selects nothing.
						if (variableNode.Signal.guid == guidVariable)
						{
							TreeTableViewNode node =
								_treeTableView.GetViewNode(variableNode);
							// The parent is expanded so the selected signal is visible.
							node.Parent.Expand();
							node.Selected = true;
							return;
						}
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = true;
			}
		}

		///<summary>
		/// Clears the model.
		///</summary>
		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		///<summary>
		/// Refills the record.
		///</summary>
		///<param name="recordNode"></param>
		public void RefillRecordNode(RecordNode recordNode)
		{
			// Clearing first prevents duplicate children when a record is refilled.
			recordNode.Clear();

            // Keeping the order of signals is important for copy & paste operations.
            foreach (TraceSignal signal in recordNode.Record.Signals)
            {
                VariableNode variableNode = new VariableNode(signal, recordNode, this);
                recordNode.AddChild(variableNode);
            }
		}
		/// <summary>
		/// Add a record node under the root node.
		/// </summary>
		/// <param name="recordNode">record to add</param>
		/// <param name="iIndex">index where the node will be added
		/// or -1 to insert at the end.</param>
		/// <returns>node index</returns>
		public int AddRecordNode(RecordNode recordNode, int iIndex)
		{
			// A negative index appends to the roots, and the actual index is returned.
			if (iIndex < 0)
			{
				iIndex = UnderlyingModel.AddRootNode(recordNode);
			}
			else
			{
				UnderlyingModel.InsertRootNode(iIndex, recordNode);
			}
			return iIndex;
		}
		/// <summary>
		/// Add a signal node under a record node.
		/// </summary>
		/// <param name="parentNode">record node that is a parent of <paramref name="variableNode"/></param>
		/// <param name="variableNode">signal to add</param>
		/// <param name="iIndex">index where the node will be added
		/// or -1 to insert at the end.</param>
		/// <returns>node index</returns>
		public int AddVariableNode(RecordNode parentNode, VariableNode variableNode, int iIndex)
		{
			iIndex = parentNode.InsertChild(variableNode, iIndex);
			return iIndex;
		}

		/// <summary>
		/// Removes the specified node from the view.
		/// </summary>
		///<param name="traceNode"></param>
		public void RemoveNode(ITraceNode traceNode)
		{
			if (traceNode.IsRecord())
			{
				// Removing a record root leaves its children's Parent set.
				UnderlyingModel.RemoveRootNode(traceNode);
			}
			else
			{
				// A signal without a RecordNode parent is ignored.
				RecordNode parentRecordNode = traceNode.Parent as RecordNode;
				if (parentRecordNode != null)
				{
					parentRecordNode.RemoveChild(traceNode);
				}
			}
		}
		#endregion
	}
}
