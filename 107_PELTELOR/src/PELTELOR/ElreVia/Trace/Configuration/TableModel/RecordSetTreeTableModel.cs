/*
 * Builds a one-column tree table model whose root is a single RecordNode for the trace record
 * passed to the constructor. Variable rows are added and removed through that RecordNode, which
 * raises the model events. SelectVariable and SelectError find a node in the tree and select its
 * view row. Both use the view set through the inherited TreeTableView property, so that property
 * has to be set before either is called.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	/// <summary>
	/// The model of the tree table view which displays the tracevariables of one
	/// <see cref="T:TraceObject.ITraceRecord">tracerecord</see>.
	/// </summary>
	public sealed class RecordSetTreeTableModel : VariableNodeContainintTreeTableModel
	{
		internal RecordSetTreeTableModel(ITraceRecord6 traceRecord) :
			base()
		{
			UnderlyingModel.AddColumn(Strings.TraceRecord_Title,
				HorizontalAlignment.Left, TraceTreeTableViewRenderer.Renderer, new TraceNodeTreeTableViewEditor(), true);

			Refill(traceRecord);
		}

		/// <summary>
		/// Returns the first root when it is a RecordNode, or null when there are no roots.
		/// </summary>
		internal RecordNode RecordNode
		{
			get
			{
				RecordNode node = null;

				if (0 < this.UnderlyingModel.Sentinel.ChildCount)
				{
					node = this.UnderlyingModel.Sentinel.GetChild(0) as RecordNode;
				}

				return node;
			}
		}
		private void Refill(ITraceRecord6 traceRecord)
		{
			// Existing roots are cleared first, so after a refill the model holds exactly one
			// RecordNode.
			Clear();
			RecordNode recordNode = new RecordNode(this, traceRecord);
			UnderlyingModel.AddRootNode(recordNode);
		}

		private void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// A negative index appends. The returned value is the index the node actually received.
		/// </summary>
		internal int AddVariableNode(RecordNode parentNode, VariableNode variableNode, int iIndex)
		{
			iIndex = parentNode.InsertChild(variableNode, iIndex);

			return iIndex;
		}

		/// <summary>
		/// Only nodes whose Parent is a RecordNode are removed; any other node is left alone.
		/// </summary>
		internal void RemoveNode(ITraceNode traceNode)
		{
			RecordNode recordNode = traceNode.Parent as RecordNode;
			if (recordNode != null)
			{
				recordNode.RemoveChild(traceNode);
			}
		}
		/// <summary>
		/// Selects the first variable row, across all record roots, whose variable guid matches.
		/// Its parent row is expanded so the selected row is visible.
		/// </summary>
		internal void SelectVariable(Guid gdVariable)
		{
			bool bMultiSelect = _treeTableView.MultiSelect;
			// MultiSelect is switched off for the selection and restored in the finally block,
			// including after the early return.
			_treeTableView.MultiSelect = false;

			try
			{
				for (int iIndexRecord = 0; iIndexRecord < Sentinel.ChildCount; ++iIndexRecord)
				{
					RecordNode recNode = Sentinel.GetChild(iIndexRecord) as RecordNode;

					if (recNode != null)
					{
						for (int iIndexVar = 0; iIndexVar < recNode.ChildCount; ++iIndexVar)
						{
							VariableNode varNode = recNode.GetChild(iIndexVar) as VariableNode;
							if (varNode != null && varNode.Variable.guid == gdVariable)
							{
								TreeTableViewNode tableNode = _treeTableView.GetViewNode(varNode);
								tableNode.Parent.Expand();
								tableNode.Selected = true;
								return;
							}
						}
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = bMultiSelect;
			}
		}

		/// <summary>
		/// nListEntry is a flat row number counted depth-first: each record row, then its variable
		/// rows. With one record holding two variables, 0 selects the record, 1 and 2 select the
		/// variables, and 3 selects nothing and returns null.
		/// </summary>
		internal ITraceNode SelectError(int nListEntry, InputPosition inputPosition, short nErrorOffset, int nErrorLength)
		{
			// index of node which contains the error text
			if (nListEntry < 0)
			{
				return null;
			}

			bool bMultiSelect = _treeTableView.MultiSelect;
			_treeTableView.MultiSelect = false;

			try
			{
				int iIndex = 0;
				for (int iIndexRecord = 0; iIndexRecord < Sentinel.ChildCount; ++iIndexRecord)
				{
					RecordNode recNode = Sentinel.GetChild(iIndexRecord) as RecordNode;

					if (nListEntry == iIndex) // there is no errormessage for recordnodes => sanity check
					{
						_treeTableView.GetViewNode(recNode).Selected = true;
						return recNode;
					}
					++iIndex;
					for (int iIndexVar = 0; iIndexVar < recNode.ChildCount; ++iIndexVar)
					{
						VariableNode varNode = recNode.GetChild(iIndexVar) as VariableNode;
						if (nListEntry == iIndex)
						{
							TreeTableViewNode tableNode = _treeTableView.GetViewNode(varNode);
							tableNode.Parent.Expand();
							tableNode.Selected = true;
							return varNode;
						}
						++iIndex;
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = bMultiSelect;
			}
			return null;
		}
	}
}
