using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// A view of the objects of a project as a tree. A top-level object belongs to a view by its
	/// kind (a folder by the view it was made for); the objects below it belong to the same view.
	/// In a view, an object sits in the folder its SVFoldersProperty names for the view, else below
	/// its parent object.
	/// </summary>
	partial class StructuredView : IStructuredView7
	{
		private readonly Guid _structuredViewGuid;
		private readonly int _nProjectHandle;

		public StructuredView(Guid structuredViewGuid, int nProjectHandle)
		{
			_structuredViewGuid = structuredViewGuid;
			_nProjectHandle = nProjectHandle;
		}

		private readonly Dictionary<Guid, SVNode> _nodes = new Dictionary<Guid, SVNode>();

		/// <summary>The one node of the object in this view (its users compare nodes by reference).</summary>
		internal SVNode Node(Guid objectGuid)
		{
			SVNode node;
			if (!_nodes.TryGetValue(objectGuid, out node))
				_nodes[objectGuid] = node = new SVNode(this, objectGuid);
			return node;
		}

		public Guid StructuredViewGuid
		{
			get { return _structuredViewGuid; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		private static ObjectManager ObjectMgr
		{
			get { return APEnvironment.ObjectMgr; }
		}

		private Project Project
		{
			get { return ObjectMgr.GetProject(_nProjectHandle); }
		}

		/// <summary>The view works its tree out from the project each time, so there is nothing to rebuild.</summary>
		public void Rebuild()
		{
		}

		#region Tree

		/// <summary>Whether the object shows in this view.</summary>
		internal bool Contains(Guid objectGuid)
		{
			return Project.ExistsObject(objectGuid) && Project.ProjectStructure.GetStructuredViewGuid(objectGuid) == _structuredViewGuid;
		}

		/// <summary>The folder or object the object sits below in this view (Guid.Empty at the top level).</summary>
		internal Guid GetParentGuid(Guid objectGuid)
		{
			IMetaObjectStub stub = Project.GetMetaObjectStub(objectGuid);
			ISVFoldersProperty folders = stub.GetProperty(SVFoldersProperty.TypeGuid) as ISVFoldersProperty;
			if (null != folders)
			{
				Guid folderGuid = folders.GetParentObject(_structuredViewGuid);
				if (Guid.Empty != folderGuid && Project.ExistsObject(folderGuid))
					return folderGuid;
			}
			return stub.ParentObjectGuid;
		}

		internal ISVNode[] GetChildren(Guid parentGuid)
		{
			LList<ISVNode> children = new LList<ISVNode>();
			foreach (Guid objectGuid in Project.GetAllObjects())
			{
				if (objectGuid != parentGuid && GetParentGuid(objectGuid) == parentGuid && Contains(objectGuid))
					children.Add(Node(objectGuid));
			}
			return children.ToArray();
		}

		public ISVNode[] Children
		{
			get { return GetChildren(Guid.Empty); }
		}

		public ISVNode GetNode(Guid objectGuid)
		{
			return Contains(objectGuid) ? Node(objectGuid) : null;
		}

		/// <summary>Where an object added below the node goes: a folder's parent object, and the folder.</summary>
		internal ParentInfo CreateParentInfo(ISVNode parentNode)
		{
			if (null == parentNode)
				return new ParentInfo(Guid.Empty);
			if (!parentNode.IsFolder)
				return new ParentInfo(parentNode.ObjectGuid);
			SVNode nonFolderParent = (parentNode as SVNode).GetNonFolderParent();
			ParentInfo parentInfo = new ParentInfo(null != nonFolderParent ? nonFolderParent.ObjectGuid : Guid.Empty);
			parentInfo.SetFolderObjectGuid(_structuredViewGuid, parentNode.ObjectGuid);
			return parentInfo;
		}

		#endregion

		#region Changing the tree

		public void AddObject(Guid objectGuid, IObject obj, string stName)
		{
			ObjectMgr.AddObject(_nProjectHandle, new ParentInfo(Guid.Empty), objectGuid, obj, stName, -1);
		}

		/// <summary>Moves the node below the new parent, into it when it is a folder, as one undo step.</summary>
		internal void MoveObject(SVNode node, ISVNode newParent, int nIndex)
		{
			ParentInfo parentInfo = CreateParentInfo(newParent);
			Guid folderGuid = parentInfo.GetFolderObjectGuid(_structuredViewGuid);
			IUndoManager undoMgr = Project.UndoManager;
			undoMgr.BeginCompoundAction(null);
			try
			{
				IMetaObjectStub stub = node.GetMetaObjectStub();
				if (stub.ParentObjectGuid != parentInfo.ObjectGuid || -1 != nIndex)
					ObjectMgr.MoveObject(_nProjectHandle, node.ObjectGuid, parentInfo.ObjectGuid, nIndex);
				ISVFoldersProperty folders = stub.GetProperty(SVFoldersProperty.TypeGuid) as ISVFoldersProperty;
				Guid oldFolderGuid = null != folders ? folders.GetParentObject(_structuredViewGuid) : Guid.Empty;
				if (oldFolderGuid != folderGuid)
				{
					SetSVFoldersPropertyGuidAction action = new SetSVFoldersPropertyGuidAction(ObjectMgr, _nProjectHandle, node.ObjectGuid, _structuredViewGuid, folderGuid);
					action.Redo();
					undoMgr.AddAction(action);
				}
			}
			finally
			{
				undoMgr.EndCompoundAction();
			}
		}

		/// <summary>
		/// Removes the nodes with everything below them in this view, as one undo step. Listeners
		/// of the removing interception may change the list first.
		/// </summary>
		public void Remove(ISVNode[] nodes)
		{
			if (null == nodes)
				throw new ArgumentNullException("nodes");
			SVNodesRemovingEventArgs e = new SVNodesRemovingEventArgs(new LList<ISVNode>(nodes));
			ObjectMgr.RaiseNodesRemoving(this, e);
			IUndoManager undoMgr = Project.UndoManager;
			undoMgr.BeginCompoundAction(null);
			try
			{
				foreach (ISVNode node in e.SVNodesToDelete)
				{
					if (!ObjectMgr.ExistsObject(_nProjectHandle, node.ObjectGuid))
						continue;
					RemoveSVNodeAction action = new RemoveSVNodeAction(ObjectMgr, node);
					action.Redo();
					undoMgr.AddAction(action);
				}
			}
			finally
			{
				undoMgr.EndCompoundAction();
			}
		}

		#endregion

		#region Copy and paste

		public void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive)
		{
			CopyToStream(nodes, stream, APEnvironment.BinaryArchiveWriterTypeGuid, null, null, bRecursive, null, null);
		}

		public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive, StructuredViewCopyNodeEventHandler copyHandler)
		{
			CopyToStream(nodes, stream, archiveWriterGuid, null, null, bRecursive, copyHandler, null);
		}

		/// <summary>Writes copies of the nodes' objects (and of all below them when recursive) to the stream.</summary>
		public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, bool bRecursive, StructuredViewCopyNodeEventHandler copyHandler, IArchiveReporter reporter)
		{
			if (null == nodes)
				throw new ArgumentNullException("nodes");
			if (null == stream)
				throw new ArgumentNullException("stream");
			ObjectStream objectStream = new ObjectStream();
			HashSet<Guid> copied = new HashSet<Guid>(nodes.Select(n => n.ObjectGuid));
			// A node below another copied node is no root: it goes with its parent.
			foreach (ISVNode node in nodes)
				objectStream.AddNode(node, null == node.Parent || !copied.Contains(node.Parent.ObjectGuid), bRecursive, copyHandler, this);
			IArchiveWriter writer = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			writer.Initialize(stream, System.Text.Encoding.UTF8);
			IArchiveWriter2 writer2 = writer as IArchiveWriter2;
			if (null != profile && null != writer2)
				writer2.Save(objectStream, profile, reporter);
			else
				writer.Save(objectStream);
		}

		public void PasteFromStream(ISVNode destNode, Stream stream, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler)
		{
			PasteFromStream(destNode, stream, APEnvironment.BinaryArchiveReaderTypeGuid, progressHandler, conflictHandler, null, PasteFolderHandling.NeverSkip);
		}

		public void PasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler)
		{
			PasteFromStream(destNode, stream, archiveReaderGuid, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.NeverSkip);
		}

		/// <summary>Pastes copies of what CopyToStream wrote below the node (the top level when null), as one undo step.</summary>
		public void PasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler, PasteFolderHandling folderHandling)
		{
			if (null == stream)
				throw new ArgumentNullException("stream");
			ObjectStream objectStream = ObjectStream.Read(stream, archiveReaderGuid);
			objectStream.SetRootParent(null != destNode ? destNode.ObjectGuid : Guid.Empty);
			IUndoManager undoMgr = Project.UndoManager;
			undoMgr.BeginCompoundAction(null);
			try
			{
				PasteObjectStream(objectStream, progressHandler, conflictHandler, skipHandler, folderHandling);
			}
			finally
			{
				undoMgr.EndCompoundAction();
			}
		}

		#endregion

		#region Events

		public event SVNodeEventHandler NodeAdded;
		public event SVNodeEventHandler NodeRemoved;
		public event SVNodeEventHandler NodeLoaded;
		public event SVNodeRenamedEventHandler NodeRenamed;
		public event SVNodeMovedEventHandler NodeMoved;
		public event SVNodeModifiedEventHandler NodeModified;

		internal void HandleObjectAdding(ObjectAddingEventArgs e, ParentInfo parentInfo)
		{
		}

		internal void HandleObjectAdded(ObjectEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null != node && null != NodeAdded)
				NodeAdded(this, new SVNodeEventArgs(node));
		}

		internal void HandleObjectLoaded(ObjectEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null != node && null != NodeLoaded)
				NodeLoaded(this, new SVNodeEventArgs(node));
		}

		internal void HandleObjectModified(ObjectModifiedEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null != node && null != NodeModified)
				NodeModified(this, new SVNodeModifiedEventArgs(node));
		}

		internal void HandleObjectMoved(ObjectMovedEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null != node && null != NodeMoved)
				NodeMoved(this, new SVNodeMovedEventArgs(node));
		}

		/// <summary>A changed folder property moves the node in the view; another property changes it.</summary>
		internal void HandleObjectPropertyModified(ObjectPropertyEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null == node)
				return;
			if (e.OldProperty is ISVFoldersProperty || e.NewProperty is ISVFoldersProperty)
			{
				if (null != NodeMoved)
					NodeMoved(this, new SVNodeMovedEventArgs(node));
			}
			else if (null != NodeModified)
				NodeModified(this, new SVNodeModifiedEventArgs(node));
		}

		internal void HandleObjectRemoved(ObjectRemovedEventArgs e)
		{
			IMetaObject removed = e.MetaObject;
			if (null == NodeRemoved || null == removed)
				return;
			bool bInView = Guid.Empty == removed.ParentObjectGuid
				? Project.ProjectStructure.GetStructuredViewGuid(removed) == _structuredViewGuid
				: Contains(removed.ParentObjectGuid);
			if (bInView)
				NodeRemoved(this, new SVNodeEventArgs(new SVNode(removed)));
		}

		internal void HandleObjectRenamed(ObjectRenamedEventArgs e)
		{
			ISVNode node = GetNode(e.ObjectGuid);
			if (null != node && null != NodeRenamed)
				NodeRenamed(this, new SVNodeRenamedEventArgs(node));
		}

		#endregion
	}
}
