/*
 * Represents a read-only top-level folder in a tree table. It shows one icon-and-label cell,
 * serves the children that SetChildNodes installs, and never accepts edits.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// A folder of the rights management's object tree (runtime objects, file system objects):
	/// a label over the action nodes set as its children.
	/// </summary>
	internal class FolderTreeTableNode : ITreeTableNode
	{
		private readonly string _stLabel;
		/// <summary>
		/// Starts as an empty array, so ChildCount and HasChildren give 0 before SetChildNodes
		/// runs.
		/// </summary>
		private ITreeTableNode[] _childNodes = new ITreeTableNode[0];

		internal FolderTreeTableNode(string stLabel)
		{
			_stLabel = stLabel;
		}

		internal void SetChildNodes(ITreeTableNode[] childNodes)
		{
			if (childNodes == null)
				throw new ArgumentNullException("childNodes");
			// Keeps the caller's array itself, so SwapChildren also reorders that array.
			_childNodes = childNodes;
		}

		public int ChildCount
		{
			get { return _childNodes.Length; }
		}

		public bool HasChildren
		{
			get { return _childNodes.Length > 0; }
		}

		public ITreeTableNode Parent
		{
			// Always null: the folder has no node above it.
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return Array.IndexOf(_childNodes, node);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return new IconLabelTreeTableViewCellData(Icons.FOLDER, _stLabel);
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// An invalid index throws before either slot is written, so a failed swap leaves the
			// order unchanged.
			ITreeTableNode node = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = node;
		}
	}
}
