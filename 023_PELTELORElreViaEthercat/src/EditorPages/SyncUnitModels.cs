/*
 * Two flat tree-table models back a sync-unit editor page. SyncUnitListModel lists sync unit
 * names; fixed names cannot be renamed. SlaveSyncListModel lists devices, each wrapping a project
 * handle, an object guid and an assigned sync unit name; its second column offers the names from
 * the SyncUnitListModel as a fixed choice. Every node is a root without children or parent, and
 * both models read their node lists back from the view rather than keeping their own. Cell edits
 * go through the nodes' SetValue, which stores the change and calls the owning model's
 * RaiseChanged so the view redraws the row.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	internal class SlaveSyncListModel : AbstractTreeTableModel
	{
		TreeTableView _view;
		/// <summary>
		/// Must be set before Refresh, which uses it without a null check; while it is null the
		/// sync unit column shows an empty string.
		/// </summary>
		SyncUnitListModel _unitSyncModel;
		
		public SyncUnitListModel SyncUnitModel
		{
			get
			{
				return _unitSyncModel;
			}
			set
			{
				_unitSyncModel = value;
			}
		}
		
		public SlaveSyncListModel(TreeTableView view)
		{
			_view = view;
			// Column 0 is the device name and column 1 the sync unit; these positions must match
			// the cases in SlaveSyncNode.GetValue.
			UnderlyingModel.AddColumn(Strings.TreetableColumnDeviceName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnSyncUnit, HorizontalAlignment.Left, MyGenericCellTreeTableViewRenderer.Generic,MyGenericCellTreeTableViewEditor.Silent, true);
		}

		public void ClearAll()
		{
			UnderlyingModel.ClearRootNodes();
		}
		
		public void AddNode(SlaveSyncData item)
		{
			try
			{
				// The try/finally ensures that EndUpdate always follows BeginUpdate, even if
				// adding the node throws.
				_view.BeginUpdate();
				SlaveSyncNode node = new SlaveSyncNode(item, this);
				UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		public void RemoveNode(SlaveSyncNode node)
		{
			try
			{
				_view.BeginUpdate();
				// The null check sits inside the try, so EndUpdate still runs after the exception.
				if (node == null)
				{
					throw new ArgumentNullException("node");
				}

				// Nodes always have a null Parent, so the index comes from the Sentinel's root
				// list and is the row that gets removed.
				int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				UnderlyingModel.RemoveRootNode(nIndex);
				
			}
			finally
			{
				_view.EndUpdate();
			}

		}

		public void Refresh()
		{
			// Includes the fixed units. An assignment naming no existing unit is cleared, and
			// every row is redrawn even if it did not change.
			LList<string> units = _unitSyncModel.SyncUnits(true);
			foreach (SlaveSyncNode node in GetSlaveSyncNodes)
			{
				if (!units.Contains(node.Data.SlaveSyncUnit))
				{
					node.Data.SlaveSyncUnit = string.Empty;
				}	
				RaiseChanged(node);	
			}
		}
		
		public void RaiseChanged(SlaveSyncNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);

			RaiseChanged(new TreeTableModelEventArgs(node, nIndex, node));
		}
		
		public LList<SlaveSyncNode> GetSlaveSyncNodes
		{
			get
			{
				LList<SlaveSyncNode> list = new LList<SlaveSyncNode>();
				if (_view.Nodes.Count > 0)
				{
					foreach (TreeTableViewNode ctNode in _view.Nodes)
					{
						// A view node whose model node is not a SlaveSyncNode adds null to the
						// list.
						list.Add(_view.GetModelNode(ctNode) as SlaveSyncNode);
					}
				}
				return list;
			}
		}
		
		public LList<SlaveSyncNode> GetSelectedSlaveSyncNodes
		{
			get
			{
				LList<SlaveSyncNode> list = new LList<SlaveSyncNode>();
				if (_view.SelectedNodes.Count > 0)
				{
					foreach (TreeTableViewNode node in _view.SelectedNodes)
					{
						list.Add(_view.GetModelNode(node) as SlaveSyncNode);
					}
				}
				return list;
			}
		}
		
		public int GetNbrSelectedSlaveSyncNodes
		{
			get
			{
				return _view.SelectedNodes.Count;
			}
		}
		
		public TreeTableView View
		{
			get
			{
				return _view;
			}
		}
	}
	
	internal class SyncUnitListModel : AbstractTreeTableModel
	{
		TreeTableView _view;
		
		public SyncUnitListModel(TreeTableView view)
		{
			_view = view;
			UnderlyingModel.AddColumn(Strings.TreetableColumnSyncUnit, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		public void ClearAll()
		{
			UnderlyingModel.ClearRootNodes();
		}
		
		public void AddNode(String stSyncUnit, bool bFixed)
		{
			try
			{
				_view.BeginUpdate();
				// A fixed node cannot be edited and is left out of SyncUnits(false).
				SyncUnitNode node = new SyncUnitNode(stSyncUnit, bFixed,this);
				UnderlyingModel.AddRootNode(node);
				
			}
			finally
			{
				_view.EndUpdate();
			}
		}
		
		public void RemoveNode(SyncUnitNode node)
		{
			try
			{
				_view.BeginUpdate();
				if (node == null)
				{
					throw new ArgumentNullException("node");
				}

				int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				UnderlyingModel.RemoveRootNode(nIndex);
				
			}
			finally
			{
				_view.EndUpdate();
			}
		}
		
		public void RaiseChanged(SyncUnitNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);

			RaiseChanged(new TreeTableModelEventArgs(node, nIndex, node));
		}

		public LList<SyncUnitNode> GetSyncUnitNodes
		{
			get
			{
				LList<SyncUnitNode> list = new LList<SyncUnitNode>();
				if (_view.Nodes.Count > 0)
				{
					foreach (TreeTableViewNode ctNode in _view.Nodes)
					{
						list.Add(_view.GetModelNode(ctNode) as SyncUnitNode);
					}
				}
				return list;
			}
		}
		
		public LList<SyncUnitNode> GetSelectedSyncUnitNodes
		{
			get
			{
				LList<SyncUnitNode> list = new LList<SyncUnitNode>();
				if (_view.SelectedNodes.Count > 0)
				{
					foreach (TreeTableViewNode node in _view.SelectedNodes)
					{
						list.Add(_view.GetModelNode(node) as SyncUnitNode);
					}
				}
				return list;
			}
		}

		public int GetNbrSelectedSyncUnitNodes
		{
			get
			{
				return _view.SelectedNodes.Count;
			}
		}

		public LList<string> SyncUnits(Boolean bAll)
		{
			LList<string> _list = new LList<string>();
			foreach(SyncUnitNode node in GetSyncUnitNodes)
			{
				// For example, with A fixed and B not, SyncUnits(true) returns [A, B] and
				// SyncUnits(false) returns [B].
				if(!node.Fixed || bAll)
				{
					_list.Add(node.SyncUnit);
				}
			}
			return _list;
		}
		
		public TreeTableView View
		{
			get
			{
				return _view;
			}
		}
	}

	/// <summary>
	/// The sync unit name is the only field that can change after construction.
	/// </summary>
	internal class SlaveSyncData
	{
		private Guid _objectGuid = Guid.Empty;
		private int _nProjectHandle = 0;
		private string _slaveSyncUnit = string.Empty;
		
		public SlaveSyncData(int nProjectHandle, Guid objectGuid, string slaveSyncUnit)
		{
			_objectGuid = objectGuid;
			_nProjectHandle = nProjectHandle;
			_slaveSyncUnit = slaveSyncUnit;
		}
		
		internal string SlaveSyncUnit
		{
			get
			{
				return _slaveSyncUnit;
			}
			set
			{
				_slaveSyncUnit = value;
			}
		}

		internal Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		internal int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}
	}
	
	internal class SlaveSyncNode : ITreeTableNode
	{
		private SlaveSyncData _syncData = null;
		private SlaveSyncListModel _model = null;
		
		public SlaveSyncNode(SlaveSyncData syncData, SlaveSyncListModel model)
		{
			_syncData = syncData;
			_model = model;
		}
		
		public SlaveSyncData Data
		{
			get
			{
				return _syncData;
			}
		}

		public SlaveSyncListModel Model
		{
			get
			{
				return _model;
			}
		}

		#region ITreeTableNode Member

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					// The name is looked up on every draw, so a device whose object no longer
					// exists shows an empty name.
					if (APEnvironment.ObjectMgr.ExistsObject(_syncData.ProjectHandle, _syncData.ObjectGuid))
					{
						return APEnvironment.ObjectMgr.GetMetaObjectStub(_syncData.ProjectHandle, _syncData.ObjectGuid).Name;
					}
					else
					{
						return string.Empty;
					}
				case 1:
					 // The last case-insensitive match wins, and no match leaves 0, so an
					 // unassigned device shows the first unit. For example, units [A, B] with "b"
					 // assigned give index 1.
					 Int32 _nSelectedNode = 0; 
					if(!System.Object.ReferenceEquals(_model.SyncUnitModel,null))
					{
						LList<string> _listSyncUnits = _model.SyncUnitModel.SyncUnits(true);
						int i = 0;
						foreach(string _stName in _listSyncUnits)
						{
							if(string.Compare(_stName,_syncData.SlaveSyncUnit,StringComparison.InvariantCultureIgnoreCase) == 0)
							{
								_nSelectedNode = i;
							}
							i++;
						}
						// The choice cell carries the selected index together with the full list
						// it indexes into.
						FixedChoiceCellTreeTableViewCellData _data = new FixedChoiceCellTreeTableViewCellData(_nSelectedNode, _listSyncUnits);
						return _data;
					}
					else
					{
						return string.Empty;
					}
				default:
					return string.Empty;
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// The new name is stored without checking it against the unit list; a null value is
			// ignored.
			if (nColumnIndex == 1 && value != null)
			{
				_syncData.SlaveSyncUnit = value.ToString();
				_model.RaiseChanged(this);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			return;
		}

		#endregion ITreeTableNode Member
	}
	
	internal class SyncUnitNode : ITreeTableNode
	{
		private string _stSyncUnit = string.Empty;
		private bool _bFixed = false;
		private SyncUnitListModel _model = null;
		
		public SyncUnitNode(string stSyncUnit,bool bFixed, SyncUnitListModel model)
		{
			_stSyncUnit = stSyncUnit;
			_bFixed = bFixed;
			_model = model;
		}
		
		public string SyncUnit
		{
			get
			{
				return _stSyncUnit;
			}
			set
			{
				_stSyncUnit = value;
			}
		}
		
		public bool Fixed
		{
			get
			{
				return _bFixed;
			}
			set
			{
				_bFixed = value;
			}
		}

		public SyncUnitListModel Model
		{
			get
			{
				return _model;
			}
		}

		#region ITreeTableNode Member

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Nodes have no children, so this always returns 0.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return this._stSyncUnit;
				default:
					return string.Empty;
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the name column is editable, and only for units that are not fixed.
			if ((nColumnIndex == 0) && !_bFixed)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// A rename is dropped when the new name already exists among all units, fixed ones
			// included; for example, with [A, B], renaming B to A leaves B unchanged.
			if (nColumnIndex == 0 && !_model.SyncUnits(true).Contains(value.ToString()))
			{
				this._stSyncUnit = value.ToString();
				_model.RaiseChanged(this);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			return;
		}

		#endregion ITreeTableNode Member
	}
}
