/*
 * Shows the items of one category as a tree table with a Name column and, when switched on, Type,
 * Address and Origin columns. Each node carries a values array laid out by the columns present
 * when it was made, so every change of a display flag rebuilds the columns and then rebuilds all
 * nodes from the kept item array. Sort toggles direction on repeated clicks of one column,
 * FindItemNodePath follows qualified names from the roots downward, and the column widths go to
 * and come from OptionsHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The item view's model: the items of the selected category as a tree, with the name and the
	/// type, address and origin columns that are switched on.
	/// </summary>
	public class InputAssistantItemModel : AbstractTreeTableModel
	{
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly TreeTableView _itemsView;
		private bool _bDisplayAddress;
		private bool _bDisplayOrigin;
		private bool _bDisplayType;
		/// <summary>
		/// Kept so UpdateColumns can rebuild the nodes; null means an empty view.
		/// </summary>
		private IInputAssistantItem[] _items;
		/// <summary>
		/// -1 means nothing sorted yet, so the first click on any column sorts ascending.
		/// </summary>
		private int _nSortColumn = -1;
		private bool _bSortAscending = true;

		public InputAssistantItemModel(int nProjectHandle, Guid objectGuid, bool bShowAddressColumn, bool bShowOriginColumn, bool bShowTypeColumn, TreeTableView itemsView)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_itemsView = itemsView;
			_bDisplayAddress = bShowAddressColumn;
			_bDisplayOrigin = bShowOriginColumn;
			_bDisplayType = bShowTypeColumn;
			UpdateColumns();
		}

		public bool bDisplayOrigin
		{
			get { return _bDisplayOrigin; }
			set { _bDisplayOrigin = value; UpdateColumns(); }
		}

		public bool bDisplayAddress
		{
			get { return _bDisplayAddress; }
			set { _bDisplayAddress = value; UpdateColumns(); }
		}

		public bool bDisplayType
		{
			get { return _bDisplayType; }
			set { _bDisplayType = value; UpdateColumns(); }
		}

		/// <summary>Fills the view with the items of the category, structured or flat.</summary>
		public void SetCategory(IInputAssistantCategory category, bool bStructured, InputAssistantScope assistantScope)
		{
			// A null category empties the view; items are fetched for the project handle and
			// object guid given to the constructor.
			SetRootNodes(category == null ? null : category.GetItems(bStructured, _nProjectHandle, _objectGuid));
		}

		public void SetRootNodes(IInputAssistantItem[] items)
		{
			_items = items;
			UnderlyingModel.ClearRootNodes();
			if (items == null)
				return;
			foreach (IInputAssistantItem item in items)
				UnderlyingModel.AddRootNode(CreateNode(null, item));
		}

		/// <summary>Sorts the root nodes by the column; a second click on it turns the order round.</summary>
		public void Sort(int column)
		{
			// Example: Sort(1) gives ascending, Sort(1) again descending, then Sort(2) ascending
			// again.
			_bSortAscending = column == _nSortColumn ? !_bSortAscending : true;
			_nSortColumn = column;
			UnderlyingModel.Sort(null, false, new ColumnComparer(column, _bSortAscending));
		}

		/// <summary>The nodes from the root down to the item with the qualified name; null if none has it.</summary>
		public InputAssistantItemNode[] FindItemNodePath(string stQualifiedName)
		{
			// Roots are searched in order and the first match wins; the list holds the nodes from
			// root to match.
			List<InputAssistantItemNode> path = new List<InputAssistantItemNode>();
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				if (FindPath(Sentinel.GetChild(i) as InputAssistantItemNode, stQualifiedName, path))
					return path.ToArray();
			}
			return null;
		}

		public void SaveColumnWidths()
		{
			if (_itemsView == null)
				return;
			// Saves one width per column now shown, so the count depends on the display flags.
			int[] widths = new int[_itemsView.Columns.Count];
			for (int i = 0; i < widths.Length; i++)
				widths[i] = _itemsView.Columns[i].Width;
			OptionsHelper.ColumnWidths = widths;
		}

		public void RestoreColumnWidths()
		{
			int[] widths = OptionsHelper.ColumnWidths;
			// Widths saved under another column set are ignored: three saved widths are not
			// applied to a two-column view.
			if (_itemsView == null || widths == null || widths.Length != _itemsView.Columns.Count)
				return;
			for (int i = 0; i < widths.Length; i++)
				_itemsView.Columns[i].Width = widths[i];
		}

		private static bool FindPath(InputAssistantItemNode node, string stQualifiedName, List<InputAssistantItemNode> path)
		{
			if (node == null || node.Item == null)
				return false;
			// The node is added before the tests and taken off again at the end if no match lies
			// below it.
			path.Add(node);
			// The match itself is exact string equality, which is case-sensitive.
			if (node.Item.QualifiedName == stQualifiedName)
				return true;
			// Only nodes whose name leads to the item are opened.
			if (!string.IsNullOrEmpty(node.Item.QualifiedName) && stQualifiedName.StartsWith(node.Item.QualifiedName + ".", StringComparison.OrdinalIgnoreCase))
			{
				// Example: looking for "A.B" descends into "A" because "A.B" starts with "A.", but
				// not into "AB".
				for (int i = 0; i < node.ChildCount; i++)
				{
					if (FindPath(node.GetChild(i) as InputAssistantItemNode, stQualifiedName, path))
						return true;
				}
			}
			path.RemoveAt(path.Count - 1);
			return false;
		}

		private void UpdateColumns()
		{
			// Columns are re-added as Name, Type, Address, Origin; CreateNode must add its values
			// in the same order.
			while (UnderlyingModel.ColumnCount > 0)
				UnderlyingModel.RemoveColumn(0);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name"), HorizontalAlignment.Left, null, null, false);
			if (_bDisplayType)
				UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type"), HorizontalAlignment.Left, null, null, false);
			if (_bDisplayAddress)
				UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address"), HorizontalAlignment.Left, null, null, false);
			if (_bDisplayOrigin)
				UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin"), HorizontalAlignment.Left, null, null, false);
			// Existing nodes hold values for the old columns, so all nodes are rebuilt.
			SetRootNodes(_items);
		}

		private InputAssistantItemNode CreateNode(ITreeTableNode parent, IInputAssistantItem item)
		{
			List<object> values = new List<object>();
			// The first value is always the icon and name cell for the Name column.
			values.Add(InputAssistantItemNode.Label(item.Icon, item.Name));
			// Type and address come only from InputAssistantItemBase, origin only from
			// IInputAssistantItem3; other items get empty strings there.
			InputAssistantItemBase itemBase = item as InputAssistantItemBase;
			if (_bDisplayType)
				values.Add(itemBase != null ? itemBase.Type : string.Empty);
			if (_bDisplayAddress)
				values.Add(itemBase != null && itemBase.Address != null ? itemBase.Address.ToString() : string.Empty);
			if (_bDisplayOrigin)
				values.Add(item is IInputAssistantItem3 ? ((IInputAssistantItem3)item).Origin : string.Empty);
			InputAssistantItemNode node = new InputAssistantItemNode(parent, item, values.ToArray());
			// Children built through ChildFactory get the same column layout as this node.
			node.ChildFactory = CreateNode;
			return node;
		}

		private class ColumnComparer : IComparer
		{
			private readonly int _nColumn;
			private readonly bool _bAscending;

			public ColumnComparer(int nColumn, bool bAscending)
			{
				_nColumn = nColumn;
				_bAscending = bAscending;
			}

			public int Compare(object x, object y)
			{
				// Icon cells compare by label and other values by text, with null as empty,
				// ignoring case.
				string stX = Text(((ITreeTableNode)x).GetValue(_nColumn));
				string stY = Text(((ITreeTableNode)y).GetValue(_nColumn));
				int nResult = string.Compare(stX, stY, StringComparison.OrdinalIgnoreCase);
				// Negating the result turns the order round for descending.
				return _bAscending ? nResult : -nResult;
			}

			private static string Text(object value)
			{
				IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
				if (data != null)
					return (string)data.Label;
				return value != null ? value.ToString() : string.Empty;
			}
		}
	}
}
