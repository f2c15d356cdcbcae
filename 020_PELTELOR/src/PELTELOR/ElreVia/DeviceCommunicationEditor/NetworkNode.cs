using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// A node of the network tree of the communication page (a gateway or a device behind it):
	/// its children kept sorted by name, its parent, its online state and the data its renderer
	/// shows (in column 0).
	/// </summary>
	public abstract class NetworkNode : ITreeTableNode
	{
		protected NetworkNodeCollection _children = new NetworkNodeCollection();
		// A node found by a plain scan is reached directly (no block driver) until a resolver says otherwise.
		protected NodeResolverInfo _nodeResolverInfo = new NodeResolverInfo(string.Empty, null, false);
		private ITreeTableNode _parent;
		private string _stNewName = string.Empty;
		private OnlineState _onlineState = OnlineState.DontKnow;

		/// <summary>The indexes of the pictures of the network image list.</summary>
		protected enum ImageIndexes
		{
			Online = 0,
			Error = 1,
			Gateway = 2,
			Modbus = 5,
			TCP_IP = 6,
			TCP_IP_Error = 7
		}

		public abstract NetworkNodeData GetNodeData();

		public abstract string Name { get; set; }

		public virtual string NewName
		{
			get { return _stNewName; }
			set { _stNewName = value; }
		}

		public virtual string TreeString
		{
			get { return Name; }
		}

		public virtual NodeResolverInfo ResolverInfo
		{
			get { return _nodeResolverInfo; }
			set { _nodeResolverInfo = value; }
		}

		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set { _onlineState = value; }
		}

		public virtual IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			throw new InvalidOperationException();
		}

		public virtual OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			throw new InvalidOperationException();
		}

		public virtual void FillPropertyTable(IDictionary dictionary)
		{
		}

		public virtual bool CanAddChildNode(NetworkNode node)
		{
			return false;
		}

		public virtual string GetNodeAddress()
		{
			return string.Empty;
		}

		/// <summary>
		/// The address shown in the tree: the IP address and port of the block driver where the
		/// node was found through one, else its node address.
		/// </summary>
		public string GetBlockDriverAddress()
		{
			if (_nodeResolverInfo != null && _nodeResolverInfo.IP != null)
				return _nodeResolverInfo.IP.ToString() + ":" + _nodeResolverInfo.Port;
			return GetNodeAddress();
		}

		public NetworkNodeCollection Children
		{
			get { return _children; }
		}

		/// <summary>Adds a child at its place by name and returns that index.</summary>
		public int AddChild(NetworkNode child)
		{
			child._parent = this;
			return _children.Add(child);
		}

		public void RemoveChild(NetworkNode child)
		{
			_children.Remove(child);
			if (child._parent == this)
				child._parent = null;
		}

		public void ClearChildren()
		{
			foreach (NetworkNode child in _children)
				child._parent = null;
			_children.Clear();
		}

		#region ITreeTableNode Members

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
			set { _parent = value; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			NetworkNode child = node as NetworkNode;
			return child == null ? -1 : _children.IndexOf(child);
		}

		public object GetValue(int nColumnIndex)
		{
			return GetNodeData();
		}

		public void SetValue(int nColumnIndex, object value)
		{
			NewName = value as string;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			NetworkNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}

		#endregion
	}
}
