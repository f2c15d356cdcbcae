/*
 * Caches which visualization object a frame path resolves to, keyed by the path plus the project
 * handle and application GUID of the search. A miss asks the newer search component, falls back to
 * the older one, and stores the result, even an invalid entry, so the same miss is not searched
 * again. Object manager and engine events drop entries: load or primary project switch clears all,
 * a closed project drops its entries, renamed, moved or removed objects drop their paths, and an
 * added visual object drops its project's invalid entries. Only one instance may exist; it
 * subscribes once the object manager and engine exist.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    [SystemInterface("PELTELOR.ElreVia.VisualEditor.FramesPaintCache")]
    [TypeGuid("{995E9FA1-D624-4640-9808-4E4D486AAA54}")]
    internal class FramesPaintCache
    {
        #region ObjectsCache Classes
        /// <summary>
        /// Three indexes over the same search keys: key to entry, valid entry to its keys, and
        /// project handle to its keys. The inner dictionaries serve as sets; only their keys matter
        /// and every value is null.
        /// </summary>
        private class ObjectsCache
        {
            private Dictionary<string, ObjectEntry> _dictPath2Object = new Dictionary<string, ObjectEntry>(StringComparer.OrdinalIgnoreCase);
            private Dictionary<ObjectEntry, Dictionary<string, object>> _dictObject2Paths = new Dictionary<ObjectEntry, Dictionary<string, object>>();
            /// <summary>
            /// Invalid entries have no project of their own, so their keys are filed under the
            /// project that searched, which lets project-level removals reach them too.
            /// </summary>
            private Dictionary<int, Dictionary<string, object>> _dictProjectHandles2Paths = new Dictionary<int, Dictionary<string, object>>();
            public void Add(string stPath, ObjectEntry oe, int nSearchingProjectHandle)
            {
                if (stPath == null)
                {
                    throw new ArgumentNullException("stPath");
                }
                if (oe == null)
                {
                    throw new ArgumentNullException("oe");
                }

                // Throws on a key already present; the indexer adds only after a failed lookup, so
                // each key is added once between removals.
                _dictPath2Object.Add(stPath, oe);

                Dictionary<string, object> pathsDict;
                // Invalid entries stay out of the object index, so RemoveByObject never reaches
                // them; they are dropped only through the project index or Clear.
                if (!oe.Invalid)
                {
                    if (!_dictObject2Paths.TryGetValue(oe, out pathsDict))
                    {
                        pathsDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        _dictObject2Paths.Add(oe, pathsDict);
                    }
                    if (!pathsDict.ContainsKey(stPath))
                    {
                        pathsDict.Add(stPath, null);
                    }
                }
                int nProjectHandle = oe.Invalid ? nSearchingProjectHandle : oe.ProjectHandle;
                if (!_dictProjectHandles2Paths.TryGetValue(nProjectHandle, out pathsDict))
                {
                    pathsDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    _dictProjectHandles2Paths.Add(nProjectHandle, pathsDict);
                }
                if (!pathsDict.ContainsKey(stPath))
                {
                    pathsDict.Add(stPath, null);
                }
            }

            private void RemoveObjectEntryByPath(string stPath)
            {
                _dictPath2Object.Remove(stPath);
            }

            public bool TryGetByPath(string stPath, out ObjectEntry oe)
            {
                return _dictPath2Object.TryGetValue(stPath, out oe);
            }

            /// <summary>
            /// Removes every key filed under the project from the main index, then the project's
            /// bucket; the loop changes only the other dictionary, not the one being enumerated.
            /// </summary>
            public void RemoveByProjectHandle(int nProjectHandle)
            {
                Dictionary<string, object> dictPaths;
                if (_dictProjectHandles2Paths.TryGetValue(nProjectHandle, out dictPaths))
                {
                    foreach (string stPath in dictPaths.Keys)
                    {
                        RemoveObjectEntryByPath(stPath);
                    }
                    _dictProjectHandles2Paths.Remove(nProjectHandle);
                }
            }

            public void RemoveInvalidEntriesByProjectHandle(int nProjectHandle)
            {
                Dictionary<string, object> dictPaths;
                if (_dictProjectHandles2Paths.TryGetValue(nProjectHandle, out dictPaths))
                {
                    // The keys are copied first because dictPaths is changed inside the loop, and
                    // changing a Dictionary while enumerating its keys throws
                    // InvalidOperationException.
                    string[] astPaths = new string[dictPaths.Keys.Count];
                    dictPaths.Keys.CopyTo(astPaths, 0);
                    ObjectEntry objectEntry;
                    foreach (string stPath in astPaths)
                    {
                        if (_dictPath2Object.TryGetValue(stPath, out objectEntry) && objectEntry.Invalid)
                        {
                            _dictPath2Object.Remove(stPath);
                            dictPaths.Remove(stPath);
                        }
                    }
                }
            }

            /// <summary>
            /// Looks up with an entry freshly built from the handle and GUID, then removes every
            /// key that resolved to that object, so the next lookup searches again.
            /// </summary>
            public void RemoveByObject(int nProjectHandle, Guid gdObject)
            {
                ObjectEntry oe = new ObjectEntry(nProjectHandle, gdObject);
                Dictionary<string, object> dictPaths;
                if (_dictObject2Paths.TryGetValue(oe, out dictPaths))
                {
                    foreach (string stPath in dictPaths.Keys)
                    {
                        RemoveObjectEntryByPath(stPath);
                    }
                    _dictObject2Paths.Remove(oe);
                }
            }

            public void Clear()
            {
                _dictObject2Paths.Clear();
                _dictPath2Object.Clear();
                _dictProjectHandles2Paths.Clear();
            }
        }
        #endregion

        #region Singleton

        private static FramesPaintCache s_Singleton;

        public static FramesPaintCache Singleton
        {
            get { return s_Singleton; }
        }
        #endregion

        #region Propertys
        /// <summary>
        /// Example: path "Frame1" searched from project 3 becomes the key "Frame1$3$" followed by
        /// the application GUID. On a miss the result of FindEntryByPath is stored even when it is
        /// ObjectEntry.InvalidEntry, so a second lookup returns that invalid entry without
        /// searching.
        /// </summary>
        public ObjectEntry this[string stPath, int nSearchingProjectHandle, Guid gdSearchingApp]
        {
            get
            {
                ObjectEntry oe;
                string stSearchPath = GetSearchPath(stPath, nSearchingProjectHandle, gdSearchingApp);
                if (!_cache.TryGetByPath(stSearchPath, out oe))
                {
                    oe = FindEntryByPath(stPath, nSearchingProjectHandle, gdSearchingApp);
                    _cache.Add(stSearchPath, oe, nSearchingProjectHandle);
                }
                return oe;
            }
        }

        #endregion

        /// <summary>
        /// The searching project and application are part of the key because FindEntryByPath passes
        /// them to the search, so one path searched from two places is cached twice.
        /// </summary>
        private string GetSearchPath(string stPath, int nSearchingProjectHandle, Guid gdSearchingApp)
        {
            return String.Format("{0}${1}${2}", stPath, nSearchingProjectHandle, gdSearchingApp);
        }

        /// <summary>
        /// The newer search gets the searching project and application; if its component is missing
        /// or it finds nothing, the older search, which takes only the path, is tried. If neither
        /// finds it, the invalid entry is returned instead of null.
        /// </summary>
        private ObjectEntry FindEntryByPath(string stPath, int nSearchingProjectHandle, Guid gdSearchingApp)
        {
            int nProjectHandle = -1;
            Guid gdObject = Guid.Empty;
            bool fFound = false;
            
            // Try new method first 
            if (SearchHelper != null)
            {
                fFound = SearchHelper.FindVisualization(stPath, nSearchingProjectHandle, gdSearchingApp, ref nProjectHandle, ref gdObject);
            }

            // Fallback to old behaviour on error
            if (!fFound)
            {
                fFound = SearchHelperOld.FindVisualization(stPath, out nProjectHandle, out gdObject);
            }

            //
            // Create an entry
            //
            if (fFound)
            {
                return new ObjectEntry(nProjectHandle, gdObject);
            }
            else
            {
                return ObjectEntry.InvalidEntry;
            }
        }

        private ObjectsCache _cache = new ObjectsCache();

        #region Singleton initialization
        /// <summary>
        /// A second construction throws. If the object manager and engine already exist, events are
        /// subscribed now; otherwise subscription waits for SystemInstanceCreated.
        /// </summary>
        public FramesPaintCache()
        {
            if (s_Singleton != null)
            {
                throw new InvalidOperationException("Only one instance of FramesPaintCache allowed");
            }
            if (NeededSystemInstancesAvailable())
            {
                AttachToSystemInstances();
            }
            else
            {
                // Listen to InstanceCreated events to create the dependency to the singleton
                // later
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += new EventHandler(OnSystemInstanceCreated);
            }

            // Store singleton instance to static field. NOTE: It's important 
            // to do this at the end of the ctor, because some of the code above
            // accesses the static instance already, which would otherwise return null.
            s_Singleton = this;
        }
        #endregion

        #region Event Handlers
        private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
        {
            _cache.Clear();
        }

        /// <summary>
        /// Only objects whose type implements IVisualObject count; other additions leave the cache
        /// unchanged.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
            {
                // When a new visu is created, we a clear cache from invalid entries
                // to try, if the new object can be identified as a path end point
                _cache.RemoveInvalidEntriesByProjectHandle(e.ProjectHandle);
            }
        }

        /// <summary>
        /// Removal, move and rename all drop the keys that resolved to the object, so any path that
        /// led to it is searched again on its next lookup.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            _cache.RemoveByObject(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
        }

        private void OnObjectMoved(object sender, ObjectMovedEventArgs e)
        {
            _cache.RemoveByObject(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            // Drops only the keys filed under the closed project, valid and invalid alike.
            _cache.RemoveByProjectHandle(e.ProjectHandle);
        }

        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _cache.Clear();
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            _cache.RemoveByObject(e.ProjectHandle, e.ObjectGuid);
        }

        #endregion
        
        private VisualObject.IVisualObjectSearchAlgorithms2 _searchHelper;

        /// <summary>
        /// Created on first access and kept; if the component does not implement
        /// IVisualObjectSearchAlgorithms2 the cast yields null, nothing is stored, and creation is
        /// tried again on the next access.
        /// </summary>
        private VisualObject.IVisualObjectSearchAlgorithms2 SearchHelper
        {
            get
            {
                if (_searchHelper == null)
                {
                    _searchHelper = ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms) as VisualObject.IVisualObjectSearchAlgorithms2;
                }
                return _searchHelper;
            }
        }

        /// <summary>
        /// Unlike SearchHelper, a new instance is requested on every access, and the direct cast
        /// throws InvalidCastException if the component does not implement the older interface.
        /// </summary>
        private VisualObject.IVisualObjectSearchAlgorithms SearchHelperOld
        {
            get
            {
                return (VisualObject.IVisualObjectSearchAlgorithms)ComponentManager.Singleton.CreateInstance(Guids.OldVisualObjectSearchAlgorithms);
            }
        }

        // Event handler for SystemInstanceCreated. Unsubscribes itself once the
        // needed system instances are available.
        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (NeededSystemInstancesAvailable())
            {
                AttachToSystemInstances();
                // Removing with a new delegate works because delegates for the same method and
                // target compare equal; after this the handler does not run again.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= new EventHandler(OnSystemInstanceCreated);
            }
        }

        /// <summary>
        /// Both are checked because AttachToSystemInstances subscribes to events on the object
        /// manager and on the engine.
        /// </summary>
        private bool NeededSystemInstancesAvailable()
        {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IObjectManager).FullName)
                && ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IEngine).FullName);
        }

        /// <summary>
        /// Runs once per instance, either from the constructor or from the first
        /// SystemInstanceCreated event on which both system instances exist.
        /// </summary>
        private void AttachToSystemInstances()
        {
            // Event subscriptions for cache invalidation
            SystemInstances.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
            SystemInstances.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
            SystemInstances.ObjectMgr.ProjectLoaded += new ProjectLoadedEventHandler(OnProjectLoaded);
            SystemInstances.ObjectMgr.ObjectMoved += new ObjectMovedEventHandler(OnObjectMoved);
            SystemInstances.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            SystemInstances.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            SystemInstances.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
        }
    }
}
