/*
 * Keeps each controller's device application in line with the project tree of the primary project.
 * When a project becomes primary, the class subscribes to its project structure. Copy, insert and
 * move changes then trigger a resync of every top-level device node. For devices that use the
 * device application structure, task configurations outside the device application get the
 * bus-cycle external events and the device application's tasks as parent tasks. The same resync
 * clears these entries on devices that don't use that structure. Application objects placed
 * outside the device application are moved under it, and `_inChange` makes the handler ignore the
 * structure changes that these moves and edits cause.
 */
namespace PELTELOR.ElreVia.ApplicationObject
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.OnlineCommands;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.Utilities;
    using System.Windows.Forms;

    [TypeGuid("{015A25DF-6FFF-4595-9CA2-22F36C802BB0}")]
    [SystemInterface("_3S.ElreVia.ApplicationObject.DeviceApplicationProjectStructureSynchronizer")]
    public partial class DeviceApplicationProjectStructureSynchronizer : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Identifies the structured view whose nodes `MoveNode` moves; only the GUID is compared
        /// here, not the view's contents.
        /// </summary>
        private readonly Guid STRUCTURED_VIEW_DEVICES_GUID = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>
        /// Project structure of the current primary project; null until a project becomes primary,
        /// and both resync methods do nothing while it is null.
        /// </summary>
        private IProjectStructure _projectStructure = null;
        /// <summary>
        /// Reentrancy flag set while this class moves nodes or rewrites task configurations, so
        /// `OnProjectStructureChanged` and `UpdateNode` skip the changes that this class itself
        /// causes.
        /// </summary>
        private bool _inChange = false;

        #region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            // From here on, every primary-project switch re-targets `_projectStructure` through
            // `OnPrimaryProjectSwitched`.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        #endregion

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Detaches only if the tracked structure belongs to the old project; otherwise the
            // handler and field are left as they are.
            if (oldProject != null && _projectStructure != null && oldProject.Handle == _projectStructure.ProjectHandle)
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }

            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                _projectStructure.Changed += OnProjectStructureChanged;

                // Brings the external events of the newly opened project in line immediately,
                // before any structure change arrives.
                ResyncExternalEvents();
            }
        }

        #region helpers to find relevant nodes in project structure

        /// <summary>
        /// Depth-first pre-order walk: the start node is yielded only when `includeCurrent` is
        /// true, but every descendant is tested because the recursion always passes true; with the
        /// default, callers get matches strictly below the node.
        /// </summary>
        private IEnumerable<IPSNode> EnumerateNodesOfType<T>(IPSNode node, bool includeCurrent = false)
        {
            if (includeCurrent && typeof(T).IsAssignableFrom(node.ObjectType))
                yield return node;

            foreach (IPSNode child in node.GetNodes())
            {
                foreach (IPSNode childNode in EnumerateNodesOfType<T>(child, true))
                    yield return childNode;
            }
        }

        /// <summary>
        /// Walks upward from `referenceNode` itself through its parents and returns the first node
        /// whose type matches, so the nearest match wins, not the outermost; returns null if no
        /// ancestor matches.
        /// </summary>
        private IPSNode FindTopLevelPSNodeOfType<T>(IPSNode referenceNode)
        {
            for (IPSNode node = referenceNode; node != null; node = node.ParentNode)
                if (typeof(T).IsAssignableFrom(node.ObjectType))
                    return node;
            return null;
        }

        /// <summary>
        /// Depth-first search of descendants only (`referenceNode` itself is never tested); each
        /// child is checked before its subtree, and the first match found is returned, or null.
        /// </summary>
        private IPSNode GetChildOfTypeRecursive<T>(IPSNode referenceNode)
        {
            foreach (IPSNode child in referenceNode.GetNodes())
            {
                if (typeof(T).IsAssignableFrom(child.ObjectType))
                    return child;

                IPSNode childSuccess = GetChildOfTypeRecursive<T>(child);
                if (childSuccess != null)
                    return childSuccess;
            }
            return null;
        }

        private void MoveNode(IPSNode nodeToMove, IPSNode newParent, int index = -1)
        {
            // The undo manager is fetched before the move, so the move's undo entry can be dropped
            // afterwards.
            IUndoManager3 undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nodeToMove.ProjectHandle) as IUndoManager3;
            try
            {
                IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(nodeToMove.ProjectHandle, STRUCTURED_VIEW_DEVICES_GUID);
                ISVNode node = structuredView.GetNode(nodeToMove.ObjectGuid);
                ISVNode parent = structuredView.GetNode(newParent.ObjectGuid);

                // The move goes through the devices structured view, looked up by object GUID for
                // both the node and its new parent.
                node.MoveObject(parent, index);
            }
            catch
            {
                // On failure the undo manager is cleared so the finally block removes no undo
                // action, and the exception is rethrown.
                undoMgr = null;
                throw;
            }
            finally
            {
                // After a successful move the last undo action is removed, so the automatic move
                // does not appear as a step the user can undo; nothing is removed if the manager
                // is not an `IUndoManager3`.
                if (undoMgr != null && undoMgr.CanUndo)
                    undoMgr.RemoveLastAction();
            }
        }

        private void UpdateNode(IPSChange change)
        {
            // Setting the flag before `MoveNode` makes the structure-change events caused by the
            // move fall through the guard in `OnProjectStructureChanged`.
            if (_inChange)
                return;
            _inChange = true;

            IPSNode node = change.AffectedNode;

            try
            {
                // first of all, if type of node changed to device application, we don't have to process further
                bool nodeIsDA = typeof(IDeviceApplication).IsAssignableFrom(node.ObjectType);
                if (nodeIsDA)
                    return;

                bool nodeParentIsDA = node.ParentNode != null && typeof(IDeviceApplication).IsAssignableFrom(node.ParentNode.ObjectType);
                // Only application objects that do not sit directly under a device application are
                // moved; the target is the first device application found below the nearest
                // enclosing device object.
                if (!nodeIsDA && typeof(IApplicationObject).IsAssignableFrom(node.ObjectType) && !nodeParentIsDA && !nodeParentIsDA)
                {
                    // add to device application
                    IPSNode deviceAppNode = GetDeviceAppNode(node);
                    MoveNode(node, deviceAppNode);
                }
            }
            finally
            {
                _inChange = false;
            }
        }
        #endregion

        #region event handling

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs args)
        {
            if (_inChange)
                return;

            bool needRefillNavigator = false;
            bool needResyncExternalEvents = false;
            foreach (IPSChange change in args.Changes)
            {
                IPSNode node = change.AffectedNode;
                // Only copy, insert and move actions with a non-null node are considered; all
                // other change kinds are skipped.
                if (node == null || (change.Action != PSChangeAction.Copied && change.Action != PSChangeAction.Inserted && change.Action != PSChangeAction.Moved))
                    continue;

                // Changes whose object no longer exists are skipped; any remaining change triggers
                // a full resync after the loop, whether or not it concerns device-application
                // structure.
                if (!APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
                    continue;
                needResyncExternalEvents = true;

                // Only objects that `Common.IsDeviceAppStructure` accepts are relocated, and only
                // these cause the devices navigator to be refilled.
                if (!Common.IsDeviceAppStructure(APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid)))
                    continue;

                UpdateNode(change);
                needRefillNavigator = true;
            }
            // Both resyncs run once per event batch, after all changes are processed, rather than
            // once per change.
            if (needResyncExternalEvents)
            {
                ResyncExternalEvents();
                ResyncParentTasks();
            }
            if (needRefillNavigator)
                Common.RefillNavigator(Common.STRUCTURED_VIEW_DEVICES_GUID);
        }

        private IPSNode GetDeviceAppNode(IPSNode referenceNode)
        {
            IPSNode deviceNode = GetDeviceNode(referenceNode);
            return GetChildOfTypeRecursive<IDeviceApplication>(deviceNode);
        }

        private IPSNode GetDeviceNode(IPSNode referenceNode)
        {
            return FindTopLevelPSNodeOfType<IDeviceObject>(referenceNode);
        }

        private IPSNode GetImmediateChildOfType<T>(IPSNode referenceNode)
        {
            foreach (IPSNode child in referenceNode.GetNodes())
            {
                if (typeof(T).IsAssignableFrom(child.ObjectType))
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Returns the upper-cased name of the device's bus task, or null if the device is not an
        /// `IDeviceObject16`, has no bus task GUID, or the task object does not exist; the returned
        /// priority is ignored.
        /// </summary>
        private static string GetBusCylceTaskName(IPSNode deviceNode)
        {
            if (typeof(IDeviceObject16).IsAssignableFrom(deviceNode.ObjectType))
            {
                IDeviceObject16 deviceObject = deviceNode.GetObject(false) as IDeviceObject16;
                if (deviceObject != null)
                {
                    long prio;
                    Guid guidBusTask = deviceObject.GetBusTask(out prio);
                    if (guidBusTask != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(deviceNode.ProjectHandle, guidBusTask))
                    {
                        IMetaObjectStub busTaskStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceNode.ProjectHandle, guidBusTask);
                        if (busTaskStub != null)
                            return busTaskStub.Name.ToUpperInvariant() /*task name is case insensitive*/;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True if any function-block instance with a non-empty variable name has a cyclic call on
        /// "#buscycletask" or "#userdeftask", or if the driver info asks for a bus cycle directly
        /// or before read.
        /// </summary>
        private bool NeedsBusCylce(IDriverInfo info)
        {
            foreach (IRequiredLib requiredLib in info.RequiredLibs)
                foreach (IFbInstance fb in requiredLib.FbInstances)
                {
                    if (fb.Instance.Variable == "")
                        continue;
                    foreach (ICyclicCall cyclicCall in fb.CyclicCalls)
                        if (cyclicCall.Task == "#buscycletask" || cyclicCall.Task == "#userdeftask")
                            return true;
                }

            if (info.NeedsBusCycle)
                return true;

            IDriverInfo8 info8 = info as IDriverInfo8;
            if (info8 != null && info8.NeedsBusCycleBeforeRead)
                return true;

            return false;
        }

        /// <summary>
        /// Appended to the bus task name to form an event name; for example, a bus task named
        /// "MainTask" gives "MAINTASK_BusCycleExternalEvent". `UpdateExternalEvents` also uses this
        /// suffix, case-insensitively, to tell which registered events it owns.
        /// </summary>
        internal const string SUFFIX_DEVICEAPPLICATIONEXTERNALEVENT = "_BusCycleExternalEvent";

        /// <summary>
        /// Visits the PLC node and every device below it, and yields one event name for each driver
        /// info that needs a bus cycle on a device with a bus task. The sequence is not
        /// de-duplicated, so the same name can appear more than once.
        /// </summary>
        private IEnumerable<string> EnumerateExternalEvents(IPSNode plcNode)
        {
            foreach (IPSNode deviceNode in EnumerateNodesOfType<IDeviceObject>(plcNode, true))
            {
                foreach (IDriverInfo info in EnumerateDriverInfos(deviceNode))
                {
                    if (!NeedsBusCylce(info))
                        continue;
                    string taskName = GetBusCylceTaskName(deviceNode);
                    if (taskName == null)
                        continue;
                    string eventName = string.Format("{0}{1}", taskName, SUFFIX_DEVICEAPPLICATIONEXTERNALEVENT);
                    yield return eventName;
                }
            }
        }

        /// <summary>
        /// Enumerates all task configurations below the PLC node that are not part of a device application.
        /// </summary>
        private IEnumerable<IPSNode> EnumerateNonDeviceAppTaskConfigs(IPSNode plcNode)
        {
            // Task configurations are searched below `plcNode` only; the nearest enclosing
            // application decides whether a configuration belongs to a device application.
            foreach (IPSNode taskConfigNode in EnumerateNodesOfType<ITaskConfigObject5>(plcNode, false))
            {
                IPSNode appTopLevelNode = FindTopLevelPSNodeOfType<IApplicationObject>(taskConfigNode);
                if (typeof(IDeviceApplication).IsAssignableFrom(appTopLevelNode.ObjectType))
                    // default events are already registered for DA!
                    continue;
                yield return taskConfigNode;
            }
        }

        /// <summary>
        /// Finds the first task configuration below `plcNode` that lies in a device application,
        /// sets the out GUID to that application, and returns the task nodes below that
        /// configuration. If there is none, it returns null and leaves the GUID empty. The returned
        /// sequence is lazy and is re-walked on each enumeration.
        /// </summary>
        private IEnumerable<IPSNode> EnumerateParentTasks(IPSNode plcNode, out Guid guidDeviceApplication)
        {
            IEnumerable<IPSNode> nodes = EnumerateNodesOfType<ITaskConfigObject6>(plcNode);
            guidDeviceApplication = Guid.Empty;
            foreach (IPSNode node in nodes)
            {
                IPSNode appNode = FindTopLevelPSNodeOfType<IApplicationObject>(node);
                if (typeof(IDeviceApplication).IsAssignableFrom(appNode.ObjectType))
                {
                    guidDeviceApplication = appNode.ObjectGuid;
                    return EnumerateNodesOfType<ITaskObject4>(node);
                }
            }
            return null;
        }

        private void DeregisterExternalEvents(IPSNode plcNode)
        {
            // Passing no event list removes every suffixed event from each task configuration
            // outside a device application.
            foreach (IPSNode taskConfigNode in EnumerateNonDeviceAppTaskConfigs(plcNode))
            {
                UpdateExternalEvents(taskConfigNode);
            }
        }

        /// <summary>
        /// A null event list means "register none". Only events whose upper-cased name contains the
        /// suffix are treated as owned; other external events are never removed.
        /// </summary>
        private void UpdateExternalEvents(IPSNode taskConfigNode, string[] eventsToRegister = null)
        {
            if (eventsToRegister == null)
                eventsToRegister = new string[0];

            IMetaObject obj = null;
            bool objChanged = false;
            try
            {
                // Set before reading, so the object change written in the finally block is not
                // handled as a structure change of its own.
                _inChange = true;

                ITaskConfigObject5 old = APEnvironment.ObjectMgr.GetObjectToRead(taskConfigNode.ProjectHandle, taskConfigNode.ObjectGuid).Object as ITaskConfigObject5;
                if (old != null)
                {
                    // The target's maximum external-event count caps how many events are added
                    // below.
                    int maxEventCount = ((ITaskConfigObject2)old).GetITargetTaskInfo().MaxExternalEvents;
                    LList<string> registeredExternalEvents = new LList<string>();
                    if (old.ExternalEvents != null)
                        foreach (string s in old.ExternalEvents)
                        {
                            string upper = s.ToUpperInvariant();
                            if (upper.Contains(SUFFIX_DEVICEAPPLICATIONEXTERNALEVENT.ToUpperInvariant()))
                                registeredExternalEvents.Add(upper);
                        }
                    string[] oldEvents = registeredExternalEvents.ToArray();

                    // Nothing is written when both lists are empty, or when they match element by
                    // element ignoring case. Order still matters, so a reordered list causes a
                    // rewrite.
                    if (eventsToRegister.Length != 0 || oldEvents.Length != 0)
                        // check if something changed
                        if (!eventsToRegister.SequenceEqual(oldEvents, StringComparer.InvariantCultureIgnoreCase))
                        {
                            obj = APEnvironment.ObjectMgr.GetObjectToModify(taskConfigNode.ProjectHandle, taskConfigNode.ObjectGuid);
                            ITaskConfigObject5 draft = obj.Object as ITaskConfigObject5;
                            Debug.Assert(draft != null);

                            // All previously owned events are removed before the new list is
                            // added, so the draft ends up holding exactly the new list, up to the
                            // cap.
                            for (int i = 0; i < oldEvents.Length; i++)
                                draft.RemoveExternalEvent(oldEvents[i]);

                            // For example, with five names to register and a target maximum of 2,
                            // only the first two names are added.
                            int eventCountToRegister = Math.Min(eventsToRegister.Length, maxEventCount);
                            for (int i = 0; i < eventCountToRegister; i++)
                                draft.AddExternalEvent(eventsToRegister[i]);

                            objChanged = true;
                        }
                }
            }
            finally
            {
                // The object is written back only if it was opened for modification; `objChanged`
                // says whether it was actually altered.
                if (obj != null)
                    APEnvironment.ObjectMgr.SetObject(obj, objChanged);
                // The flag is reset unconditionally, even if it was already set when this method
                // started.
                _inChange = false;
            }
        }

        /// <summary>
        /// Mirrors `UpdateExternalEvents` for parent tasks: a null array means "none", and the task
        /// configuration is rewritten only when its GUID list differs.
        /// </summary>
        private void UpdateParentTasks(IPSNode taskConfigNode, IPSNode[] parentTasks, Guid guidApplication)
        {
            if (parentTasks == null)
                parentTasks = new IPSNode[0];

            IMetaObject obj = null;
            bool objChanged = false;
            try
            {
                _inChange = true;

                ITaskConfigObject6 old = APEnvironment.ObjectMgr.GetObjectToRead(taskConfigNode.ProjectHandle, taskConfigNode.ObjectGuid).Object as ITaskConfigObject6;
                if (old != null)
                {
                    IList<Guid> oldParentTasks = old.ParentTasks;
                    // When both the new and stored lists are empty, the object is not opened at
                    // all.
                    if (parentTasks.Length != 0 || oldParentTasks.Count != 0)
                    {
                        Guid[] guidsToRegister = parentTasks == null ? new Guid[0] : parentTasks.Select(e => e.ObjectGuid).ToArray();

                        // check if something changed
                        if (!guidsToRegister.SequenceEqual(oldParentTasks))
                        {
                            obj = APEnvironment.ObjectMgr.GetObjectToModify(taskConfigNode.ProjectHandle, taskConfigNode.ObjectGuid);
                            ITaskConfigObject6 draft = obj.Object as ITaskConfigObject6;
                            Debug.Assert(draft != null);

                            // All existing parent tasks are dropped first, then the new GUIDs are
                            // registered with the owning application's GUID.
                            draft.UnregisterParentTasks();
                            draft.RegisterParentTasks(guidsToRegister, guidApplication);

                            objChanged = true;
                        }
                    }
                }
            }
            finally
            {
                if (obj != null)
                    APEnvironment.ObjectMgr.SetObject(obj, objChanged);
                _inChange = false;
            }
        }

        private void DeregisterAllParentTasks(IPSNode plcNode)
        {
            foreach (IPSNode taskConfigNode in EnumerateNonDeviceAppTaskConfigs(plcNode))
            {
                // An empty GUID list and `Guid.Empty` clear the parent tasks of each configuration
                // outside a device application.
                UpdateParentTasks(taskConfigNode, null, Guid.Empty);
            }
        }

        private void ResyncParentTasks()
        {
            if (_projectStructure == null)
                return;
            // Only device nodes among the structure's `GetNodes()` result are examined, and
            // devices that are not `IDeviceObject15` are skipped.
            foreach (IPSNode plcNode in _projectStructure.GetNodes().Where(node => typeof(IDeviceObject).IsAssignableFrom(node.ObjectType)))
            {
                IDeviceObject15 deviceObj = plcNode.GetObject(false) as IDeviceObject15;
                if (deviceObj == null)
                    continue;

                if (!deviceObj.UseDeviceApplicationStructure)
                {
                    // delete registered parent tasks
                    DeregisterAllParentTasks(plcNode);
                }
                else
                {
                    // register the tasks of the device application as parent tasks
                    Guid guidApplication;
                    IEnumerable<IPSNode> parentTasks = EnumerateParentTasks(plcNode, out guidApplication);
                    IEnumerable<IPSNode> nodes = EnumerateNodesOfType<ITaskConfigObject5>(plcNode);
                    // Without a task configuration inside a device application, this device's task
                    // configurations are left untouched.
                    if (parentTasks != null)
                        foreach (IPSNode taskConfigNode in nodes)
                        {
                            IPSNode appTopLevelNode = FindTopLevelPSNodeOfType<IApplicationObject>(taskConfigNode);
                            if (typeof(IDeviceApplication).IsAssignableFrom(appTopLevelNode.ObjectType))
                            {
                                // Task configurations inside the device application get no parent
                                // tasks; the others get the device application's tasks,
                                // re-enumerated for each configuration.
                                UpdateParentTasks(taskConfigNode, null, Guid.Empty);
                            }
                            else
                            {
                                UpdateParentTasks(taskConfigNode, parentTasks.ToArray(), guidApplication);
                            }
                        }
                }
            }
        }

        private void ResyncExternalEvents()
        {
            if (_projectStructure == null)
                return;
            // Same device selection as `ResyncParentTasks`; the event list is recomputed per
            // device from the lazy `EnumerateExternalEvents` sequence.
            foreach (IPSNode plcNode in _projectStructure.GetNodes().Where(node => typeof(IDeviceObject).IsAssignableFrom(node.ObjectType)))
            {
                IDeviceObject15 deviceObj = plcNode.GetObject(false) as IDeviceObject15;
                if (deviceObj == null)
                    continue;

                if (!deviceObj.UseDeviceApplicationStructure)
                {
                    // delete registered events
                    DeregisterExternalEvents(plcNode);
                }
                else
                {
                    // register according to external events
                    IEnumerable<string> eventNames = EnumerateExternalEvents(plcNode);
                    IEnumerable<IPSNode> taskConfigNodes = EnumerateNodesOfType<ITaskConfigObject5>(plcNode);
                    foreach (IPSNode taskConfigNode in taskConfigNodes)
                    {
                        IPSNode appTopLevelNode = FindTopLevelPSNodeOfType<IApplicationObject>(taskConfigNode);
                        if (typeof(IDeviceApplication).IsAssignableFrom(appTopLevelNode.ObjectType))
                        {
                            // Task configurations inside the device application have their
                            // suffixed events cleared, while every other configuration under the
                            // device receives the full event list.
                            UpdateExternalEvents(taskConfigNode);
                        }
                        else
                        {
                            UpdateExternalEvents(taskConfigNode, eventNames.ToArray());
                        }
                    }
                }
            }
        }

        #endregion
    }
}
