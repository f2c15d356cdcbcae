/*
 * Node types for the visualization navigator tree, each acting both as a model node for the
 * TreeTableView and as a public IVisuNavigatorNode. VisuNodeBase holds the parent link and a child
 * list that is created only when needed. Nodes are linked only by setting Parent, which updates
 * both the old and the new parent's child lists. Subclasses supply Text and Icon: folder and
 * visual nodes take them from a meta object stub, while namespace and project nodes use a fixed
 * string and a static icon. Path joins the Text of a node and its ancestors with dots, and the
 * navigator control uses it to persist collapse state.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
	abstract class VisuNodeBase : ITreeTableNode, IVisuNavigatorNode
	{
		#region fields

		/// <summary>
		/// Shared empty array that Children returns for nodes with no list, so no empty list has to
		/// be allocated for each leaf.
		/// </summary>
		static readonly VisuNodeBase[] s_emptyChildren = new VisuNodeBase[0];

		/// <summary>
		/// Null until the first child is added; ChildCount and HasChildren treat null as no
		/// children.
		/// </summary>
		List<VisuNodeBase> _children;

		VisuNodeBase _parent;

		#endregion

		#region constructor/destructor
		protected VisuNodeBase()
		{
		}
		#endregion

		#region ITreeTableNode implementation
		public int ChildCount
		{
			get
			{
				if (_children == null)
				{
					return 0;
				}
				return _children.Count;
			}
		}

		/// <summary>
		/// Throws InvalidOperationException if this node never had a child; a bad index is rejected
		/// by the list indexer.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			Debug.Assert(_children != null, "_children != null");
			if (null == _children)
			{
				throw new InvalidOperationException("_children == null");
			}

			return _children[nIndex];
		}

		/// <summary>
		/// Returns -1 if node is not a child; a node that is not a VisuNodeBase fails the cast with
		/// InvalidCastException.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (null == node)
			{
				throw new ArgumentNullException("node");
			}
			VisuNodeBase visuNode = (VisuNodeBase)node;

			Debug.Assert(_children != null, "_children != null");
			if (null == _children)
			{
				throw new InvalidOperationException("_children == null");
			}

			return _children.IndexOf(visuNode);
		}

		/// <summary>
		/// Only column 0 exists; its value pairs the node's Text and Icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (0 != nColumnIndex)
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
			return new VisuNodeData(this.Text, this.Icon);
		}

		public bool HasChildren
		{
			get
			{
				return _children != null && _children.Count > 0;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
			// The node leaves its old parent before joining the new one, so it is in at most one
			// child list. Null only detaches it, and setting the same parent again moves the node
			// to the end of that list.
			internal set
			{
				if (null != _parent)
				{
					_parent.RemoveChild(this);
				}

				VisuNodeBase visuParent = (VisuNodeBase)value;
				if (null != visuParent)
				{
					visuParent.AddChild(this);
				}

				_parent = visuParent;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is readonly");
		}

		/// <summary>
		/// Negative indices pass this guard and are rejected by the list indexer.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			Debug.Assert(_children != null, "_children != null");
			Debug.Assert(nIndex1 < _children.Count, "nIndex1 < _children.Count");
			Debug.Assert(nIndex2 < _children.Count, "nIndex2 < _children.Count");
			if (null == _children || nIndex1 >= _children.Count || nIndex2 >= _children.Count)
			{
				throw new InvalidOperationException("_children == null || nIndex1 >= _children.Count || nIndex2 >= _children.Count");
			}

			VisuNodeBase temp = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = temp;
		}

		void AddChild(VisuNodeBase newChild)
		{
			Debug.Assert(newChild != null, "newChild != null");

			if (null == _children)
			{
				_children = new List<VisuNodeBase>();
			}
			_children.Add(newChild);
		}

		void RemoveChild(VisuNodeBase child)
		{
			Debug.Assert(_children != null, "_children != null");
			Debug.Assert(child != null, "child != null");

			// List.Remove drops the first matching entry only.
			_children.Remove(child);
		}
		#endregion

		#region IVisuNavigatorNode implementation
		IVisuNavigatorNode IVisuNavigatorNode.Parent
		{
			get { return _parent; }
		}

		public IEnumerable<IVisuNavigatorNode> Children
		{
			get
			{
				if (null == _children)
				{
					return s_emptyChildren;
				}
				return _children;
			}
		}
		#endregion

		/// <summary>
		/// Walks from this node up to the root and reverses the names. Example: project "P",
		/// namespace "N", visual "V" gives "P.N.V".
		/// </summary>
		internal string Path
		{
			get
			{
				List<string> aPath = new List<string>();
				for (VisuNodeBase parent = this; null != parent; parent = parent._parent)
				{
					aPath.Add(parent.Text);
				}
				aPath.Reverse();
				return String.Join(".", aPath.ToArray());
			}
		}

		abstract internal string Text
		{
			get;
		}

		abstract protected Image Icon
		{
			get;
		}
	}

	/// <summary>
	/// Node backed by a meta object stub, whose Name becomes Text.
	/// </summary>
	abstract class VisuNodeObjectBased : VisuNodeBase, IVisuNavigatorObjectNode
	{
		readonly IMetaObjectStub _mos;

		protected VisuNodeObjectBased(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null, "mos != null");

			_mos = mos;
		}

		internal IMetaObjectStub MetaObjectStub
		{
			get
			{
				return _mos;
			}
		}

		protected override Image Icon
		{
			get
			{
				// The icon comes from the engine frame only when it implements IFrame2; otherwise
				// the node has no icon.
				IFrame2 frame = SystemInstances.Engine.Frame as IFrame2;
				if (frame != null)
				{
					return frame.GetComplexIconForObject(_mos, false);
				}
				return null;
			}
		}

		internal override string Text
		{
			get
			{
				return _mos.Name;
			}
		}

		#region IVisuNavigatorObjectNode members

		public int ProjectHandle
		{
			get { return _mos.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _mos.ObjectGuid; }
		}

		#endregion
	}

	[System.Diagnostics.DebuggerDisplay("VisuNodeFolder: {Text}")]
	class VisuNodeFolder : VisuNodeObjectBased, IVisuNavigatorFolderNode
	{
		/// <summary>
		/// The stub is looked up from the object manager using the folder node's project handle and
		/// GUID.
		/// </summary>
		internal VisuNodeFolder(ISVNode folderNode)
				: base(SystemInstances.ObjectMgr.GetMetaObjectStub(folderNode.ProjectHandle, folderNode.ObjectGuid))
		{
			Debug.Assert(folderNode.IsFolder, "folderNode.IsFolder");
		}
	}

	[System.Diagnostics.DebuggerDisplay("VisuNode: {Text}")]
	class VisuNode : VisuNodeObjectBased, IVisuNavigatorVisuNode
	{
		internal VisuNode(IMetaObjectStub mos)
				: base(mos)
		{
			Debug.Assert(typeof(PELTELOR.ElreVia.VisualObject.IVisualObject).IsAssignableFrom(mos.ObjectType), "typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)");
		}
	}

	[System.Diagnostics.DebuggerDisplay("VisuNodeNamespace: {Text}")]
	class VisuNodeNamespace : VisuNodeBase, IVisuNavigatorNamespaceNode
	{
		private readonly String _namespace;

        /// <summary>
        /// Loaded once, when the type is first used, from an icon resource held by the engine's
        /// resource manager.
        /// </summary>
        private static readonly Image s_namespaceIcon =
                System.Drawing.Bitmap.FromHicon(SystemInstances.Engine.ResourceManager.GetIcon(typeof(VisuNodeNamespace), "PELTELOR.ElreVia.VisualEditor.Resources.NamespaceSmall.ico").Handle);


        internal VisuNodeNamespace(String localNamespace, Int32 projectHandle)
		{
			Debug.Assert(localNamespace != null, "localNamespace != null");

            _namespace = localNamespace;
		}

        #region Properties
        internal override string Text
        {
            get
            {
                return _namespace;
            }
        }

        protected override Image Icon
        {
            get
            {
                return s_namespaceIcon;
            }
        }
        #endregion

        #region IVisuNavigatorNamespaceNode Members

        public String Namespace
        {
            get
            {
                return _namespace;
            }
        }

        #endregion
	}

	[System.Diagnostics.DebuggerDisplay("VisuNodeProject: {Text}")]
	class VisuNodeProject : VisuNodeBase
	{
		readonly String _name;

        private static readonly Image s_projectIcon =
                System.Drawing.Bitmap.FromHicon(SystemInstances.Engine.ResourceManager.GetIcon(typeof(VisuNodeNamespace), "PELTELOR.ElreVia.VisualEditor.Resources.TopLevelSmall.ico").Handle);

        internal VisuNodeProject(Int32 projectHandle)
		{
			IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);

			Debug.Assert(project != null, "pro != null");

			// The display name is the project file name without its extension, for example
			// "Plant.project" gives "Plant".
			_name = System.IO.Path.GetFileNameWithoutExtension(project.Path);
		}

		#region Class methods
		internal override string Text
		{
			get
			{
				return _name;
			}
		}

        protected override Image Icon
        {
            get
            {
                return s_projectIcon;
            }
        }

        #endregion
	}
}
