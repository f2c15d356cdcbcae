/*
 * A non-leaf row of the proprietary parameter tree that shows a section name and holds an ordered
 * list of child rows. Children add themselves through AddChild when they are built with this
 * section as their parent, so the child order is the order of construction. SwapChildren reorders
 * the list in place. Every column except the parameter column is empty, and the row can never be
 * edited.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// A section of a proprietary parameter set: a row with its name and the rows of its entries.
	/// </summary>
	class UsrPrmSection : ITreeTableNode
	{
		private SercosPropritarySection _section;
		private UsrPrmSection _parent;
		private List<ITreeTableNode> _children = new List<ITreeTableNode>();

		public UsrPrmSection(AbstractTreeTableModel model, SercosPropritarySection section, UsrPrmSection parent)
		{
			_section = section;
			_parent = parent;
			if (parent != null)
				parent.AddChild(this);
		}

		public SercosPropritarySection Section
		{
			get { return _section; }
		}

		internal void AddChild(ITreeTableNode node)
		{
			_children.Add(node);
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// An index outside 0..ChildCount-1 throws from the list.
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Gives -1 when the node is not a direct child of this section.
			return _children.IndexOf(node);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER)
				return _section.stSectionName;
			return string.Empty;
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
			// Both indexes must be valid; equal indexes leave the order unchanged.
			ITreeTableNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}
	}
}
