using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// A node of the item, category and text search views: holds one item (or category), its
	/// column values, and its child nodes, which are made from the item's children on first use.
	/// </summary>
	public class InputAssistantItemNode : ITreeTableNode
	{
		private readonly ITreeTableNode _parent;
		private readonly IInputAssistantItem _item;
		private List<ITreeTableNode> _children;
		private readonly object[] _values;

		internal InputAssistantItemNode(ITreeTableNode parent, IInputAssistantItem item, object[] values)
		{
			_parent = parent;
			_item = item;
			_values = values;
		}

		public IInputAssistantItem Item
		{
			get { return _item; }
		}

		/// <summary>Makes the column values of an item's child; the item views set it.</summary>
		internal Func<ITreeTableNode, IInputAssistantItem, InputAssistantItemNode> ChildFactory { get; set; }

		internal List<ITreeTableNode> Children
		{
			get
			{
				if (_children == null)
				{
					_children = new List<ITreeTableNode>();
					if (_item != null && ChildFactory != null)
					{
						IInputAssistantItem[] items = _item.GetItems();
						if (items != null)
						{
							foreach (IInputAssistantItem child in items)
								_children.Add(ChildFactory(this, child));
						}
					}
				}
				return _children;
			}
		}

		public int ChildCount
		{
			get { return Children.Count; }
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return Children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return Children.IndexOf(node);
		}

		public object GetValue(int nColumnIndex)
		{
			return nColumnIndex >= 0 && nColumnIndex < _values.Length ? _values[nColumnIndex] : null;
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode node = Children[nIndex1];
			Children[nIndex1] = Children[nIndex2];
			Children[nIndex2] = node;
		}

		internal static object Label(Icon icon, string stText)
		{
			return new IconLabelTreeTableViewCellData(icon != null ? icon.ToBitmap() : null, stText ?? string.Empty);
		}
	}
}
