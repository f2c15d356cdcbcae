/*
 * Undoable actions that delete an object with its whole subtree from a project, or move an object
 * between folders of a structured view, all carried out through ObjectManager. Each remove action
 * builds a post-order list of object guids in its constructor, with every child before its parent
 * and the requested object last, and stores one entry per guid. Redo deletes in two passes over
 * that list. Undo, where supported, re-adds the entries from the end, so each parent exists before
 * its children. RemoveObjectAction and RemoveSVNodeAction keep cloned objects and properties in
 * SwappedObject entries so they can restore them, while FastRemoveObjectAction keeps only guid,
 * parent and name and cannot undo. SetSVFoldersPropertyGuidAction reads the previous folder guid
 * when constructed and writes either the old or the new one into the object's SVFoldersProperty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    #region Object Actions

    /// <summary>
    /// Action on a Project tree
    /// </summary>
    internal class RemoveObjectAction : AbstractMemoryOptimizableUndoableAction
    {
        /// <summary>
        /// Removes an object and all its descendants found in the project structure, with full
        /// undo. The constructor snapshots each object before anything is deleted, so the action
        /// must be built while the objects still exist.
        /// </summary>
        private ObjectManager _objectMgr;

        private int _nProjectHandle;
        /// <summary>
        /// One entry per removed object, in post-order. The last entry is always the object passed
        /// to the constructor, and Undo, Redo and Description all rely on that.
        /// </summary>
        private RemoveObjectActionEntry[] _entries;
        /// <summary>
        /// When true, DoRedo requests the parent-relationship check for one chosen entry per pass;
        /// when false, no removal gets it.
        /// </summary>
        private bool _bCheckParentRelationships;

        public RemoveObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, bool bCheckParentRelationships)
        {
            if(objectMgr == null) throw new ArgumentNullException("objectMgr");

            _objectMgr = objectMgr;
            _nProjectHandle = nProjectHandle;
            _bCheckParentRelationships = bCheckParentRelationships;

            LList<Guid> lstObjToRemove = new LList<Guid>();
            // Fills the list children first. For example, root R with children A and B, where A
            // has child A1 and the comparer puts A before B, yields A1, A, B, R.
            CollectObjectsToDelete(_nProjectHandle, objectGuid, lstObjToRemove);

            _entries = new RemoveObjectActionEntry[lstObjToRemove.Count];
            for(int i = 0; i < lstObjToRemove.Count; i++)
            {
                // Reads the current state of each object to snapshot it. The object and each of
                // its properties are cloned, so later edits to the live object do not change what
                // Undo restores.
                IMetaObject objToRemove = _objectMgr.GetObjectToRead(_nProjectHandle, lstObjToRemove[i]);
                Debug.Assert(objToRemove != null);

                Guid guidParent = objToRemove.ParentObjectGuid;
                IObject obj = (IObject)(((ICloneable)objToRemove.Object).Clone());
                IObjectProperty[] props = objToRemove.Properties;
                Debug.Assert(props != null);

                IObjectProperty[] clonedProps = new IObjectProperty[props.Length];
                for(int j = 0; j < props.Length; j++)
                {
                    clonedProps[j] = (IObjectProperty)(((ICloneable)props[j]).Clone());
                }

                // Parent info is captured now because Undo needs it to reinsert the object at the
                // same place.
                ParentInfo parentInfo = objectMgr.CreateParentInfo(_nProjectHandle, lstObjToRemove[i]);
                string stName = objToRemove.Name;
                int nIndex = objToRemove.Index;
                SwappedObject swapObj = null;
                // Wraps the clone in a SwappedObject that the entry owns; it is exposed through
                // GetSwappedObjects and released in Dispose.
                SwappedObject.Set(ref swapObj, obj);

                // IsFolder is taken from the clone's type; DoRedo uses it to choose which entry
                // gets the parent check.
                _entries[i] = new RemoveObjectActionEntry(lstObjToRemove[i], parentInfo, swapObj, clonedProps, stName, nIndex, obj is IFolderObject);
            }
            Debug.Assert(_entries.Length > 0);
        }

        /// <summary>
        /// Re-adds objects from the end of the list, so A1, A, B, R is restored as R, B, A, A1 and
        /// every parent exists before its children are inserted. Each object returns under its
        /// stored guid, name, index and cloned properties. Returns the root's own guid.
        /// </summary>
        protected override object DoUndo()
        {
            Debug.Assert(_entries.Length > 0);

            // zuerst alle Objekte wieder eintragen (Object-Manager:AddObject)
            for(int i = _entries.Length - 1; i >= 0; i--)
            {
                Guid objAdded;
                IObject objDummy;
                _objectMgr.DoAddObject(_nProjectHandle, _entries[i].ParentInfo, _entries[i].ObjectGuid, _entries[i].Object.GetObject(), _entries[i].Name, _entries[i].Index, true, _entries[i].Properties, null, out objAdded, out objDummy);
            }
            return _entries[_entries.Length - 1].ObjectGuid;
        }

        protected override object DoRedo()
        {
            Debug.Assert(_entries.Length > 0);

            // Scans from the end for the first entry whose object is not a folder. With A1
            // (object), A (folder), R (folder) the result is index 0; if R itself is not a folder,
            // the result is R. It stays -1 when all entries are folders, and then no removal gets
            // the parent check.
            int indexLastObjWithChildren = -1;
            for(int i = _entries.Length - 1; i >= 0; i--)
            {
                if(_entries[i].IsFolder == false)
                {
                    indexLastObjWithChildren = i;
                    break;
                }
            }

            // zuerst alle Controllerverknuepfungen entfernen
            for(int i = 0; i < _entries.Length; i++)
            {
                // The pass with final argument true runs over every entry before any call with
                // false, so the links of the whole subtree are handled before any object is
                // removed. Every call passes the root's guid as the first object reference.
                _objectMgr.DoRemoveObject(_nProjectHandle, _entries[_entries.Length - 1].ObjectGuid, _nProjectHandle, _entries[i].ObjectGuid, i == indexLastObjWithChildren && _bCheckParentRelationships, true);
            }

            // dann alle Objekte entfernen
            for(int i = 0; i < _entries.Length; i++)
            {
                // The second pass, with final argument false, removes the objects themselves,
                // again children before parents.
                _objectMgr.DoRemoveObject(_nProjectHandle, _entries[_entries.Length - 1].ObjectGuid, _nProjectHandle, _entries[i].ObjectGuid, i == indexLastObjWithChildren  && _bCheckParentRelationships, false);
            }

            // Returns the guid held in the root entry's parent info, while Undo returns the root's
            // own guid.
            return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
        }

        public override string Description
        {
            get
            {
                Debug.Assert(_entries.Length > 0);
                // Formats the localized RemoveObjectAction text with the name of the root, which
                // is the last entry.
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
            }
        }

        protected override bool DoMerge(IUndoableAction action)
        {
            return false; // no merge
        }

        /// <summary>
        /// Bestimmt rekursiv die Objekte, die gelöscht werden müssen
        /// </summary>
        /// <param name="nProjectHandle">Das Projekt in dem geloescht werden soll</param>
        /// <param name="objectGuid">Das zu loeschende Objekt</param>
        /// <param name="listToFill">Liste der zu loschenden Objekte</param>
        private void CollectObjectsToDelete(int nProjectHandle, Guid objectGuid, LList<Guid> listToFill)
        {
            Debug.Assert(listToFill != null);
            Debug.Assert(_objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid) != null);
            // Children come from the project structure node of objectGuid. Their guids are sorted
            // with IndexComparerForObjectGuids and each is collected recursively. The object
            // itself is added only after all its descendants, which gives post-order.
            Guid[] subObjectGuids = Array.ConvertAll<IPSNode, Guid>(_objectMgr.GetProjectStructure(nProjectHandle).FindNode(objectGuid, true).GetNodes(), delegate(IPSNode n) { return n.ObjectGuid; });
            Debug.Assert(subObjectGuids != null);
            Array.Sort(subObjectGuids, new IndexComparerForObjectGuids(_objectMgr, _nProjectHandle, true));
            foreach(Guid subObjectGuid in subObjectGuids)
            {
                CollectObjectsToDelete(nProjectHandle, subObjectGuid, listToFill);
            }
            listToFill.Add(objectGuid);
        }

        #region IUndoableAction Members

        /// <summary>
        /// Yields every snapshot held by the entries, and nothing once Dispose has cleared
        /// _entries.
        /// </summary>
        protected override IEnumerable<SwappedObject> GetSwappedObjects()
        {
            if(_entries != null)
                foreach(RemoveObjectActionEntry entry in _entries)
                    foreach(SwappedObject swp in entry.GetSwappedObjects())
                        yield return swp;
        }

        /// <summary>
        /// Disposes each entry's SwappedObject and drops the array; because of the null check, a
        /// second call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if(_entries != null)
            {
                foreach(RemoveObjectActionEntry entry in _entries)
                    entry.Dispose();

                _entries = null;
            }
        }

        #endregion
    }

    internal class FastRemoveObjectAction : IUndoableAction
    {
        /// <summary>
        /// Removes an object and its subtree without snapshotting object content, so it cannot be
        /// undone. Only guid, parent info and name are kept per object.
        /// </summary>
        private ObjectManager _objectMgr;

        private int _projectHandle;
        private FastRemoveObjectActionEntry[] _entries;
        private bool _checkParentRelationships;

        public FastRemoveObjectAction(ObjectManager objectMgr, int projectHandle, Guid objectGuid, bool checkParentRelationships)
        {
            if(objectMgr == null)
            {
                throw new ArgumentNullException("objectMgr");
            }

            _objectMgr = objectMgr;
            _projectHandle = projectHandle;
            _checkParentRelationships = checkParentRelationships;

            LList<Guid> itemsToRemoveGuids = new LList<Guid>();
            // Unlike RemoveObjectAction, this reads children from the meta object stub's
            // SubObjectGuids rather than from the project structure. The list is still children
            // first, with the requested object last.
            CollectObjectsToDelete(_projectHandle, objectGuid, itemsToRemoveGuids);

            _entries = new FastRemoveObjectActionEntry[itemsToRemoveGuids.Count];
            for(int i = 0; i < itemsToRemoveGuids.Count; i++)
            {
                IMetaObjectStub objToRemove = objectMgr.GetMetaObjectStub(_projectHandle, itemsToRemoveGuids[i]);
                Debug.Assert(objToRemove != null);

                ParentInfo parentInfo = objectMgr.CreateParentInfo(_projectHandle, itemsToRemoveGuids[i]);
                string stName = objToRemove.Name;

                _entries[i] = new FastRemoveObjectActionEntry(itemsToRemoveGuids[i], parentInfo, stName);
            }

            Debug.Assert(_entries.Length > 0);
        }

        #region IUndoableAction Members

        public string Description
        {
            get
            {
                Debug.Assert(_entries.Length > 0);
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
            }
        }

        /// <summary>
        /// Does nothing and returns null, since no object data was kept to rebuild the removed
        /// objects.
        /// </summary>
        public object Undo()
        {
            // undo not supported
            return null;
        }

        public object Redo()
        {
            Debug.Assert(_entries.Length > 0);

            // fast removing only for editor objects!!!
            int projectHandle = _projectHandle;
            // The root, which is the last entry, is passed as the first object reference to every
            // removal call.
            Guid objectGuid = _entries[_entries.Length - 1].ObjectGuid;
            // first remove all object instances
            for(int i = 0; i < _entries.Length - 1; i++)
            {
                // All entries except the root get false for the parent check. Only the root's
                // removal on the following line uses _checkParentRelationships, and the second
                // pass follows the same pattern.
                _objectMgr.DoRemoveObject(projectHandle, objectGuid, _projectHandle, _entries[i].ObjectGuid, false, true);
            }
            _objectMgr.DoRemoveObject(projectHandle, objectGuid, _projectHandle, _entries[_entries.Length - 1].ObjectGuid, _checkParentRelationships, true);

            // then remove all the objects
            for(int i = 0; i < _entries.Length - 1; i++)
            {
                // The second pass, with final argument false, removes the objects children first,
                // after every object has gone through the first pass.
                _objectMgr.DoRemoveObject(projectHandle, objectGuid, _projectHandle, _entries[i].ObjectGuid, false, false);
            }
            _objectMgr.DoRemoveObject(projectHandle, objectGuid, _projectHandle, _entries[_entries.Length - 1].ObjectGuid, _checkParentRelationships, false);
            // Returns the guid from the root entry's parent info.
            return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
        }

        public bool Merge(IUndoableAction action)
        {
            return false; // no merge
        }

        #endregion

        #region Helper functions
        /// <summary>
        /// Bestimmt rekursiv die Objekte, die gelöscht werden müssen
        /// </summary>
        /// <param name="nProjectHandle">Das Projekt in dem geloescht werden soll</param>
        /// <param name="objectGuid">Das zu loeschende Objekt</param>
        /// <param name="listToFill">Liste der zu loschenden Objekte</param>
        private void CollectObjectsToDelete(int nProjectHandle, Guid objectGuid, LList<Guid> listToFill)
        {
            Debug.Assert(listToFill != null);
            IMetaObjectStub objToRemove = _objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(objToRemove != null);
            Guid[] subObjectGuids = objToRemove.SubObjectGuids;
            Debug.Assert(subObjectGuids != null);
            // Sorts the guid array from the stub before recursing. Each child is collected in that
            // order, and the object is added after its descendants.
            Array.Sort(subObjectGuids, new IndexComparerForObjectGuids(_objectMgr, _projectHandle, true));
            foreach(Guid subObjectGuid in subObjectGuids)
            {
                CollectObjectsToDelete(nProjectHandle, subObjectGuid, listToFill);
            }
            listToFill.Add(objectGuid);
        }

        #endregion
    }

    internal class RemoveSVNodeAction : AbstractMemoryOptimizableUndoableAction
    {
        /// <summary>
        /// Removes a structured-view node together with all its child nodes, keeping cloned
        /// snapshots so Undo can restore them.
        /// </summary>
        private ObjectManager _objectMgr;
        private int _nProjectHandle;
        private RemoveObjectActionEntry[] _entries;
        /// <summary>
        /// Identifies the structured view whose folder assignments decide the parent check in
        /// DoRedo.
        /// </summary>
        private Guid _structuredViewGuid;

        public RemoveSVNodeAction(ObjectManager objectMgr, ISVNode svNode)
        {
            if(objectMgr == null) throw new ArgumentNullException("objectMgr");
            if(svNode == null) throw new ArgumentNullException("svNode");

            _objectMgr = objectMgr;
            _nProjectHandle = svNode.ProjectHandle;
            _structuredViewGuid = svNode.StructuredView.StructuredViewGuid;

            LList<Guid> lstObjToRemove = new LList<Guid>();
            // Fills the list from the structured view's child nodes rather than the project
            // structure; the requested node's object comes last.
            CollectObjectsToDelete(svNode, lstObjToRemove);

            _entries = new RemoveObjectActionEntry[lstObjToRemove.Count];
            for(int i = 0; i < lstObjToRemove.Count; i++)
            {
                // Snapshots each object as RemoveObjectAction does, reading through the node's
                // project handle.
                IMetaObject objToRemove = _objectMgr.GetObjectToRead(svNode.ProjectHandle, lstObjToRemove[i]);
                Debug.Assert(objToRemove != null);

                Guid guidParent = objToRemove.ParentObjectGuid;
                IObject obj = (IObject)(((ICloneable)objToRemove.Object).Clone());
                IObjectProperty[] props = objToRemove.Properties;
                Debug.Assert(props != null);

                IObjectProperty[] clonedProps = new IObjectProperty[props.Length];
                for(int j = 0; j < props.Length; j++)
                {
                    clonedProps[j] = (IObjectProperty)(((ICloneable)props[j]).Clone());
                }

                ParentInfo parentInfo = objectMgr.CreateParentInfo(svNode.ProjectHandle, lstObjToRemove[i]);
                string stName = objToRemove.Name;
                int nIndex = objToRemove.Index;
                SwappedObject swapObj = null;
                SwappedObject.Set(ref swapObj, obj);

                _entries[i] = new RemoveObjectActionEntry(lstObjToRemove[i], parentInfo, swapObj, clonedProps, stName, nIndex, obj is IFolderObject);
            }

            Debug.Assert(_entries.Length > 0);
        }

        public override string Description
        {
            get
            {
                Debug.Assert(_entries.Length > 0);
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
            }
        }

        /// <summary>
        /// Reinserts in reverse order like RemoveObjectAction, but an object that already exists in
        /// the project is skipped instead of being added a second time.
        /// </summary>
        protected override object DoUndo()
        {
            Debug.Assert(_entries.Length > 0);

            // zuerst alle Objekte wieder eintragen (Object-Manager:AddObject)
            for(int i = _entries.Length - 1; i >= 0; i--)
                if(_objectMgr.ExistsObject(_nProjectHandle, _entries[i].ObjectGuid) == false)
                {
                    Guid objAdded;
                    IObject objDummy;
                    _objectMgr.DoAddObject(_nProjectHandle, _entries[i].ParentInfo, _entries[i].ObjectGuid, _entries[i].Object.GetObject(), _entries[i].Name, _entries[i].Index, true, _entries[i].Properties, null, out objAdded, out objDummy);
                }

            return _entries[_entries.Length - 1].ObjectGuid;
        }

        protected override object DoRedo()
        {
            Debug.Assert(_entries.Length > 0);

            int projectHandle = _nProjectHandle;
            Guid objectGuid = _entries[_entries.Length - 1].ObjectGuid;

            // The root's type is read through APEnvironment.ObjectMgr rather than _objectMgr, only
            // to learn whether the root is a folder.
            IMetaObjectStub objToRemove = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            Debug.Assert(objToRemove != null);
            bool folder = Typeof.IFolderObject.IsAssignableFrom(objToRemove.ObjectType);

            // zuerst alle Controllerverknuepfungen entfernen
            for(int i = 0; i < _entries.Length - 1; i++)
            {
                bool parentCheck = false;
                // A child gets the parent check only when the root is a folder and the child's
                // folder in this structured view is the root itself. For example, when deleting
                // folder F, a direct child X with view folder F gets true, while a child Y of X
                // whose view folder is X gets false.
                if(folder && _entries[i].ParentInfo != null && _entries[i].ParentInfo.GetFolderObjectGuid(_structuredViewGuid) == objectGuid)
                    parentCheck = true;
                _objectMgr.DoRemoveObject(projectHandle, objectGuid, _nProjectHandle, _entries[i].ObjectGuid, parentCheck, true);
            }
            // The root always gets the parent check, in both passes, whatever its type.
            _objectMgr.DoRemoveObject(projectHandle, objectGuid, _nProjectHandle, _entries[_entries.Length - 1].ObjectGuid, true, true);

            // mark all entries as to be deleted
            LDictionary<Guid, object> beingDeleted = new LDictionary<Guid, object>();
            foreach(RemoveObjectActionEntry entry in _entries)
                beingDeleted[entry.ObjectGuid] = null;
            _objectMgr.SetObjectsToBeDeleted(beingDeleted);
            try
            {
                // dann alle Objekte entfernen
                for(int i = 0; i < _entries.Length - 1; i++)
                    _objectMgr.DoRemoveObject(projectHandle, objectGuid, _nProjectHandle, _entries[i].ObjectGuid, false, false);
                // The root is removed last, with the parent check set, as in the first pass.
                _objectMgr.DoRemoveObject(projectHandle, objectGuid, _nProjectHandle, _entries[_entries.Length - 1].ObjectGuid, true, false);

                return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
            } finally {
                // Cleared in finally so the being-deleted set does not outlive this Redo, even if
                // a removal throws.
                _objectMgr.SetObjectsToBeDeleted(null);
            }
        }

        protected override bool DoMerge(IUndoableAction action)
        {
            return false; // no merge
        }
        /// <summary>
        /// Bestimmt rekursiv die Objekte, die gelöscht werden müssen
        /// </summary>
        private void CollectObjectsToDelete(ISVNode node, LList<Guid> listToFill)
        {
            Debug.Assert(node != null);
            Debug.Assert(listToFill != null);
            // Children are visited from the last position of the sorted adapter back to the first,
            // so sibling order in the list is the reverse of the adapter's order. Each subtree is
            // still complete before its parent is added.
            SortedSVNodeListAdapter sortedChildren = new SortedSVNodeListAdapter(node.Children);
            for(int i = sortedChildren.Count - 1; i >= 0; i--)
            {
                // recursiv
                CollectObjectsToDelete(sortedChildren[i], listToFill);
            }
            listToFill.Add(node.ObjectGuid);
        }

        #region IUndoableAction Members

        protected override IEnumerable<SwappedObject> GetSwappedObjects()
        {
            if(_entries != null)
                foreach(RemoveObjectActionEntry entry in _entries)
                    foreach(SwappedObject swp in entry.GetSwappedObjects())
                        yield return swp;
        }

        public override void Dispose()
        {
            if(_entries != null)
            {
                foreach(RemoveObjectActionEntry entry in _entries)
                    entry.Dispose();

                _entries = null;
            }
        }


        #endregion
    }

    #endregion Object Actions

    #region Action entries

    /// <summary>
    /// Entry for an object that will be removed
    /// </summary>
    internal class RemoveObjectActionEntry
    {
        /// <summary>
        /// Snapshot of one removed object, holding what DoAddObject needs to put it back under its
        /// former guid, parent, name and index.
        /// </summary>
        private Guid _objectGuid;
        private ParentInfo _parentInfo;
        private SwappedObject _object;
        private IObjectProperty[] _properties;
        private string _stName;
        private int _nIndex;
        private bool _isFolder;

        /// <summary>
        /// parentInfo is required because Undo reinserts by it and DoRedo reads it; a null value
        /// throws immediately.
        /// </summary>
        public RemoveObjectActionEntry(Guid objectGuid, ParentInfo parentInfo, SwappedObject obj, IObjectProperty[] properties, string stName, int nIndex, bool isFolder)
        {
            if(parentInfo == null)
                throw new ArgumentNullException("parentInfo");
            _objectGuid = objectGuid;
            _parentInfo = parentInfo;
            _object = obj;
            _properties = properties;
            _stName = stName;
            _nIndex = nIndex;
            _isFolder = isFolder;
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        public ParentInfo ParentInfo
        {
            get { return _parentInfo; }
        }
        public SwappedObject Object
        {
            get { return _object; }
        }
        public IObjectProperty[] Properties
        {
            get { return _properties; }
        }
        public string Name
        {
            get { return _stName; }
        }
        public int Index
        {
            get { return _nIndex; }
        }
        public bool IsFolder
        {
            get { return _isFolder; }
        }

        /// <summary>
        /// Yields the snapshot only while it has not been disposed.
        /// </summary>
        internal IEnumerable<SwappedObject> GetSwappedObjects()
        {
            if(_object != null)
                yield return _object;
        }

        /// <summary>
        /// Releases the snapshot and clears the field, so a repeated call does nothing and a later
        /// GetSwappedObjects yields nothing.
        /// </summary>
        internal void Dispose()
        {
            if(_object != null)
            {
                _object.Dispose();
                _object = null;
            }
        }
    }

    internal class FastRemoveObjectActionEntry
    {
        /// <summary>
        /// Minimal record of an object removed without undo, holding only what Redo and Description
        /// read.
        /// </summary>
        public Guid ObjectGuid
        {
            get;
            private set;
        }

        public ParentInfo ParentInfo
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public FastRemoveObjectActionEntry(Guid objectGuid, ParentInfo parentInfo, string name)
        {
            // A null parent info is rejected because Redo returns the root entry's
            // ParentInfo.ObjectGuid.
            if(parentInfo == null)
            {
                throw new ArgumentNullException("parentInfo");
            }
            ObjectGuid = objectGuid;
            ParentInfo = parentInfo;
            Name = name;
        }
    }
    #endregion Action entries

    /// <summary>
    /// Records which folder of one structured view an object belongs to, as stored in the object's
    /// SVFoldersProperty, and switches between the previous and the new folder guid.
    /// </summary>
    internal class SetSVFoldersPropertyGuidAction : IUndoableAction
    {
        private ObjectManager _objectMgr;
        private int _nProjectHandle;
        private Guid _objectGuid;
        private Guid _structuredViewGuid;
        private Guid _oldFolderGuid;
        private Guid _newFolderGuid;

        public SetSVFoldersPropertyGuidAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, Guid structuredViewGuid, Guid folderGuid)
        {
            if(objectMgr == null) throw new ArgumentNullException("objectMgr");

            _objectMgr = objectMgr;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _structuredViewGuid = structuredViewGuid;
            _newFolderGuid = folderGuid;
            // The old value is read in the constructor, so the action must be created before the
            // property changes. Get yields Guid.Empty when the object has no such property.
            _oldFolderGuid = Get();
        }

        public string Description
        {
            // This action has an empty description.
            get { return string.Empty; }
        }

        public object Undo()
        {
            Set(_oldFolderGuid);
            // Both Undo and Redo return the object's guid, not the folder guid.
            return _objectGuid;
        }

        public object Redo()
        {
            Set(_newFolderGuid);
            return _objectGuid;
        }

        public bool Merge(IUndoableAction action)
        {
            return false; // no merge
        }

        /// <summary>
        /// Looks up the object's node in the structured view fetched by project handle and view
        /// guid.
        /// </summary>
        private ISVNode GetNode()
        {
            IStructuredView _strucView = _objectMgr.GetStructuredView(_nProjectHandle, _structuredViewGuid);
            Debug.Assert(_strucView != null);

            return _strucView.GetNode(_objectGuid);
        }

        /// <summary>
        /// Gets the object for modification and takes its SVFoldersProperty, or a new one if none
        /// exists, then lets SetParentObject decide: true keeps the property by adding it, false
        /// removes it from the object. The finally block writes the object back through DoSetObject
        /// whenever it was obtained, even if the property update throws.
        /// </summary>
        private void Set(Guid guid)
        {
            IMetaObject metaObjTo = null;
            try
            {
                metaObjTo = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                Debug.Assert(metaObjTo != null);

                SVFoldersProperty svFoldersProperty = metaObjTo.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
                if(svFoldersProperty == null)
                    svFoldersProperty = new SVFoldersProperty();
                if(svFoldersProperty.SetParentObject(_structuredViewGuid, guid))
                    metaObjTo.AddProperty(svFoldersProperty);
                else
                    metaObjTo.RemoveProperty(SVFoldersProperty.TypeGuid);
            } finally {
                if(metaObjTo != null)
                    _objectMgr.DoSetObject(metaObjTo, true, -1L, null);
            }
        }

        /// <summary>
        /// Returns the folder guid stored for this view, or Guid.Empty when the object has no
        /// SVFoldersProperty.
        /// </summary>
        private Guid Get()
        {
            IMetaObject metaObj = _objectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            Debug.Assert(metaObj != null);
            SVFoldersProperty svFolders = metaObj.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
            if(svFolders == null)
                return Guid.Empty;

            return svFolders.GetParentObject(_structuredViewGuid);
        }
    }
}
