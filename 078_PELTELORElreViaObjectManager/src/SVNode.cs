using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// A node of a structured view: an object of the project, shown below its folder in that view,
	/// else below its parent object. The same node serves the project structure, which shows each
	/// object in its own structured view. A node is worked out from the project each time it is
	/// asked, so it never goes stale.
	/// </summary>
	class SVNode : ISVNode2, IPSNode2
	{
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private StructuredView _structuredView;
		private readonly string _stName;
		private readonly Guid _parentObjectGuid;
		private readonly bool _bDetached;
		private readonly IMetaObject _removed;

		/// <summary>The node of an object in a view.</summary>
		public SVNode(StructuredView structuredView, Guid objectGuid)
		{
			if (null == structuredView)
				throw new ArgumentNullException("structuredView");
			_structuredView = structuredView;
			_nProjectHandle = structuredView.ProjectHandle;
			_objectGuid = objectGuid;
		}

		/// <summary>A node with a name and parent of its own (the object may be about to get them).</summary>
		public SVNode(int nProjectHandle, Guid objectGuid, string stName, Guid parentObjectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_stName = stName;
			_parentObjectGuid = parentObjectGuid;
			_bDetached = true;
		}

		/// <summary>The node of an object that has been removed, as it was.</summary>
		public SVNode(IMetaObject removed)
			: this(removed.ProjectHandle, removed.ObjectGuid, removed.Name, removed.ParentObjectGuid)
		{
			_removed = removed;
		}

		private static ObjectManager ObjectMgr
		{
			get { return APEnvironment.ObjectMgr; }
		}

		/// <summary>The view the node belongs to: the object's own view for a node made without one.</summary>
		internal StructuredView View
		{
			get
			{
				if (null == _structuredView)
					_structuredView = ObjectMgr.GetProject(_nProjectHandle).ProjectStructure.GetOwnStructuredView(_objectGuid);
				return _structuredView;
			}
		}

		#region ISVNode

		public IStructuredView StructuredView
		{
			get { return View; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public string Name
		{
			get { return _bDetached ? _stName : GetMetaObjectStub().Name; }
		}

		public Type ObjectType
		{
			get { return GetMetaObjectStub().ObjectType; }
		}

		public bool IsFolder
		{
			get { return (null != _removed || ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid)) && Typeof.IFolderObject.IsAssignableFrom(ObjectType); }
		}

		public bool OrderedSubObjects
		{
			get { return GetMetaObjectStub().OrderedSubObjects; }
		}

		/// <summary>The guid of the parent node (Guid.Empty at the top level).</summary>
		internal Guid ParentGuid
		{
			get { return _bDetached ? _parentObjectGuid : View.GetParentGuid(_objectGuid); }
		}

		public ISVNode Parent
		{
			get
			{
				Guid parentGuid = ParentGuid;
				if (Guid.Empty == parentGuid || !ObjectMgr.ExistsObject(_nProjectHandle, parentGuid))
					return null;
				if (_bDetached)
					return ObjectMgr.GetProject(_nProjectHandle).ProjectStructure.FindNode(parentGuid, false) as ISVNode;
				return View.Node(parentGuid);
			}
		}

		/// <summary>The child nodes; a removed object's children went with it.</summary>
		public ISVNode[] Children
		{
			get { return null != _removed ? new ISVNode[0] : View.GetChildren(_objectGuid); }
		}

		public int ChildCount
		{
			get { return Children.Length; }
		}

		/// <summary>The index below a parent that orders its children, else -1.</summary>
		public int Index
		{
			get { return GetMetaObjectStub().Index; }
		}

		public IMetaObjectStub GetMetaObjectStub()
		{
			if (null != _removed)
				return (IMetaObjectStub)_removed;
			return ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
		}

		public IMetaObject GetObjectToRead()
		{
			if (null != _removed)
				return _removed;
			return ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
		}

		/// <summary>Adds an object below this node; below a folder, the object goes to the folder's parent object and into the folder.</summary>
		public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			ObjectMgr.AddObject(_nProjectHandle, View.CreateParentInfo(this), objectGuid, obj, stName, nIndex);
		}

		/// <summary>Moves the object below the node (the top level when null), into the node when it is a folder.</summary>
		public void MoveObject(ISVNode newParent, int nIndex)
		{
			View.MoveObject(this, newParent, nIndex);
		}

		public void Rename(string stNewName)
		{
			ObjectMgr.RenameObject(_nProjectHandle, _objectGuid, stNewName);
		}

		public void Remove()
		{
			View.Remove(new ISVNode[] { this });
		}

		#endregion

		#region IPSNode

		public IPSNode ParentNode
		{
			get { return Parent as IPSNode; }
		}

		public string GetName(bool bLoadObject)
		{
			return Name;
		}

		public IObject GetObject(bool bToModify)
		{
			IMetaObject metaObject = bToModify ? ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid) : GetObjectToRead();
			return metaObject.Object;
		}

		public IPSNode[] GetNodes()
		{
			return Children.Cast<IPSNode>().ToArray();
		}

		public IEnumerable<IPSNode> GetAllNodes()
		{
			foreach (IPSNode child in GetNodes())
			{
				yield return child;
				foreach (IPSNode descendant in child.GetAllNodes())
					yield return descendant;
			}
		}

		public IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			AddObject(objectGuid, obj, stName, nIndex);
			return ObjectMgr.GetProject(_nProjectHandle).ProjectStructure.FindNode(objectGuid, false);
		}

		public void Move(IPSNode newParent, int nIndex)
		{
			MoveObject(newParent as ISVNode, nIndex);
		}

		#endregion

		public override bool Equals(object obj)
		{
			SVNode other = obj as SVNode;
			return null != other && other._nProjectHandle == _nProjectHandle && other._objectGuid == _objectGuid;
		}

		public override int GetHashCode()
		{
			return _objectGuid.GetHashCode() ^ _nProjectHandle;
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>Pastes copies of the stream's objects below this node.</summary>
		public void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			((ObjectStream)objectStream).SetRootParent(_objectGuid);
			ObjectMgr.GetProject(_nProjectHandle).ProjectStructure.Paste((ObjectStream)objectStream, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.NeverSkip);
		}
	}
}
