/*
 * Builds the root list for a visualization navigator. The first root is one project node, which
 * holds the current project's visualizations, grouped into folders taken from the structured view.
 * Library manager objects reachable from the application chain are mirrored into a temporary tree
 * of library items keyed by namespace. Each used library project's visualizations are then
 * attached to the item found by splitting a visualization path on dots. Namespace nodes are
 * created only where visualizations exist somewhere below them, and they follow the project node.
 * The build runs on the first RootNodes access and is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    internal class VisuNodeTreeBuilder
    {
        /// <summary>
        /// Pseudo lib item representing the user project's global namespace.
        /// </summary>
        [DebuggerDisplay("TemporaryLibItemBase: ChildCount {_namespace2childLib.Count}")]
        private abstract class TemporaryLibItemBase
        {
            /// <summary>
            /// Adds the handles for all projects that are used through this list item's subitems.
            /// </summary>
            /// <param name="projectHandles"></param>
            internal abstract void CollectUsedProjects(HashSet<int> projectHandles);

            /// <summary>
            /// GetNamespaceNodeTree walks path tokens through this method. A missing key fails the
            /// assertion and makes the dictionary indexer throw.
            /// </summary>
            internal TemporaryLibItem GetByNamespace(string st)
            {
                Debug.Assert(_namespace2childLib.ContainsKey(st), "_namespace2childLib.ContainsKey(st)");
                return _namespace2childLib[st];
            }

            /// <summary>
            /// The sentinel keeps the first item it sees for a namespace. TemporaryLibItem.Recurse
            /// keeps the last one, because it uses the indexer.
            /// </summary>
            protected readonly Dictionary<string, TemporaryLibItem> _namespace2childLib = new Dictionary<string, TemporaryLibItem>();

            protected TemporaryLibItemBase()
            {
            }
        }

        /// <summary>
        /// This is the root of the temporary tree and has no project handle of its own. Its
        /// children are the top-level library nodes of every library manager that is passed in.
        /// </summary>
        private class SentinelLibItem : TemporaryLibItemBase
        {
            internal SentinelLibItem(IEnumerable<ILibManObject6> libmans)
            {
                Debug.Assert(libmans != null, "libmans != null");
                // Maps a library project's id to its handle. The map ignores case and holds
                // library projects only.
                var lib2project = FillLib2ProjectDict();

                int projectHandle;
                TemporaryLibItem child;

                foreach (var lmo6 in libmans)
                {
                    foreach (var node in lmo6.GetLibraryHierarchy())
                    {
                        // A node is skipped, together with its whole subtree, when it has no
                        // managed library or when its display name matches no library project.
                        if (node.ManagedLibrary != null &&
                            lib2project.TryGetValue(node.ManagedLibrary.DisplayName, out projectHandle))
                        {
                            child = new TemporaryLibItem(node, lmo6, projectHandle, lib2project);
                            if (!_namespace2childLib.ContainsKey(child.Namespace))
                            {
                                _namespace2childLib.Add(child.Namespace, child);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// This is a lazy iterator. Each enumeration creates new namespace nodes and reassigns
            /// the Parent of their children. BuildTree enumerates it once.
            /// </summary>
            internal IEnumerable<VisuNodeNamespace> CreateNamespaceNodesIfNecessary()
            {
                foreach (var lib in _namespace2childLib.Values)
                {
                    // we only want to yield children that would create a namespace node
                    var namespaceNode = lib.CreateNamespaceNodeIfNecessary();
                    if (namespaceNode != null)
                        yield return namespaceNode;
                }
            }

            /// <summary>
            /// The sentinel adds no handle itself; it only forwards the call to its children.
            /// </summary>
            internal override void CollectUsedProjects(HashSet<int> projectHandles)
            {
                foreach (var value in _namespace2childLib.Values)
                    value.CollectUsedProjects(projectHandles);
            }

            /// <summary>
            /// If two library projects share an id, ignoring case, the later one's handle
            /// overwrites the earlier one.
            /// </summary>
            private static LDictionary<string, int> FillLib2ProjectDict()
            {
                var result = new LDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in SystemInstances.Engine.Projects.Projects)
                {
                    if (p.Library)
                    {
                        result[p.Id] = p.Handle;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Stands for one library node together with its project handle and namespace. The
        /// constructor builds the child items immediately.
        /// </summary>
        [DebuggerDisplay("TemporaryLibItem: Namespace {_namespace}, Project {_projectHandle}")]
        private class TemporaryLibItem : TemporaryLibItemBase
        {
            private readonly ILibManObject6 _lmo;
            private readonly ILibManNode _node;
            private readonly int _projectHandle;
            private readonly string _namespace;

            /// <summary>
            /// Stays null until GetNamespaceNodeTree assigns it. The value is the lazy sequence
            /// from HierarchifyNodesFromProject, so folder parenting happens only when this
            /// sequence is enumerated.
            /// </summary>
            private IEnumerable<VisuNodeBase> _referencedVisualizations;

            internal TemporaryLibItem(ILibManNode node, ILibManObject6 lmo, int libProjectHandle, LDictionary<string, int> libid2projectHandle)
            {
                Debug.Assert(node != null, "node != null");
                Debug.Assert(lmo != null, "lmo != null");
                Debug.Assert(libid2projectHandle != null, "libid2projectHandle != null");
                Debug.Assert(libProjectHandle != 0, "libProjectHandle != 0");

                _node = node;
                _lmo = lmo;
                _projectHandle = libProjectHandle;

                // The namespace comes from the library manager's item that has the node's id, not
                // from the node itself.
                var item = _lmo.Find(_node.Id);
                Debug.Assert(item != null, "item != null");
                _namespace = item.Namespace;

                Recurse(libid2projectHandle);
            }

            private void Recurse(LDictionary<string, int> libid2projectHandle)
            {
                // Children are expanded only when RecursionNode is null. A node that has a
                // RecursionNode ends the descent at that node.
                if (_node.RecursionNode == null)
                {
                    int projectHandle;
                    TemporaryLibItem child;

                    foreach (var node in _node.ChildNodes)
                    {
                        if (node.ManagedLibrary != null &&
                            libid2projectHandle.TryGetValue(node.ManagedLibrary.DisplayName, out projectHandle))
                        {
                            child = new TemporaryLibItem(node, _lmo, projectHandle, libid2projectHandle);
                            _namespace2childLib[child.Namespace] = child;
                        }
                    }
                }
            }

            internal string Namespace
            {
                get { return _namespace; }
            }

            internal void AssignReferencedVisualizations(IEnumerable<VisuNodeBase> visus)
            {
                _referencedVisualizations = visus;
            }

            internal override void CollectUsedProjects(HashSet<int> projectHandles)
            {
                // The handle set also serves as the visited set. An item whose project is already
                // in the set is skipped together with its whole subtree, so each project is walked
                // once.
                if (!projectHandles.Contains(_projectHandle))
                {
                    projectHandles.Add(_projectHandle);
                    foreach (var value in _namespace2childLib.Values)
                        value.CollectUsedProjects(projectHandles);
                }
            }

            /// <summary>
            /// The namespace node is created only when the first child appears. An item with no
            /// visualizations and no non-empty child namespaces therefore returns null and is
            /// dropped by its caller.
            /// </summary>
            internal VisuNodeNamespace CreateNamespaceNodeIfNecessary()
            {
                VisuNodeNamespace parent = null;

                foreach (var child in GetChildNodesIfNecessary())
                {
                    if (parent == null)
                        parent = new VisuNodeNamespace(_namespace, _projectHandle);
                    child.Parent = parent;
                }

                return parent;
            }

            /// <summary>
            /// Yields this item's referenced visualizations first and then the child namespace
            /// nodes. The recursion into children goes through CreateNamespaceNodeIfNecessary.
            /// </summary>
            private IEnumerable<VisuNodeBase> GetChildNodesIfNecessary()
            {
                if (_referencedVisualizations != null)
                {
                    foreach (var child in _referencedVisualizations)
                        yield return child;
                }

                // then add namespace nodes
                foreach (var childLib in _namespace2childLib.Values)
                {
                    var childNamespace = childLib.CreateNamespaceNodeIfNecessary();
                    if (childNamespace != null)
                        yield return childNamespace;
                }
            }
        }

        /// <summary>
        /// Stays null until the first RootNodes access triggers BuildTree.
        /// </summary>
        private List<VisuNodeBase> _rootNodes;
        private readonly IVisuNavigator _navigator;

        internal VisuNodeTreeBuilder(IVisuNavigator navigator)
        {
            Debug.Assert(navigator != null, "navigator != null");
            _navigator = navigator;
        }

        public IEnumerable<VisuNodeBase> RootNodes
        {
            get
            {
                // Builds once per instance. Later reads return the same list.
                if (_rootNodes == null)
                {
                    BuildTree();
                }
                return _rootNodes;
            }
        }

        private void BuildTree()
        {
            _rootNodes = new List<VisuNodeBase>();

            // The current project's node is always the first root. Its visualizations are then
            // parented beneath it.
            var currentProjectRoot = new VisuNodeProject(_navigator.ProjectHandle);
            _rootNodes.Add(currentProjectRoot);

            // insert the global visu nodes
            foreach (var visuNode in HierarchifyNodesFromProject(GetProjectVisualizations(_navigator.ProjectHandle), _navigator.ProjectHandle))
                visuNode.Parent = currentProjectRoot;

            // Each top-level library namespace becomes its own root and follows the project node.
            foreach (var libNode in GetNamespaceNodeTree())
                _rootNodes.Add(libNode);
        }

        /// <summary>
        /// This lazy iterator yields visualizations that are not inside a folder, followed by the
        /// top-level folders. A visualization inside a folder gets its Parent set to the folder
        /// node, which is created on demand. Nothing happens until the result is enumerated.
        /// </summary>
        private IEnumerable<VisuNodeBase> HierarchifyNodesFromProject(IEnumerable<VisuNode> nodes, int projectHandle)
        {
            Debug.Assert(nodes != null, "nodes != null");

            var rootVisus = new LList<VisuNode>();

            var rootFolders = new LList<VisuNodeFolder>();
            var svnodes2folder = new LDictionary<ISVNode, VisuNodeFolder>();

            foreach (var visu in nodes)
            {
                var sv = DeriveStructuredView(visu);
                Debug.Assert(sv != null, "sv != null");
                var svnode = sv.GetNode(visu.MetaObjectStub.ObjectGuid);
                // A visualization whose structured-view parent is missing or is not a folder goes
                // to the loose list.
                if (svnode.Parent == null || !svnode.Parent.IsFolder)
                {
                    // add them to "the rest"
                    rootVisus.Add(visu);
                }
                else
                {
                    var folderNode = GetFolderNodeRecursively(sv, svnode.Parent, svnodes2folder, rootFolders);
                    Debug.Assert(folderNode != null, "folderNode != null");
                    visu.Parent = folderNode;
                }
            }

            // Loose visualizations come before the top-level folders.
            foreach (var node in rootVisus)
                yield return node;

            foreach (var folder in rootFolders)
                yield return folder;
        }

        /// <summary>
        /// Maps a structured-view folder to a single VisuNodeFolder, creating its ancestors on the
        /// way up. Suppose folder A holds folder B, and B holds visualization V. B is created first
        /// and the recursion creates A. A's parent is not a folder, so A goes into rootFolders, and
        /// B.Parent is set to A.
        /// </summary>
        private VisuNodeFolder GetFolderNodeRecursively(IStructuredView sv, ISVNode folderNode, LDictionary<ISVNode, VisuNodeFolder> svnodes2folder, LList<VisuNodeFolder> rootFolders)
        {
            Debug.Assert(sv != null, "sv != null");
            Debug.Assert(folderNode != null && folderNode.IsFolder, "folderNode != null && folderNode.IsFolder");
            Debug.Assert(svnodes2folder != null, "svnodes2folder != null");
            Debug.Assert(rootFolders != null, "rootFolders != null");

            VisuNodeFolder node;
            // The memo lets sibling visualizations share one folder node. It also keeps
            // rootFolders free of duplicates.
            if (svnodes2folder.TryGetValue(folderNode, out node))
                return node;

            node = new VisuNodeFolder(folderNode);
            // The folder is registered before the recursion, so an ancestor reached through
            // another path is found in the memo.
            svnodes2folder.Add(folderNode, node);

            // we don't wrap the root structured view folder (e.g. __Pous or __VisualizationManager)
            if (folderNode.Parent != null && folderNode.Parent.IsFolder)
            {
                var visuParent = GetFolderNodeRecursively(sv, folderNode.Parent, svnodes2folder, rootFolders);
                Debug.Assert(visuParent != null, "visuParent != null");

                node.Parent = visuParent;
            }
            else
            {
                rootFolders.Add(node);
            }

            return node;
        }

        private IStructuredView DeriveStructuredView(VisuNode node)
        {
            Debug.Assert(node != null, "node != null");

            // A stub with an empty parent guid takes the POU structured view. Any other stub takes
            // the devices structured view.
            if (node.MetaObjectStub.ParentObjectGuid == Guid.Empty)
                return SystemInstances.ObjectMgr.GetStructuredView(node.MetaObjectStub.ProjectHandle, Guids.StructuredViewPous);
            else
                return SystemInstances.ObjectMgr.GetStructuredView(node.MetaObjectStub.ProjectHandle, Guids.StructuredViewDevices);
        }

        private IEnumerable<VisuNode> GetProjectVisualizations(int projectHandle)
        {
            // The allowed parents are the current application chain plus Guid.Empty, which means a
            // project-level object.
            var allowedParents = new HashSet<Guid>(GetAllowedParentObjectsInOrder(projectHandle));

            var uniqueName2VisuNode = new LDictionary<string, VisuNode>();
            var ambigousName2VisuNode = new LDictionary<string, List<VisuNode>>();

            IMetaObjectStub metaObjStub;
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                metaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                // An object is kept only if it is not a hidden internal visualization, its parent
                // is allowed and its type is a visual object.
                if (!Utilities.IsHiddenInternalVisualization(metaObjStub) &&
                    allowedParents.Contains(metaObjStub.ParentObjectGuid) &&
                    typeof (IVisualObject).IsAssignableFrom(metaObjStub.ObjectType))
                {
                    // The filter callback receives a temporary node. A separate node is created
                    // for storage.
                    if (_navigator.FilterCallback == null || _navigator.FilterCallback(_navigator, new VisuNode(metaObjStub)))
                    {
                        VisuNode firstVisuWithThatName;
                        // Takes care of duplicate names. Suppose "Main" exists under the
                        // application and at project level. The first "Main" goes into the unique
                        // map. The second "Main" finds it, removes it and starts the list [first,
                        // second]. A third "Main" is found through ContainsKey and is appended to
                        // that list.
                        if (uniqueName2VisuNode.TryGetValue(metaObjStub.Name, out firstVisuWithThatName) ||
                            ambigousName2VisuNode.ContainsKey(metaObjStub.Name))
                        {
                            uniqueName2VisuNode.Remove(metaObjStub.Name);

                            List<VisuNode> visuList;
                            if (!ambigousName2VisuNode.TryGetValue(metaObjStub.Name, out visuList))
                            {
                                visuList = new List<VisuNode>();
                                ambigousName2VisuNode.Add(metaObjStub.Name, visuList);
                                Debug.Assert(firstVisuWithThatName != null, "firstVisuWithThatName != null");
                                visuList.Add(firstVisuWithThatName);
                            }

                            visuList.Add(new VisuNode(metaObjStub));
                        }
                        else
                        {
                            uniqueName2VisuNode.Add(metaObjStub.Name, new VisuNode(metaObjStub));
                        }
                    }
                }
            }

            // The result holds the unique visualizations, followed by one chosen visualization for
            // each ambiguous name.
            var result = new List<VisuNode>(uniqueName2VisuNode.Count);

            result.AddRange(uniqueName2VisuNode.Values);

            if (ambigousName2VisuNode.Count > 0)
            {
                result.AddRange(DisambiguifyVisuNodes(ambigousName2VisuNode, projectHandle));
            }

            return result;
        }

        private IEnumerable<VisuNode> DisambiguifyVisuNodes(LDictionary<string, List<VisuNode>> name2ambigousVisus, int projectHandle)
        {
            Debug.Assert(name2ambigousVisus.Count > 0, "name2ambigousVisus.Count > 0");

            // This sequence is an iterator. Enumerating it again for each visualization queries
            // the object manager again each time.
            var parentsInOrder = GetAllowedParentObjectsInOrder(projectHandle);

            foreach (var ambigousVisus in name2ambigousVisus.Values)
            {
                // The visualization whose parent comes earliest in the order wins, and ties keep
                // the earlier entry because the comparison is strict. A parent that is not in the
                // order gets the count of parents. With the order [App, OuterApp, Empty], a
                // visualization under OuterApp scores 1 and beats one at project level, which
                // scores 2.
                int minAppLayer = int.MaxValue;
                VisuNode minVisu = null;

                int pos;
                foreach (var visu in ambigousVisus)
                {
                    // calculate the "importance" of the visu (1st: application, 2nd: program in application, ...)
                    pos = 0;
                    foreach (var p in parentsInOrder)
                    {
                        if (visu.MetaObjectStub.ParentObjectGuid == p)
                            break;
                        pos++;
                    }
                    if (pos < minAppLayer)
                    {
                        minAppLayer = pos;
                        minVisu = visu;
                    }
                }

                Debug.Assert(minVisu != null, "minVisu != null");
                yield return minVisu;
            }
        }

        /// <summary>
        /// Yields the current application, then its parent applications while they are application
        /// objects, and always ends with Guid.Empty. For an application A inside an application B,
        /// the result is A, B, Empty. Other projects, or an empty application guid, yield only
        /// Guid.Empty.
        /// </summary>
        private IEnumerable<Guid> GetAllowedParentObjectsInOrder(int projectHandle)
        {
            // IVisualizationClosure offers a more generic method to do this, but operates outside of the visu node tree
            if (projectHandle == _navigator.ProjectHandle && _navigator.ApplicationGuid != Guid.Empty)
            {
                IMetaObjectStub mosCurrent = SystemInstances.ObjectMgr.GetMetaObjectStub(_navigator.ProjectHandle, _navigator.ApplicationGuid);
                while (typeof(IApplicationObject).IsAssignableFrom(mosCurrent.ObjectType))
                {
                    yield return mosCurrent.ObjectGuid;
                    // The walk stops once a project-level object is reached.
                    if (mosCurrent.ParentObjectGuid == Guid.Empty)
                        break;
                    mosCurrent = SystemInstances.ObjectMgr.GetMetaObjectStub(_navigator.ProjectHandle, mosCurrent.ParentObjectGuid);
                }
            }

            yield return Guid.Empty;
        }

        private IEnumerable<VisuNodeNamespace> GetNamespaceNodeTree()
        {
            var tempTree = new SentinelLibItem(GetLibMans());

            var allUsedProjects = new HashSet<int>();
            // Collects the handles of every library project reached through the temporary tree.
            tempTree.CollectUsedProjects(allUsedProjects);

            var visuSearcher = (IVisualObjectSearchAlgorithms3) ComponentManager.Singleton.CreateInstance(Guids.CachingVisualObjectSearchAlgorithms);

            string[] pathTokens;
            foreach (var usedLibProject in allUsedProjects)
            {
                var libVisus = GetProjectVisualizations(usedLibProject);
                Debug.Assert(libVisus != null, "libVisus != null");

                // Projects without visualizations are skipped, so no path lookup is done for them.
                if (Fun.IsEmpty(libVisus))
                    continue;

                var first = Fun.First(libVisus);
                Debug.Assert(first != null, "first != null");
                // Only the first visualization's path is resolved, in the context of the current
                // project and application. All of the project's visualizations are attached to the
                // item for that path.
                var path = visuSearcher.GetVisualizationPathWithContext(first.MetaObjectStub.ProjectHandle, first.MetaObjectStub.ObjectGuid, _navigator.ProjectHandle, _navigator.ApplicationGuid);
                Debug.Assert(path != null, "path != null");
                // For example, the path "LibA.LibB.VisuX" splits into three tokens. The loop below
                // walks LibA and then LibB, and the final token, the visualization's own name, is
                // not walked.
                pathTokens = path.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
                Debug.Assert(pathTokens.Length > 1, "pathTokens.Length > 1");

                TemporaryLibItemBase resultingNode = tempTree;
                for (int i = 0; i < pathTokens.Length - 1; i++)
                {
                    resultingNode = resultingNode.GetByNamespace(pathTokens[i]);
                }
                // The assertion on the token count expects at least one step to be taken, so that
                // the node is a library item rather than the sentinel.
                var resultingLibItem = resultingNode as TemporaryLibItem;
                Debug.Assert(resultingLibItem != null, "resultingNode != null");

                // The sequence stays lazy and is evaluated when the namespace nodes are built.
                resultingLibItem.AssignReferencedVisualizations(HierarchifyNodesFromProject(libVisus, usedLibProject));
            }

            return tempTree.CreateNamespaceNodesIfNecessary();
        }

        /// <summary>
        /// For each application in the chain, the library managers that are its direct sub-objects
        /// are yielded. For Guid.Empty, the project-level library managers are yielded. Because the
        /// nearest application comes first, its libraries win the sentinel's first-namespace-wins
        /// rule.
        /// </summary>
        private IEnumerable<ILibManObject6> GetLibMans()
        {
            foreach (var aguid in GetAllowedParentObjectsInOrder(_navigator.ProjectHandle))
            {
                if (aguid != Guid.Empty)
                {
                    var mosApplication = SystemInstances.ObjectMgr.GetMetaObjectStub(_navigator.ProjectHandle, aguid);
                    foreach (var guid in mosApplication.SubObjectGuids)
                    {
                        var mosSub = SystemInstances.ObjectMgr.GetMetaObjectStub(_navigator.ProjectHandle, guid);
                        if (typeof (ILibManObject6).IsAssignableFrom(mosSub.ObjectType))
                        {
                            yield return (ILibManObject6) SystemInstances.ObjectMgr.GetObjectToRead(_navigator.ProjectHandle, guid).Object;
                        }
                    }
                }
                else
                {
                    foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(_navigator.ProjectHandle))
                    {
                        var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_navigator.ProjectHandle, guid);
                        if (mos.ParentObjectGuid == Guid.Empty
                            && typeof (ILibManObject6).IsAssignableFrom(mos.ObjectType))
                        {
                            yield return (ILibManObject6) SystemInstances.ObjectMgr.GetObjectToRead(_navigator.ProjectHandle, guid).Object;
                        }
                    }
                }
            }
        }
    }
}
