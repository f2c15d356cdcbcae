/*
 * Builds the tree model behind a tree-table view that lists a project's top-level objects and
 * their I/O. In device mode it shows devices with their channel parameters; otherwise it shows
 * module instances with their declared module I/Os. RefillTree drives each rebuild: it records the
 * view's collapsed paths and top node, clears the model and walks the project's structured view
 * through RefillChildren. RefillChildren adds nodes through helpers that register each node by
 * DevPath and raise insert events, then sorts with ObjectComparer. The DevPath map is then used to
 * restore collapse state and scroll position, and the Check methods drop subtrees that have no
 * mappable I/O.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Model with one column, rebuilt from scratch by RefillTree. State shared between calls is the
    /// DevPath map, the collapse list, the comparer and the first-fill flag.
    /// </summary>
    public class MappingViewModel : AbstractTreeTableModel
    {
        private int _nProjectHandle;
        private TreeTableView _view;
        private bool _bDevices;
        /// <summary>
        /// Maps each node's DevPath to the node built for it. Every Add*Node helper fills it by
        /// indexer assignment, so a later node with the same DevPath replaces the earlier entry. It
        /// is cleared at the start of each refill.
        /// </summary>
        private Dictionary<string, TreeNode> _DevPath2Node = new Dictionary<string, TreeNode>();
        /// <summary>
        /// Shared by all Sort calls. On each refill its direction is copied from the matching
        /// navigator view.
        /// </summary>
        private ObjectComparer _comparer = new ObjectComparer();
        /// <summary>
        /// DevPaths to collapse once the next rebuild finishes. It is filled from the current view
        /// state and, on the first fill only, with application objects.
        /// </summary>
        private ArrayList _arCollapsedNodes = new ArrayList();
        /// <summary>
        /// Stays false until the first RefillTree has finished. Until then, application object
        /// nodes are queued for collapse so that they start collapsed.
        /// </summary>
        private bool bInitDone = false;

        public MappingViewModel(int nProjectHandle, TreeTableView view, bool bDevices) 
        {
            _nProjectHandle = nProjectHandle;
            _view = view;
            _bDevices = bDevices;
            // The only column is untitled and left-aligned, drawn by the mapping icon-label
            // renderer with a text box editor.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, MappingIconLabelTreeTableViewRenderer.NormalString, 
                                      IconTextBoxTreeTableViewEditor.TextBox, false);
        }

        public Dictionary<string, TreeNode> DevPath2Node
        {
            get { return _DevPath2Node; }
        }

        /// <summary>
        /// Follows ParentObjectGuid links upward until it reaches a stub whose parent is
        /// Guid.Empty, and returns that root ancestor. For a chain A (parent B), B (parent C), C
        /// (no parent), the result is C's stub.
        /// </summary>
        private IMetaObjectStub GetHost(Guid objectGuid)
        {
            IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, objectGuid);
            while (metaObj.ParentObjectGuid != Guid.Empty)
            {
                metaObj = (IMetaObjectStub)SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, metaObj.ParentObjectGuid);
            }
            return metaObj;
        }

        /// <summary>
        /// Depth-first: children are visited before the node itself, so collapsed nodes nested
        /// under a collapsed parent are recorded too. DevPaths are stored rather than nodes because
        /// every node is recreated on refill.
        /// </summary>
        private void CollectCollapsedObjects(TreeTableViewNodeCollection nodes, ArrayList arList)
        {
            foreach (TreeTableViewNode node in nodes)
            {
                CollectCollapsedObjects(node.Nodes, arList);

                if (!node.Expanded)
                {
                    TreeNode tNode = _view.GetModelNode(node) as TreeNode;
                    if ((SystemInstances.ObjectMgr.ExistsObject(tNode.ProjectHandle, tNode.ObjectGuid)) && tNode != null)
                        arList.Add(tNode.DevPath);
                }
            }
        }

        /// <summary>
        /// Each rebuild has to capture view state first, because ClearRootNodes discards the nodes
        /// that state refers to.
        /// </summary>
        public void RefillTree()
        {
            // DevPath of the first visible row, used to scroll back after the rebuild. An empty
            // string means no restore.
            string restoreTopNodePath = string.Empty;
            if (_view != null && _view.TopNode != null)
            {
                TreeNode topNode = _view.GetModelNode(_view.TopNode) as TreeNode;
                if ((SystemInstances.ObjectMgr.ExistsObject(topNode.ProjectHandle, topNode.ObjectGuid)) && topNode != null)
                    restoreTopNodePath = topNode.DevPath;
            }

            // Collected before the model is cleared, while the view nodes still map to the old
            // model nodes.
            _arCollapsedNodes.Clear();
            CollectCollapsedObjects(_view.Nodes, _arCollapsedNodes);

            // Cleared so that paths of deleted objects do not survive; the Add*Node helpers refill
            // it during the walk below.
            _DevPath2Node.Clear();
            _view.BeginUpdate();
            IStructuredView vDoc = null;

            try
            {
                // The children of this structured view are the project's top-level entries walked
                // below.
                vDoc = SystemInstances.ObjectMgr.GetStructuredView(_nProjectHandle, Guid.Empty);
                UnderlyingModel.ClearRootNodes();
                TopLevelNode root = AddTopNode();
                ObjectNode child = null;

                Guid libGuid = ObjHelper.GUID_SVDEVICES;
                // Copies the sort direction from a navigator view of the same project. The module
                // tree view applies in module mode and the device view in device mode; if several
                // views match, the last one visited wins.
                foreach (IView view in SystemInstances.Engine.Frame.GetViews())
                {
                    if (view is INavigatorControl3 && ((view as INavigatorControl3).ProjectHandle == _nProjectHandle))
                    {
                        INavigatorControl3 navView = (view as INavigatorControl3);
                        if (navView.StructuredViewGuid == ModuleTreeFactory.TheGuid && _bDevices == false)
                        {
                            _comparer.SortAscending = navView.SortAscending;
                        }
                        // #61, set sort order of IO Mapping view for library view
                        if (navView.StructuredViewGuid == libGuid && _bDevices == true)
                        {
                            _comparer.SortAscending = navView.SortAscending;
                        }
                    }
                }

                // Only root objects (no parent) that are neither hidden nor transient start a
                // subtree. Objects of the wrong kind for the current mode are passed over.
                foreach (ISVNode node in vDoc.Children)
                {
                    IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, node.ObjectGuid);
                    if (metaObj.ParentObjectGuid != Guid.Empty)
                        continue;

                    if (typeof(IHiddenObject).IsAssignableFrom(metaObj.ObjectType))
                        continue;

                    if (typeof(ITransientObject).IsAssignableFrom(metaObj.ObjectType))
                        continue;

                    if (_bDevices)
                    {
                        if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
                        {
                            child = AddMappingChildNode(root, node);
                            RefillChildren(child, node, false);
                        }
                    }
                    else
                    {
                        if (typeof(IModuleInstanceObject).IsAssignableFrom(metaObj.ObjectType))
                        {
                            // True when the instance's toplevel info has home location exactly
                            // "POU Pool". The flag is passed unchanged to every composer node
                            // created in its subtree.
                            bool bTopLevelPOUPool = false;

                            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
                            IModuleInstanceObject modInstObj = metaObject.Object as IModuleInstanceObject;
                            IModuleInstanceToplevelInfo topInfo = modInstObj.ToplevelInfo;
                            
                            if (topInfo != null && topInfo.HomeLocation != null && topInfo.HomeLocation == "POU Pool")
                                bTopLevelPOUPool = true;

                            child = AddMappingChildNode(root, node);
                            RefillChildren(child, node, bTopLevelPOUPool);
                        }
                    }

                    // The comparer needs the project handle to look up metadata stubs. Each
                    // top-level subtree is sorted as soon as it has been built.
                    if (child != null)
                    {
                       _comparer.ProjectHandle = _nProjectHandle;
                       Sort(child, true, _comparer);
                    }
                }

                // The top level is sorted last, after all subtrees have been built and sorted.
                Sort(root, false, _comparer);
            }
            finally
            {
                // Runs even if building throws, so BeginUpdate is always balanced. Everything is
                // expanded first, then only the recorded paths are collapsed again.
                _view.ExpandAll();
                _view.AdjustColumnWidth(0, false);
                // In right-to-left layout the column is widened by 20 and, if still narrower than
                // the view, set to view width minus 20. For example, width 300 in bounds 500
                // becomes 320 and then 480.
                if (_view.RightToLeft == RightToLeft.Yes)
                {
                    _view.Columns[0].Width += 20;
                    if(_view.Columns[0].Width<_view.Bounds.Width)
                        _view.Columns[0].Width = _view.Bounds.Width - 20;
                }

                // Paths whose objects no longer exist are not in the new map and are skipped.
                foreach(string path in _arCollapsedNodes)
                {
                    if (_DevPath2Node.ContainsKey(path))
                    {
                        TreeNode node = _DevPath2Node[path];
                        TreeTableViewNode viewNode = _view.GetViewNode(node);
                        if(viewNode!=null)
                            viewNode.Collapse();
                    }
                }

                _view.EndUpdate();
            }

            // Restored after EndUpdate. If the previous top object is gone, the view keeps its
            // default scroll position.
            if (!string.IsNullOrEmpty(restoreTopNodePath) && _DevPath2Node.ContainsKey(restoreTopNodePath))
            {
                TreeNode topNode = _DevPath2Node[restoreTopNodePath];
                TreeTableViewNode node = _view.GetViewNode(topNode);
                if (node != null)
                    _view.TopNode = node;
            }
            // From now on, application objects keep whatever collapse state the user left them in.
            bInitDone = true;
        }

        /// <summary>
        /// Adds the filtered structured-view children under ObjectNode recursively, then the I/O
        /// nodes of node itself. The sub-objects are therefore inserted before the node's own I/O
        /// entries.
        /// </summary>
        private void RefillChildren(ObjectNode ObjectNode, ISVNode node, bool bTopLevelPOUPool)
        {
            IMetaObjectStub metaObj = null;
            foreach (ISVNode childNode in node.Children)
            {
                int i = childNode.Index;
                metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, childNode.ObjectGuid);

                if (typeof(IHiddenObject).IsAssignableFrom(metaObj.ObjectType))
                   continue;

                if (typeof(ITransientObject).IsAssignableFrom(metaObj.ObjectType))
                  continue;

                // Device and connector children are dropped unless they or a descendant have a
                // parameter with a channel type. Module instance and slot children are dropped
                // unless they or a descendant declare at least one I/O. Children of other types
                // are always added.
                if ((typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))&&
                    CheckIOMappingNode(childNode) == false)
                   continue;

                if ((typeof(IModuleInstance).IsAssignableFrom(metaObj.ObjectType) || typeof(IModuleSlotObject).IsAssignableFrom(metaObj.ObjectType)) &&
                    CheckComposerMappingNode(childNode) == false)
                    continue;
                
                ObjectNode child = AddMappingChildNode(ObjectNode, childNode);
                RefillChildren(child, childNode, bTopLevelPOUPool);

                // On the first fill only, application objects are queued for collapse so they
                // start closed.
                if(typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
                    if(bInitDone == false)
                        _arCollapsedNodes.Add(child.DevPath);
            }

            // Reloads the stub for the parent node itself, because metaObj currently holds the
            // last child visited.
            metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, node.ObjectGuid);
            // A module instance gets one composer node per declared I/O, in declaration order.
            if (typeof(IModuleInstanceObject).IsAssignableFrom(metaObj.ObjectType))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
                IModuleInstanceObject modInstObj = metaObject.Object as IModuleInstanceObject;
                IModule module = modInstObj.MetaData;
                if (module != null && module.Ios != null)
                {
                    foreach (IModuleIoDecl ioDecl in module.Ios)
                    {
                        AddComposerIONode(ObjectNode, node, ioDecl, bTopLevelPOUPool);
                    }
                }
            }
            // An explicit connector contributes its host parameter set under its connector id. A
            // device contributes its own parameter set with a null connector, then each
            // connector's host parameters under that connector's id.
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
                if (metaObject.Object is IExplicitConnector)
                {
                    IExplicitConnector explicitConnector = metaObject.Object as IExplicitConnector;
                    RefillIo(node, explicitConnector.HostParameterSet, ObjectNode, explicitConnector.ConnectorId);
                }

                if (metaObject.Object is IDeviceObject)
                {
                    IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
                    RefillIo(node, deviceObject.DeviceParameterSet, ObjectNode, null);
                    foreach (IConnector connector in deviceObject.Connectors)
                    {
                        RefillIo(node, connector.HostParameterSet, ObjectNode, connector.ConnectorId);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the root node for the project. Its BeginUpdate/EndUpdate pair nests inside the
        /// one RefillTree holds.
        /// </summary>
        public TopLevelNode AddTopNode()
        {
            TopLevelNode node = null;
            try
            {
                _view.BeginUpdate();
                node = new TopLevelNode(_nProjectHandle);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }
            return node;
        }

        /// <summary>
        /// Creates an object node for a structured-view entry and registers it by DevPath. The
        /// insert event carries the index the parent reports for the new child.
        /// </summary>
        private ObjectNode AddMappingChildNode(TreeNode parentNode, ISVNode node)
        {
            ObjectNode child = null;
            try
            {
                _view.BeginUpdate();
                child = new ObjectNode(this, parentNode, node);
                _DevPath2Node[child.DevPath] = child; // #1712
                RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(child), child));
            }
            finally
            {
                _view.EndUpdate();
            }
            return child;
        }

        /// <summary>
        /// Same pattern as AddMappingChildNode, for a single data element of a channel parameter.
        /// </summary>
        private DataElementNode AddIONode(TreeNode parentNode, ISVNode node, IParameter param, IDataElement dataElement, int? nConnector)
        {
            DataElementNode child = null;
            try
            {
                _view.BeginUpdate();
                child = new DataElementNode(this, parentNode, node, param, dataElement, nConnector);
                _DevPath2Node[child.DevPath] = child; // #1712
                RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(child), child));
            }
            finally
            {
                _view.EndUpdate();
            }
            return child;
        }

        /// <summary>
        /// Direction flags come from the declaration: Input sets IsInput and Output sets IsOutput,
        /// while any other direction leaves both false.
        /// </summary>
        private ComposerNode AddComposerIONode(TreeNode parentNode, ISVNode node, IModuleIoDecl ioDecl, bool bTopLevelPOUPool)
        {
            ComposerNode child = null;
            try
            {
                _view.BeginUpdate();
                child = new ComposerNode(this, parentNode, node, ioDecl);
                child.IsInput = (ioDecl.Dir == EModuleIo.Input);
                child.IsOutput = (ioDecl.Dir == EModuleIo.Output);
                child.TopLevelPOUPool = bTopLevelPOUPool;
                _DevPath2Node[child.DevPath] = child;
                RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(child), child));
            }
            finally
            {
                _view.EndUpdate();
            }
            return child;
        }

        /// <summary>
        /// Only parameters whose channel type is not None become nodes. Input channels are marked
        /// as inputs and every other channel type as outputs.
        /// </summary>
        private void RefillIo(ISVNode node, IParameterSet paramset, TreeNode parentNode, int? nConnector)
        {
            foreach (IParameter param in paramset)
            {
                if (param.ChannelType != ChannelType.None)
                {
                    RefillDataElements(node, param, param, parentNode, param.ChannelType == ChannelType.Input, nConnector);
                }
            }
        }

        /// <summary>
        /// The top call passes the parameter as both param and data element. Each sub-element
        /// becomes a child of the node just created and inherits its direction and connector id, to
        /// any depth.
        /// </summary>
        private void RefillDataElements(ISVNode node, IParameter param, IDataElement dataElement, TreeNode parentNode, bool bIsInput, int? nConnector)
        {
            DataElementNode child = AddIONode(parentNode, node, param, dataElement, nConnector);

            child.IsInput  = bIsInput;
            child.IsOutput = !bIsInput;

            if (dataElement.HasSubElements)
            {
                foreach (IDataElement subElement in dataElement.SubElements)
                {
                    RefillDataElements(node, param, subElement, child, bIsInput, nConnector);
                }
            }
        }

        /// <summary>
        /// Returns true at the first parameter that has a channel type; an empty set gives false.
        /// </summary>
        private bool CheckIOMapping(IParameterSet paramSet)
        {
            foreach (IParameter param in paramSet)
            {
                if (param.ChannelType != ChannelType.None)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Depth-first with short-circuit: true as soon as this node, or any descendant, is a
        /// module instance whose module declares one or more I/Os.
        /// </summary>
        private bool CheckComposerMappingNode(ISVNode node)
        {
            IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (typeof(IModuleInstanceObject).IsAssignableFrom(metaObj.ObjectType))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
                IModuleInstanceObject modInstObj = metaObject.Object as IModuleInstanceObject;
                IModule module = modInstObj.MetaData;
                if (module != null && module.Ios != null && module.Ios.Count > 0)
                    return true;
            }
            foreach (ISVNode childNode in node.Children)
            {
                if (CheckComposerMappingNode(childNode))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Depth-first with short-circuit: true as soon as this node, or any descendant, is a
        /// device or explicit connector with at least one channel parameter in any of its parameter
        /// sets.
        /// </summary>
        private bool CheckIOMappingNode(ISVNode node)
        {
            IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
                if (metaObject.Object is IExplicitConnector)
                {
                    IExplicitConnector explicitConnector = metaObject.Object as IExplicitConnector;
                    if (CheckIOMapping(explicitConnector.HostParameterSet))
                    {
                        return true;
                    }
                }

                if (metaObject.Object is IDeviceObject)
                {
                    IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
                    if (CheckIOMapping(deviceObject.DeviceParameterSet))
                    {
                        return true;
                    }
                    foreach (IConnector connector in deviceObject.Connectors)
                    {
                        if (CheckIOMapping(connector.HostParameterSet))
                        {
                            return true;
                        }
                    }
                }
            }

            foreach (ISVNode childNode in node.Children)
            {
                if (CheckIOMappingNode(childNode))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each selected row backed by an object, opens the default editor chosen by the
        /// object's type and embedded types. The top node is skipped because its guid is empty.
        /// </summary>
        public void OpenEditor(SelectedTreeTableViewNodeCollection nodes)
        {
            foreach (TreeTableViewNode node in nodes)
            {
                TreeNode tNode = node.View.GetModelNode(node) as TreeNode;
                if (tNode != null && Guid.Empty != tNode.ObjectGuid)
                {
                    IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(tNode.ProjectHandle, tNode.ObjectGuid);
                    Type type = metaObj.ObjectType;
                    Type[] subTypes = metaObj.EmbeddedObjectTypes;
                    Guid viewFactoryGuid = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, subTypes);
                    SystemInstances.Engine.Frame.OpenEditorView(metaObj, viewFactoryGuid, null);
                }
            }
        }
	}

    /// <summary>
    /// Orders sibling nodes in this sequence. Non-object nodes, or nodes without a guid, compare
    /// equal. Siblings of a parent with ordered sub-objects keep index order regardless of
    /// direction. Top-level objects sort by name. Otherwise nodes sort by type name, then embedded
    /// type names, then original name. Direction is applied at the name and type steps.
    /// </summary>
    class ObjectComparer : IComparer
    {
        // default to sort by type
        private bool _bSortByType = true;

        ///<summary>Sort mode Type/Name</summary>
        public bool SortByType
        {
            get { return _bSortByType; }
            set { _bSortByType = value; }
        }

        // default to sort ascending
        private bool _bSortAscending = true;
        ///<summary>The sort order</summary>
        public bool SortAscending
        {
            get { return _bSortAscending; }
            set { _bSortAscending = value; }
        }

        /// <summary>
        /// Stays -1 until RefillTree sets it, which happens before any Sort call.
        /// </summary>
        private int _nProjectHandle = -1;
        ///<summary>The project handle</summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
            set { _nProjectHandle = value; }
        }

        public int Compare(object x, object y)
        {
            TreeNode n1 = x as TreeNode;
            TreeNode n2 = y as TreeNode;

            int nRes = 0;

            if ((n1 is ObjectNode) && (n2 is ObjectNode))
            {
                ObjectNode on1 = n1 as ObjectNode;
                ObjectNode on2 = n2 as ObjectNode;

                if ((on1.ObjectGuid == Guid.Empty) || (on2.ObjectGuid == Guid.Empty))
                    return 0;

                IMetaObjectStub metaObj1 = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, on1.ObjectGuid);
                IMetaObjectStub metaObj2 = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, on2.ObjectGuid);

                // The index difference ignores SortAscending. For example, indexes 3 and 1 give 2,
                // so the first node goes after the second.
                if (metaObj1.ParentObjectGuid != Guid.Empty && metaObj1.ParentObjectGuid == metaObj2.ParentObjectGuid)
                {
                    IMetaObjectStub mos = (metaObj1.ParentObjectGuid != Guid.Empty) ?
                             SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, metaObj1.ParentObjectGuid) : null;

                    if (mos.OrderedSubObjects)
                        return metaObj1.Index - metaObj2.Index;
                }

                // Top-level objects compare by displayed name, ignoring case, and return at once.
                if (metaObj1.ParentObjectGuid == Guid.Empty && metaObj2.ParentObjectGuid == Guid.Empty)
                {
                    nRes = String.Compare(metaObj1.Name, metaObj2.Name, StringComparison.OrdinalIgnoreCase);
                    return _bSortAscending ? nRes : -nRes;
                }

                if (_bSortByType == true)
                {
                    Type t1 = on1.ObjectType, t2 = on2.ObjectType;
                    nRes = String.Compare(t1.Name, t2.Name, StringComparison.OrdinalIgnoreCase);

                    if (nRes == 0)
                    {
                        Type[] subTypes1 = on1.EmbeddedObjectTypes;
                        Type[] subTypes2 = on2.EmbeddedObjectTypes;

                        int i = 0;
                        // Compares embedded types position by position, and a list that runs out
                        // first sorts earlier. For example, [A] vs [A,B] reaches i=1 with st1 null
                        // and st2 B, giving -1.
                        while (true)
                        {
                            Type st1 = null, st2 = null;

                            if (null != subTypes1 && i < subTypes1.Length)
                            {
                                st1 = subTypes1[i];
                            }
                            if (null != subTypes2 && i < subTypes2.Length)
                            {
                                st2 = subTypes2[i];
                            }
                            if (null == st1 && null == st2)
                            {
                                // Both Object types and subtypes are equal
                                break;
                            }
                            else if ((null != st1) && (null != st2))
                            {
                                nRes = String.Compare(st1.Name, st2.Name, StringComparison.OrdinalIgnoreCase);
                            }
                            else if ((null == st1) && (null != st2))
                            {
                                nRes = -1;
                            }
                            else if ((null != st1) && (null == st2))
                            {
                                nRes = 1;
                            }

                            if (0 != nRes)
                            {
                                break;
                            }
                            i++;
                        }
                    }
                }

                // A full tie on type falls back to the original name, ignoring case.
                if (nRes == 0) // if equal, sort by original name
                {
                    nRes = String.Compare(on1.OrgName, on2.OrgName, StringComparison.OrdinalIgnoreCase);
                }
            }

            return _bSortAscending ? nRes : -nRes;

        }
    }
}
