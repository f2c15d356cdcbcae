/*
 * Presents one rights object and its child objects as a read-only subtree that is built lazily.
 * Child nodes are created from ChildObjects the first time any child query runs, and each gets
 * this node as its parent. That parent link lets GetActionNode walk up through Parent to the
 * nearest ActionTreeTableNode.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// An object of the device's rights management below an action node: its children are the
	/// nodes of its child objects (made when first asked for), and GetActionNode gives the action
	/// whose permission it stands for.
	/// </summary>
	internal class ObjectTreeTableNode : ITreeTableNode
	{
		private readonly IDeviceRightsObject _object;
		private readonly ITreeTableNode _parentNode;
		private List<ITreeTableNode> _childNodes;

		internal ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");
			_object = obj;
			_parentNode = parentNode;
		}

		internal IDeviceRightsObject Object
		{
			get { return _object; }
		}

		/// <summary>The action node above this object node.</summary>
		internal ActionTreeTableNode GetActionNode()
		{
			ITreeTableNode node = _parentNode;
			while (node != null && !(node is ActionTreeTableNode))
				node = node.Parent;
			// Null when no ActionTreeTableNode lies above; casting null is allowed.
			return (ActionTreeTableNode)node;
		}

		private List<ITreeTableNode> ChildNodes
		{
			get
			{
				// Built once and then cached, so changes to ChildObjects after the first query are
				// not seen; a null ChildObjects gives no children.
				if (_childNodes == null)
				{
					_childNodes = new List<ITreeTableNode>();
					IDeviceRightsObject[] children = _object.ChildObjects;
					if (children != null)
						foreach (IDeviceRightsObject child in children)
							_childNodes.Add(new ObjectTreeTableNode(child, this));
				}
				return _childNodes;
			}
		}

		public int ChildCount
		{
			get { return ChildNodes.Count; }
		}

		public bool HasChildren
		{
			// Even this check builds the child list.
			get { return ChildNodes.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return ChildNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return ChildNodes.IndexOf(node);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return new IconLabelTreeTableViewCellData(null, _object.Name);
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
			// Swaps inside the cached list, so the new order lasts as long as this node does.
			ITreeTableNode node = ChildNodes[nIndex1];
			ChildNodes[nIndex1] = ChildNodes[nIndex2];
			ChildNodes[nIndex2] = node;
		}
	}
}
