/*
 * Base for every tree table row. It holds a children list with a separate count, a parent link, an
 * Expanded flag mirrored from the view, and a NodeID that the control uses to match rows across
 * rebuilds. Subclasses supply the ID and the per-column value, editability and setter.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal abstract class IOxSNodeBase : ITreeTableNode
	{
		#region instance data

		protected int _childCount;
		protected ITreeTableNode _parent;
		private NodeID _id;
		private bool _expanded;
		private List<IOxSNodeBase> _children = new List<IOxSNodeBase>();

		#endregion

		#region abstract members

		protected abstract NodeID GetID();

		public abstract object GetValue(int nColumnIndex);

		public abstract bool IsEditable(int nColumnIndex);

		public abstract void SetValue(int nColumnIndex, object value);

		#endregion

		#region children

		public List<IOxSNodeBase> Children
		{
			get { return _children; }
			set { _children = value; }
		}

		/// <summary>
		/// Keeps the child count and the child's parent link in step with the list; ChildCount and
		/// HasChildren read only the counter.
		/// </summary>
		public void AddChild(IOxSNodeBase node)
		{
			_children.Add(node);
			_childCount++;
			node.Parent = this;
		}

		#endregion

		#region node state

		/// <summary>
		/// GetID runs once on first access and the result is cached, so later changes to the node's
		/// data do not change its identity.
		/// </summary>
		internal NodeID ID
		{
			get
			{
				if (_id == null)
				{
					_id = GetID();
				}
				return _id;
			}
		}

		public bool Expanded
		{
			get { return _expanded; }
			set { _expanded = value; }
		}

		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _childCount; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool HasChildren
		{
			get { return _childCount > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion
	}
}
