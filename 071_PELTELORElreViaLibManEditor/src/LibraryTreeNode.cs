using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Nodes for the library tree
	/// </summary>
    internal class LibraryTreeNode : ITreeTableNode2
    {
		/// <summary>
		/// Index of the column containing the name
		/// </summary>
		private const int COLIDX_NAME = 0;
		/// <summary>
		/// Index of the column containing the namespace
		/// </summary>
		private const int COLIDX_NAMESPACE = 1;
		/// <summary>
		/// Index of the column containing the information about the version
		/// in the library management
		/// </summary>
		private const int COLIDX_EFFECTIVEVERSION = 2;

		/// <summary>
		/// TreeTableModel containing this node
		/// </summary>
		private LibraryTreeModel _model;
		/// <summary>
		/// Parent node of the node (or null)
		/// </summary>
		private LibraryTreeNode _parentNode;
		private long _nItemId;

		private LibraryTreeNode[] _childNodes;


        /// <summary>
        /// Instantiates a new <see cref="LibraryTreeNode"/>. The returned node is a root node, so <paramref name="parentNode"/>
        /// must be null.
        /// </summary>
        /// <param name="model">Library-manager-toolbox model containing the library</param>
        /// <param name="parentNode">Element has to be null</param>
        /// <param name="nItemId">Id of the library</param>
        public LibraryTreeNode(LibraryTreeModel model, LibraryTreeNode parentNode, long nItemId)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_parentNode = parentNode;
			_nItemId = nItemId;
		}

		/// <summary>
		/// Equality depends only on the item id, so the same library placed under different parents
		/// compares equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			LibraryTreeNode node = obj as LibraryTreeNode;
			return node != null && _nItemId == node._nItemId;
		}

		public override int GetHashCode()
		{
			return _nItemId.GetHashCode();
		}

		/// <summary>
		/// Id of the (library) node in the library manager
		/// </summary>
		public long ItemId
		{
			get { return _nItemId; }
		}

		/// <summary>
		/// (library) node of the node in the library manager or null if this 
		/// (library) node no longer exists in the library manager
		/// </summary>
		public ILibManItem Item
		{
			get
			{
				ILibManObject lmo = _model.GetLibManObject();
				System.Diagnostics.Debug.Assert(lmo != null); // why should this happen
				return lmo.Find(_nItemId);
			}
		}

		public LibraryTreeNodeData GetNodeData()
		{
			LibraryInfo info = null;

			ILibManItem item = Item;
			if (item != null) 
				_model.LibraryInfos.TryGetValue(item.Name, out info);

			bool systemLibrary;

			// If the item was removed or has no cached info, an error placeholder with no children
			// is returned, so the renderers never get null.
			if (info == null)
			{
				info = new LibraryInfo(null, LibraryState.Unknown, string.Empty, string.Empty, null, false);
				info.ErrorState = LibraryErrorState.Error;
				info.HasChildren = false;
				systemLibrary = false;
			}
			else
			{
				systemLibrary = SystemLibrary;
			}

			return new LibraryTreeNodeData(info, systemLibrary);
		}


		public bool HasChildren
		{
			get
			{
				return GetNodeData().Info.HasChildren;
			}
		}

		public int ChildCount
		{
			get { return ChildNodes.Length; }
		}

		public object GetValue(int nColumnIndex)
		{
			ILibManItem item = Item;
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					return GetNodeData();
				case COLIDX_NAMESPACE:
					// Returns an empty value if the item no longer exists, because Item is then null.
					return item != null ? item.Namespace : string.Empty;
				case COLIDX_EFFECTIVEVERSION:
					LibraryTreeNodeData libraryTreeNodeData = GetNodeData();
					// The resolved display names are reduced to their versions; "multiple values"
					// is shown only when the devices resolve to different versions, not just
					// different names.
					if (libraryTreeNodeData.Info.ResolutionByDevice != null && libraryTreeNodeData.Info.ResolutionByDevice.Values.Distinct().Select(displayName =>
					{
						string companyName;
						AbstractVersion version;
						string libName;
						if (displayName == null)
							return string.Empty;
						try
						{
							return Common.ParseDisplayName(displayName, out companyName, out version, out libName) ? version.ToString() : string.Empty;
						}
						catch
						{
							return string.Empty;
						}
					}).Distinct().Count() > 1)
					{
						return Strings.MultipleValues;
					}
					else
					{
						return libraryTreeNodeData.Info.EffectiveVersion;
					}


				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("The specified cell is not modifiable.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			LibraryTreeNode ltn = node as LibraryTreeNode;
			if (ltn != null)
			{
				int nChildCount = ChildNodes.Length;
				for (int i = 0; i < nChildCount; i++)
				{
					if (ChildNodes[i].ItemId == ltn.ItemId)
						return i;
				}
			}
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			LibraryTreeNode c = ChildNodes[nIndex1];
			ChildNodes[nIndex1] = ChildNodes[nIndex2];
			ChildNodes[nIndex2] = c;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return ChildNodes[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		private bool SystemLibrary
		{
			get
			{
				ILibManItem item = Item;
				if (item == null)
					return false;
				if (item.SystemLibrary)
					return true;
				// A library counts as a system library when any of its ancestors in the tree is
				// one.
				for (LibraryTreeNode parent = Parent as LibraryTreeNode; parent != null; parent = parent.Parent as LibraryTreeNode)
				{
					if (parent.SystemLibrary)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// create child nodes
		/// </summary>
		private void FillChildNodes()
		{
			// check infinite loop
			for (LibraryTreeNode p = _parentNode; p != null; p = p._parentNode)
			{
				if (Item == null || p.Item == null || p.Item.Name == Item.Name)
				{
					_childNodes = new LibraryTreeNode[0];
					return;
				}
			}

			try
			{
				Item.Load();

				LList<ILibManItem> deps = new LList<ILibManItem>(Item.GetDependencies());
				// The list is walked backwards so that RemoveAt does not shift entries that have
				// not been checked yet.
				for (int i = deps.Count - 1; i >= 0; i--)
				{
					if (deps[i] is IExtendedLibManItemAttributes && ((IExtendedLibManItemAttributes)deps[i]).HideWhenReferencedAsDependency)
						deps.RemoveAt(i);
				}
				_childNodes = new LibraryTreeNode[deps.Count];
				for (int i = 0; i < deps.Count; i++)
					_childNodes[i] = new LibraryTreeNode(_model, this, deps[i].Id);
				Array.Sort(_childNodes, LibraryTreeNodeComparer.Instance);
			}
			catch
			{
				_childNodes = new LibraryTreeNode[0];
			}
		}

		internal void InvalidateChildNodes()
		{
			// The whole cached subtree is cleared recursively; the children are built again on the
			// next access to ChildNodes.
			if (_childNodes != null)
			{
				foreach (LibraryTreeNode child in _childNodes)
					child.InvalidateChildNodes();
				_childNodes = null;
			}
		}

		private LibraryTreeNode[] ChildNodes
		{
			get
			{			
				if (_childNodes == null)
				{
					FillChildNodes();
				}
				return _childNodes;
			}
		}

		public string GetToolTipText(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_EFFECTIVEVERSION)
			{
				StringBuilder sb = new StringBuilder();
				try
				{
					LibraryTreeNodeData data = GetNodeData();
					int projhandle = _model.GetLibManObject().MetaObject.ProjectHandle;
					// The tooltip lists one line per device; when ResolutionByDevice is null, the
					// outer catch swallows the error and no tooltip is shown.
					foreach (var dr in data.Info.ResolutionByDevice)
					{
						try
						{
							string devPath = APEnvironment.ObjectMgr.GetFullName(projhandle, dr.Key);
							string resolution = dr.Value;
							if (String.IsNullOrEmpty(resolution))
							{
								sb.AppendLine(String.Format(Strings.ResolutionInDeviceNot, devPath));
							}
							else
							{
								sb.AppendLine(String.Format(Strings.ResolutionInDevice, devPath, resolution));
							}
						}
						catch
						{
						}
					}
					if (data.Info.ExplicitlyRedirected)
					{
						sb.AppendLine(Strings.ExplicitlyRedirected);
					}
				}
				catch 
				{ 
				}
					
				if (sb.Length > 0)
					return sb.ToString();
				else
					return null;
			}

			return null;
		}

	}

	/// <summary>
	/// Data that is displayed in the TreeTable for the (library) nodes of the
	/// library manager
	/// </summary>
    internal class LibraryTreeNodeData
	{
        public LibraryInfo Info { get; private set; }
        public bool SystemLibrary { get; private set; }

        public LibraryTreeNodeData(LibraryInfo info, bool systemLibrary)
		{
			Info = info;
			SystemLibrary = systemLibrary;
		}
	}
}
