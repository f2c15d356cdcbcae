using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// The tiny list model for visual elements.
	/// </summary>
	public class VisualElemListModel : AbstractTreeTableModel
	{
		private IVisualElemListNode[] _nodes = null;
		private bool _bReloadAll = true;
		private int _iLastSortedColumn = -1;
		private int _nUpdateCount = 0;
		private bool _bReadOnly = false;
		private bool _bLastSortedAscending = false;

		/// <summary>
		/// Creates a new tiny list model for visual elements.
		/// </summary>
		public VisualElemListModel()
		{
			string stType = VisualElemListStrings.ElementType;
			string stX = VisualElemListStrings.ElementPositionX;
			string stY = VisualElemListStrings.ElementPositionY;
			string stWidth = VisualElemListStrings.ElementPositionWidth;
			string stHeight = VisualElemListStrings.ElementPositionHeight;
			string stId = VisualElemListStrings.ElementId;
			string stName = VisualElemListStrings.ElementName;
			string stReadOnly = VisualElemListStrings.ElementAccessRights;
			
			base.UnderlyingModel.AddColumn(stType, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(stX, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(stY, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(stWidth, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(stHeight, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(stId, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(stName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(stReadOnly, HorizontalAlignment.Center, SingleIconTreeTableViewRenderer.Padlock, IconTextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Remembers the column to sort by and toggles the sort direction.
		/// </summary>
		public void SortByColumn(int iColumnIndex)
		{
			// Negative indexes are ignored and leave both the column and the direction unchanged.
			if (iColumnIndex < 0) return;
			// The first click on a column sorts descending when nothing was sorted before,
			// ascending when switching from another column; clicking the same column again flips
			// the direction.
			if (_iLastSortedColumn == iColumnIndex) _bLastSortedAscending = !_bLastSortedAscending;
			else if (_iLastSortedColumn == -1) _bLastSortedAscending = false;
			else _bLastSortedAscending = true;
			_iLastSortedColumn = iColumnIndex;
		}

		/// <summary>
		/// If true, the user can't modify the text.
		/// </summary>
		public bool ReadOnly {get{return _bReadOnly;} set{_bReadOnly = value;}}

		/// <summary>
		/// Raises the inserted event.
		/// </summary>
		/// <param name="node"> the changed node.</param>
		public void RaiseInserted(ITreeTableNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			int nIndex = -1;
			// Top-level nodes have no parent, so their index is taken from the sentinel that holds
			// the root nodes.
			if (node.Parent != null) nIndex = node.Parent.GetIndex(node);
			else nIndex = base.UnderlyingModel.Sentinel.GetIndex(node);
			TreeTableModelEventArgs e = new TreeTableModelEventArgs(node.Parent, nIndex, node);
			base.RaiseInserted(e);
		}

		/// <summary>
		/// Raises the changed event.
		/// </summary>
		/// <param name="node"> the changed node.</param>
		public void RaiseChanged(ITreeTableNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			int nIndex = -1;
			if (node.Parent != null) nIndex = node.Parent.GetIndex(node);
			else nIndex = base.UnderlyingModel.Sentinel.GetIndex(node);
			TreeTableModelEventArgs e = new TreeTableModelEventArgs(node.Parent, nIndex, node);
			base.RaiseChanged(e);
		}

		/// <summary>
		/// Called when all values changed.
		/// </summary>
		/// <param name="e"></param>
		public void OnAllValuesChanged(EventArgs e)
		{
		}

		/// <summary>
		/// Performs a bit of internal bookkeeping.
		/// </summary>
		public void BeginUpdate()
		{
			_nUpdateCount++;
		}

		/// <summary>
		/// Performs a bit of internal bookkeeping. 
		/// </summary>
		/// <remarks>This method calls <see cref="OnAllValuesChanged"/>, if updates would
		/// otherwise be re-enabled by this call.</remarks>
		public void EndUpdate()
		{
			// Clamped at zero so an extra EndUpdate cannot drive the counter negative and suppress
			// later notifications.
			_nUpdateCount = Math.Max(0, _nUpdateCount - 1);
			if (_nUpdateCount == 0) OnAllValuesChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Inserts a new node at a specific position.
		/// </summary>
		/// <param name="index">the index.</param>
		/// <param name="node">the node.</param>
		/// <returns></returns>
		public IVisualElemListNode Insert(int index, IVisualElemListNode node)
		{
			// Nodes of this concrete type are bound to this model before they are added to the
			// tree.
			if (node is VisualElemListNode) ((VisualElemListNode) node).Model = this;
			// Nodes without a parent become root rows; child nodes are only announced to the view.
			if (node.ParentNode == null) base.UnderlyingModel.InsertRootNode(index, (ITreeTableNode) node);
			else RaiseInserted((ITreeTableNode) node);
			return node;
		}

		/// <summary>
		/// Removes the entity at a specific index.
		/// </summary>
		/// <param name="nIndex">the index of the entity to remove.</param>
		/// <remarks>Removes the root node at that index.</remarks>
		public void Remove(int nIndex)
		{
			base.UnderlyingModel.RemoveRootNode(nIndex);
		}

		/// <summary>
		/// Removes a specific node.
		/// </summary>
		/// <remarks>Removes the node from the root nodes.</remarks>
		public void Remove(VisualElemListNode node)
		{
			base.UnderlyingModel.RemoveRootNode((ITreeTableNode) node);
		}

        /// <summary>
        /// Gets a list node for a specific element id.
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        public IVisualElemListNode GetNodeFromId(int nId)
        {
            // Linear search over the last loaded nodes; returns null when nothing is loaded or no
            // id matches.
            if (_nodes != null && _nodes.Length > 0)
            {
                for (int i = 0; i < _nodes.Length; i++)
                {
                    if (_nodes[i].Item.Id == nId)
                        return _nodes[i];
                }
            }
            return null;
        }

		/// <summary>
		/// Updates the selection in the instance
		/// </summary>
		/// <param name="treeTableView"></param>
		/// <param name="bSelect"></param>
		/// <param name="iIndex"></param>
		/// <remarks>
		///  Brings the instances in the tree table view to the 
		///  selection state of the nodes inside the VisualElemListModel.
		/// </remarks>
		public void UpdateSelection(TreeTableView treeTableView, bool bSelect, int iIndex)
		{
			// Nothing is loaded yet, so there are no view rows to update.
			if (_nodes == null) return;
			TreeTableViewNode firstSelectedNode = null;
			for (int i = 0; i < _nodes.Length; i++)
			{
				TreeTableViewNode node = treeTableView.GetViewNode((ITreeTableNode) _nodes[i]);
				if (node != null)
				{
					if (bSelect)
					{
						if (_nodes[i].Selected)
						{
							node.Selected = true;
							node.Focus(iIndex);
							// Only the first selected row is remembered so the view scrolls to it
							// rather than to the last one.
							if (firstSelectedNode == null) firstSelectedNode = node;
						}
					}
					else node.Selected = false;
				}
			}

			//get the first selected node visible in the window. 
			if (firstSelectedNode != null)
			{
				// Re-selecting and re-focusing after scrolling keeps this row as the focused one
				// even though later rows were focused in the loop.
				firstSelectedNode.EnsureVisible(0);
				firstSelectedNode.Selected = true;
				firstSelectedNode.Focus(iIndex);
			}
		}

		/// <summary>
		/// Loads the visual element list from the specified nodes.
		/// </summary>
		/// <param name="nodes">the nodes which build up the list.</param>
		/// <param name="treeTableView"></param>
		public void Load(IVisualElemListNode[] nodes, TreeTableView treeTableView)
		{
			try
			{
				BeginUpdate();

				//test, if the nodes must be re-created in the tree table model
				_bReloadAll = false;
				// The existing rows are reused only when the count and the id at every position
				// match; any difference in length or order forces a full rebuild.
				if (_nodes != null)
				{
					//different length: recreate and set the new values
					if (_nodes.Length != nodes.Length) _bReloadAll = true;
					else
					{
						//check the id's of the internal and the query nodes - if different: recreate the nodes and set the new values
						for(int i = 0; i < nodes.Length; i++)
						{
							if (_nodes[i].Item.Id != nodes[i].Item.Id) _bReloadAll = true;
						}
					}
				}
					//initially load
				else _bReloadAll = true;

				if (_bReloadAll) base.UnderlyingModel.ClearRootNodes();

				if (nodes.Length > 0)
				{
					if (nodes != null && nodes.Length > 0)
					{
						for (int i = 0; i < nodes.Length; i++)
						{
							// Appending at the current child count keeps the new rows in the same
							// order as the nodes array.
							if (_bReloadAll) this.Insert(this.Sentinel.ChildCount, nodes[i]);
								//set the new values
							else
							{
								// In-place refresh: only Selected and Item are copied into the
								// existing node objects, so the view keeps its rows and just
								// repaints them through RaiseChanged.
								_nodes[i].Selected = nodes[i].Selected;
								_nodes[i].Item = nodes[i].Item;
								RaiseChanged((ITreeTableNode) _nodes[i]);
							}
						}
					}
						
					if (_bReloadAll)
					{
						_nodes = nodes;
					}
				}
				if (_bReloadAll)
				{
					// After a rebuild the passed array itself becomes the internal list, so later
					// Load calls compare against and write into these node objects.
					_nodes = nodes;
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// Runs even when an exception goes on to the caller, so the update counter returned
				// by BeginUpdate is always balanced.
				EndUpdate();
			}
		}

		/// <summary>
		/// Called to notify that the value of an element has changed. Raises <see cref="ElementValueChanged"/> unless an update is in progress.
		/// </summary>
		/// <param name="e"></param>
		public void OnElementValueChanged(EventArgs e)
		{
			// Suppressed while any BeginUpdate is still open, so a Load does not fire one event
			// per node.
			if (_nUpdateCount == 0 && ElementValueChanged != null) ElementValueChanged(this, e);
		}

		/// <summary>
		/// Event is raised immediately when the value changes.
		/// </summary>
		public event EventHandler ElementValueChanged;
	}
}
