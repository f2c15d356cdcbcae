/*
 * Keeps alarm configuration objects consistent with the rest of the project by reacting to object
 * manager, project structure, online, compile and compiler-version events.
 * OnAllSystemInstancesAvailable subscribes most handlers, and the project structure Changed
 * handler is attached when the primary project switches. Structure changes run through
 * ProjectStructure_OnProjectChanged, which regenerates GUIDs of pasted objects, adds default
 * children and a task for new alarm configurations, and then sends each change to an add, modify
 * or remove helper. Those helpers assign internal IDs, repair alarm class and text list references
 * in sibling alarm groups, and store the owning alarm configuration again so it counts as changed.
 * Compiler upgrades migrate alarm groups, and downloads and boot application builds are forwarded
 * to the database file alarm storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;

using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;



namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    #region Event listener class

    /// <summary>
    /// Event listener class for alarm configuration objects
    /// </summary>

    [TypeGuid("{B49FD863-4A50-4526-ABC9-EF06BCB54677}")]
    [SystemInterface("PELTELOR.ElreVia.AlarmConfigurationObjects.EventListener")]
    public class EventListener : IProjectStructureEventListenerManager, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// POU name shared by AddAlarmManagerLibraryAndTask, which adds a task calling it, and
        /// ObjectMgr_ObjectRemoved, which removes it again when an alarm configuration is deleted;
        /// both places must use the same string.
        /// </summary>
        private static String POU_TO_CALL_IN_TASK = "AlarmManager.Alarm_Prg";
        /// <summary>
        /// Starts true and is exposed through EnableProjectStructureEvents. ObjectMgr_ObjectRemoved
        /// reads this field directly to decide whether the alarm POU is removed from the task
        /// configuration.
        /// </summary>
        bool _bEnableProjectStructureEvents = true;
        /// <summary>
        /// Project structure whose Changed event is currently subscribed, or null when none is
        /// held; OnEngine_PrimaryProjectSwitched is the only place that sets or clears it.
        /// </summary>
        IProjectStructure _projectStructure = null;

        /// <summary>
        /// Initialization of the events
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // ObjectAdding fires before the object is stored, so CreateOrInvalidateTextlist can
            // still set the text list reference on a new alarm group; ObjectAdded and
            // ObjectRemoved fire afterwards. Nothing in this class unsubscribes these handlers.
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectMgr_ObjectAdding);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);

            // The download handler forwards to the database file alarm storage, and the boot
            // application handler writes a local alarm storage file next to the generated boot
            // application.
            APEnvironment.OnlineMgr.DuringApplicationDownload += new DuringApplicationDownloadEventHandler(OnOnlineMgr_DuringApplicationDownload);
            APEnvironment.OnlineMgr.AfterOfflineBootApplication += new AfterOfflineBootApplicationEventHandler(OnOnlineMgr_AfterOfflineBootapplication);
            // The project structure Changed subscription is not made here; it depends on a project
            // being current and is attached in OnEngine_PrimaryProjectSwitched.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched +=new PrimaryProjectSwitchedEventHandler(OnEngine_PrimaryProjectSwitched);
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += new CompilerVersionChangedEventHandler(OnCompilerVersionChanged);
            APEnvironment.CompilerVersionMgr.CompilerVersionChanging += new CompilerVersionChangingEventHandler(OnCompilerVersionChanging);
            APEnvironment.LanguageModelMgr.BeforeCompile += OnLanguageModelMgr_BeforeCompile;
        }

        /// <summary>
        /// Only when the compiler version flag GE_V35_8 is set, regenerates the language model of
        /// the alarm configuration below the application being compiled. Only the first
        /// configuration found is used, and nothing happens unless it is the concrete
        /// AlarmConfigurationObject class.
        /// </summary>
        private void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            
                if (CodeGeneration.CompilerVersions.GE_V35_8)
                {                
                    // The assert only checks debug builds; in a release build a null primary
                    // project throws at the Handle access below.
                    System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
                    Guid GUID_NULL = Guid.Empty;

                    // An empty application GUID means the compile is not tied to one application,
                    // so there is no alarm configuration to search below.
                    if (!GUID_NULL .Equals(e.ApplicationGuid))
                    {
                        int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                        
                        List<IObject> alarmconfigObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmConfigurationObject), e.ApplicationGuid);

                        if (0 < alarmconfigObjects.Count)
                        {                            
                            AlarmConfigurationObject alarmconfigObject = alarmconfigObjects[0] as AlarmConfigurationObject;

                            if (alarmconfigObject != null)
                            {                                    
                               alarmconfigObject.PutLanguageModel();
                            }
                        }
                    }

            
                }
        }


        /// <summary>
        /// Runs before the compiler version is switched, giving the storage profile updater of the
        /// primary project a chance to upgrade what the new version needs; the arguments are passed
        /// through unchanged.
        /// </summary>
        private void OnCompilerVersionChanging(object sender, CompilerVersionChangingEventArgs args)
        {
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
            var storageProfileUpdater = new StorageProfileUpdater(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            storageProfileUpdater.TryUpgradeIfNecessary(args);
        }


        /// <summary>
        /// Actions to take, if the compiler is changed
        /// </summary>        
        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            #region Support new compiler - AlarmGroups must change 
            var newCompilerVersion = new Version(3, 5, 1, 0);
            if (args.NewCompilerVersion >= newCompilerVersion && args.PreviousCompilerVersion < newCompilerVersion)
            {
                // Applied to every alarm group that can be opened for modification; a warning
                // naming the group is logged only when DistributeInternalAlarmIDs reports that it
                // changed something.
                Action<AlarmGroupObject> distributeInternalAlarmIDs = (ago) =>
                {
                    if (ago.DistributeInternalAlarmIDs())
                    {
                        string warningText = String.Format(global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmInternalIds_Ambiguity_Resolved, ago.MetaObject.Name);
                        AddAlarmGroupObjectWarning(warningText, ago);
                    }
                };

                // Evaluated only for groups that could not be opened for modification; such a
                // group gets a warning when it still holds ambiguous alarm IDs.
                Predicate<AlarmGroupObject> bandAmbiguousAlarmIDs = (ago) =>
                {
                    return (ago.ContainsAmbigousAlarmIDs());
                };

                TouchAlarmgroups(newCompilerVersion, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmInternalIds_Ambiguity_ResolutionFailed, distributeInternalAlarmIDs, bandAmbiguousAlarmIDs);

            }

            var alarmGroupMigrationVersion = new Version(3, 5, 8, 10);
            if (args.NewCompilerVersion >= alarmGroupMigrationVersion && args.PreviousCompilerVersion < alarmGroupMigrationVersion)
            {
                // No action is passed for this threshold, so each modifiable group is only written
                // back through SetObject, while every group that cannot be modified gets a
                // warning, because the predicate always returns true.
                Predicate<AlarmGroupObject> bandAll = (ago) =>
                {
                    return (true);
                };

                TouchAlarmgroups(alarmGroupMigrationVersion, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmGroupInternalError_ResolutionFailed, null, bandAll);
            }           

            var newCompilerVersionId0fix = new Version(3, 5, 11, 0);
            if (args.NewCompilerVersion >= newCompilerVersionId0fix && args.PreviousCompilerVersion < newCompilerVersionId0fix)
            {
                // Same pattern as the first block, aimed at internal alarm IDs of 0: modifiable
                // groups have them eliminated and get a warning if something changed, and
                // read-only groups get a warning only while an ID of 0 is still present.
                Action<AlarmGroupObject> eliminateInternalAlarmID0 = (ago) =>
                {
                    if (ago.EliminateInternalAlarmIDs0())
                    {
                        string warningText = String.Format(global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmInternalIds_0_Resolved, ago.MetaObject.Name);
                        AddAlarmGroupObjectWarning(warningText, ago);
                    }
                };

                Predicate<AlarmGroupObject> containsAlarmID0 = (ago) =>
                {
                    return (ago.ContainsAlarmID0());
                };

                TouchAlarmgroups(newCompilerVersionId0fix, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmInternalIds_0_ResolutionFailed, eliminateInternalAlarmID0, containsAlarmID0);
            }



            #endregion
        }

        /// <summary>
        /// Walks every object of the primary project and handles those whose type is
        /// AlarmGroupObject or derives from it. A modifiable group gets the optional action and is
        /// then always stored with SetObject, even when the action is null or changed nothing. A
        /// group that cannot be modified is read instead and, if warningCondition holds, gets a
        /// warning formatted with the group name as {0} and the displayed version as {1}.
        /// warningCondition must not be null, because that branch calls it without a check.
        /// </summary>
        private void TouchAlarmgroups(Version verForTouchAlarmGroups, string warningPattern, Action<AlarmGroupObject> optActionOnAlarmGroup, Predicate<AlarmGroupObject> warningCondition)
        {
            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(handle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                if (typeof(AlarmGroupObject).IsAssignableFrom(mos.ObjectType))
                {
                    AlarmGroupObject ago = GetModifiableAlarmGroup(mos);

                    if (ago != null)
                    {
                        if (optActionOnAlarmGroup != null)
                            optActionOnAlarmGroup(ago);
                                                              
                        // write ago to Objectmanager 
                        APEnvironment.ObjectMgr.SetObject(ago.MetaObject, true);
                    }
                    else
                    {
                        ago = (AlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                        if (warningCondition(ago))
                        {
                            Version displayedVersion = verForTouchAlarmGroups;

                            // The user sees the version mapped from the internal numbering to the
                            // OEM numbering; the plain assignment just above is always
                            // overwritten.
                            displayedVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEM(verForTouchAlarmGroups);

                            string warningText = String.Format(warningPattern, ago.MetaObject.Name, displayedVersion);
                            AddAlarmGroupObjectWarning(warningText, ago);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Files the text as a warning in the alarm management message category and ties it to the
        /// group's project handle and object GUID, so the message points at that group.
        /// </summary>
        private void AddAlarmGroupObjectWarning(string text, AlarmGroupObject ago)
        {
            System.Diagnostics.Debug.Assert(text != null, "text != null");
            System.Diagnostics.Debug.Assert(ago != null, "ago != null");

            var am = new AlarmManagementMessage(text, ago.MetaObject.ProjectHandle, ago.MetaObject.ObjectGuid, 0, Severity.Warning);
            APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, am);
        }

        
        /// <summary>
        /// Any exception from GetObjectToModify is swallowed and turned into null. Callers read
        /// null as "cannot be modified" and fall back to read-only access.
        /// </summary>
        private AlarmGroupObject GetModifiableAlarmGroup(IMetaObjectStub mos)
        {
            System.Diagnostics.Debug.Assert(mos != null, "mos != null");

            try
            {
                return (AlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid).Object;
            }
            catch
            { 
            }
            return null;
        }

        /// <summary>
        /// Works as a toggle. When no structure is held, the new project's structure is fetched and
        /// subscribed. When one is held, it is unsubscribed and cleared, and the new project's
        /// structure is not fetched in this call, so the next switch subscribes again.
        /// </summary>
        void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            
            if (this._projectStructure == null)
            {
                this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
            }
            else
            {
                this._projectStructure.Changed -= ProjectStructure_OnProjectChanged;
                this._projectStructure = null;
            }
            if (_projectStructure != null)
            {
                _projectStructure.Changed += new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
            }
            
        }

        
        /// <summary>
        /// True when the node's object type implements IUpdateableGuids, which marks the objects
        /// whose GUIDs UpdateLanguageModelGuids regenerates.
        /// </summary>
        private static bool IsIUpdateableGuidsImplementor(IPSNode psNode)
        {
            return typeof(IUpdateableGuids).IsAssignableFrom(psNode.ObjectType);
        }

        /// <summary>
        /// Handles one batch of structure changes in three passes. The first pass regenerates GUIDs
        /// for pasted objects that support it. The second adds defaults for new alarm
        /// configurations and, when the batch starts with an Add, releases alarm class references
        /// of alarm groups modified later in the batch. The third, if enabled, sends each change to
        /// the add, remove or modify helper, in batch order.
        /// </summary>
        private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                foreach (IPSChange change in e.Changes)
                {
                    // The cast to IPSAdd only happens after the Action check, because &&
                    // short-circuits; only additions with a pasted object count, not freshly
                    // created ones.
                    if (change.Action == PSChangeAction.Add
                        && ((IPSAdd)change).PastedObject != null
                        && IsIUpdateableGuidsImplementor(change.AffectedNode))
                    {
                        UpdateLanguageModelGuids(change.AffectedNode);
                    }
                }
            }

            // Example: for the batch [Add configuration, Modify group A], index 0 is an Add, so
            // group A at index 1 is released from its alarm class references and stored again. A
            // batch that begins with Modify skips the loop entirely, and index 0 itself is never
            // released.
            if (1 <= e.Changes.Length)
            {
                AddAdditionalAlarmConfigurationObjects(e.Changes);
                if (e.Changes[0].Action == PSChangeAction.Add)
                {
                    for (int nIndex = 1; nIndex < e.Changes.Length; ++nIndex)
                    {
                        if (PSChangeAction.Modify == e.Changes[nIndex].Action
                            && typeof(IAlarmGroupObject).IsAssignableFrom(e.Changes[nIndex].AffectedNode.ObjectType))
                        {
                            IMetaObject mo = null;
                            try
                            {
                                // A group that cannot be opened for modification is skipped
                                // silently; the exception is swallowed and mo stays null.
                                mo = APEnvironment.ObjectMgr.GetObjectToModify(e.Changes[nIndex].AffectedNode.ProjectHandle, e.Changes[nIndex].AffectedNode.ObjectGuid);
                            }
                            catch
                            {
                            }
                            if (null != mo)
                            {
                                AlarmGroupObject ago = mo.Object as AlarmGroupObject;
                                if (null != ago)
                                {
                                    ago.ReleaseAlarmClassReferences(e.Changes[nIndex].AffectedNode.ProjectHandle);
                                }
                                // The object is stored with the changed flag even when it turned
                                // out not to be an AlarmGroupObject and nothing was released.
                                APEnvironment.ObjectMgr.SetObject(mo, true);
                            }
                        }
                    }
                }
            }

            // The flag is read through APEnvironment.EventListener rather than through this
            // instance's field.
            if (APEnvironment.EventListener.EnableProjectStructureEvents)
            {
                for (int nIndex = 0; nIndex < e.Changes.Length; ++nIndex)
                {
                    IPSNode node = e.Changes[nIndex].AffectedNode;
                    switch (e.Changes[nIndex].Action)
                    {
                        case PSChangeAction.Add:
                            ProjectStructure_OnProjectChanged_OnObjectAdded(node.ProjectHandle, node.ObjectGuid);
                            break;
                        case PSChangeAction.Remove:
                            // The removed node's parent GUID is captured here for the helper; a
                            // node without a parent passes Guid.Empty.
                            IPSNode parentNode = node.ParentNode;
                            Guid parentGuid = Guid.Empty;
                            if (parentNode != null)
                            {
                                parentGuid = parentNode.ObjectGuid;
                            }
                            ProjectStructure_OnProjectChanged_OnObjectRemoved(node.ObjectType, node.ProjectHandle, node.ObjectGuid, parentGuid, node.GetName(false));
                            break;
                        case PSChangeAction.Modify:
                            ProjectStructure_OnProjectChanged_OnObjectModified(node.ProjectHandle, node.ObjectGuid);
                            break;
                    }
                }
            }
        }

        #region "APEnvironment_EventListener_OnProjectStructureChanged"

        /// <summary>
        /// Reacts to a change of an alarm group or of a non-template alarm class. It finds the
        /// application that owns applObjectSearchingGuid and scans the visual objects below it for
        /// alarm table and alarm banner elements. A visual object in which such an element passes
        /// the comparison below gets an incremental language model update. One element delegate is
        /// created lazily and reused, being initialized again for each element.
        /// </summary>
        internal static void CheckVisuRelevantAlarmObjectChanged(System.Type objectType, int iProjectHandle, Guid objectGuid, Guid applObjectSearchingGuid)
        {
            bool checkAlarmGroups = typeof(IAlarmGroupObject).IsAssignableFrom(objectType);
            // Alarm class templates are excluded even though they are alarm classes, so only real
            // alarm classes trigger the check.
            bool checkAlarmClasses = (typeof(IAlarmClassObject).IsAssignableFrom(objectType) && !typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType));

            if (checkAlarmGroups || checkAlarmClasses)
            {
                IMetaObjectStub search = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, applObjectSearchingGuid, typeof(IApplicationObject));
                if (null != search)
                {
                    IEnumerable<IObject> visualObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IVisualObject), search.ObjectGuid);

                    IAlarmTableComplexElementDelegate complexElement = null;
                    foreach (IObject visualObject in visualObjects)
                    {
                        IVisualObject visuObj = visualObject as IVisualObject;
                        bool somethingChanged = false;

                        foreach (IVisualElem elem in visuObj.VisualElemList)
                        {
                            // Element type names are compared without regard to case, so any
                            // casing of the two names matches.
                            if (elem.TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase) ||
                                elem.TypeName.Equals("VisuFbElemAlarmBanner", StringComparison.OrdinalIgnoreCase))
                            {
                                if (complexElement == null)
                                {
                                    complexElement = APEnvironment.CreateAlarmTableComplexElementDelegate();
                                }
                                complexElement.Initialize(elem);
                                string complexAlarmsFromVE = null;

                                if (checkAlarmGroups)
                                {
                                    complexAlarmsFromVE = complexElement.GetAlarmGroups();

                                }
                                else if (checkAlarmClasses)
                                {
                                    complexAlarmsFromVE = complexElement.GetAlarmClasses();
                                }

                                // The flag is set by comparing the element's "all" value with its
                                // group or class selection; it is recomputed for each matching
                                // element, and the loop below stops at the first element where it
                                // is true, so one hit per visual object is enough.
                                somethingChanged = complexElement.GetAllValue().Equals(complexAlarmsFromVE);
                            }


                            if (somethingChanged)
                            {
                                break;
                            }
                        }

                        // Only visual objects that also provide a language model are updated;
                        // false is passed for the incremental update.
                        if (somethingChanged && visualObject is ILanguageModelProvider)
                        { // "incremental LanguagemodelUpdate"
                            ILanguageModelProvider languageModelProvider = (ILanguageModelProvider)visualObject;
                            APEnvironment.LanguageModelMgr.PutLanguageModel(languageModelProvider, false);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Read by ProjectStructure_OnProjectChanged through APEnvironment.EventListener, and its
        /// backing field is read by ObjectMgr_ObjectRemoved.
        /// </summary>
        public bool EnableProjectStructureEvents
        {
            get
            {
                return _bEnableProjectStructureEvents;
            }
            set
            {
                _bEnableProjectStructureEvents = value;
            }
        }


        /// <summary>
        /// Runs before the object is stored, so a text list reference set here is part of the alarm
        /// group when it is added.
        /// </summary>
        private void OnObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            CreateOrInvalidateTextlist(e);
        }

        /// <summary>
        /// Adds only the task, and only when the alarm configuration lies below an application; the
        /// library itself is inserted in ObjectMgr_ObjectAdded. Task utilities are initialized with
        /// the configuration GUID, and the task gets the fixed POU, task name and further fixed
        /// arguments.
        /// </summary>
        private void AddAlarmManagerLibraryAndTask(int iProjectHandle, Guid guidAlarmConfiguration)
        {
            // Get Application Guid
			IMetaObjectStub foundMOS = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, guidAlarmConfiguration, typeof(IApplicationObject));
			if (null != foundMOS)
			{
				ITaskConfigUtilities3 tcUtils = APEnvironment.CreateTaskConfigUtilities();
				tcUtils.Initialize(iProjectHandle, guidAlarmConfiguration);
				tcUtils.AddTask(POU_TO_CALL_IN_TASK, "AlarmManagerTask", "alarmmanager", 0x32, false, true);
			}
			
        }

        /// <summary>
        /// For a new alarm configuration, finds the owning application and tries to insert the
        /// alarm manager library into it. mos is then replaced by the application stub, or becomes
        /// null when there is no application, and that skips the visual check below.
        /// </summary>
        void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (typeof(IAlarmConfigurationObject).IsAssignableFrom(mos.ObjectType))
            {
                mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));

                if (mos != null)
                {
                    Guid applicationGuid = mos.ObjectGuid;
                    LibraryUtility.TryToInsertAlarmManagerLibrary(e.ProjectHandle, applicationGuid);                    
                }      
            }

            if (mos != null)
            {
                // The added object's own GUID is the start of the search for the owning
                // application, because the object already exists in the tree.
                CheckVisuRelevantAlarmObjectChanged(mos.ObjectType, e.ProjectHandle, e.ObjectGuid, e.ObjectGuid);
            }   
        }

        /// <summary>
        /// The removed object is no longer in the tree, so its parent GUID is the search start for
        /// the visual check and the anchor for the task configuration. The alarm POU is removed
        /// only for an alarm configuration while project structure events are enabled.
        /// </summary>
        void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            CheckVisuRelevantAlarmObjectChanged(e.MetaObject.Object.GetType(), e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid, e.MetaObject.ParentObjectGuid);

            if (typeof(IAlarmConfigurationObject).IsAssignableFrom(e.MetaObject.Object.GetType())
                    && _bEnableProjectStructureEvents)
            {
                int nProjectHandle = e.MetaObject.ProjectHandle;

                ITaskConfigUtilities3 taskConfigUtilities = APEnvironment.CreateTaskConfigUtilities();
                taskConfigUtilities.Initialize2(nProjectHandle, e.MetaObject.ParentObjectGuid);
                taskConfigUtilities.RemovePou(POU_TO_CALL_IN_TASK, true);
            }
        }
        


        /// <summary>
        /// Does nothing when the download reports an exception. Otherwise, when exactly one alarm
        /// configuration lies below the downloaded application, every database file alarm storage
        /// below that configuration gets the download event; zero or several configurations mean no
        /// action.
        /// </summary>
        private void OnOnlineMgr_DuringApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (e is OnlineDownloadEventArgs2 && ((OnlineDownloadEventArgs2) e).DownloadException != null)
            {
                return;
            }
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            
            Guid GUID_APPLICATION = e.GuidObject;

            List<IObject> alarmconfigObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IAlarmConfigurationObject), GUID_APPLICATION);
            if (alarmconfigObjects.Count == 1)
            {

                List<IObject> alarmStorageObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(alarmconfigObjects[0].MetaObject.ProjectHandle, typeof(IDatabaseFileAlarmStorageObject), alarmconfigObjects[0].MetaObject.ObjectGuid);
                // A null list is skipped; an empty list simply runs the loop zero times.
                if (null != alarmStorageObjects)
                {
                    foreach (IObject alarmStorageObject in alarmStorageObjects)
                    {
                        if (alarmStorageObject is DatabaseFileAlarmStorageObject)
                        {
                            ((DatabaseFileAlarmStorageObject)alarmStorageObject).OnDuringDownload(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only for a BuildBootApplication cause whose data is a string path. It needs exactly
        /// one alarm configuration below the application and exactly one alarm storage below that,
        /// and the storage must be a database file storage. The page size comes from the owning
        /// device when one exists, and stays null otherwise. It then derives the boot application
        /// folder from the path, creates the alarm folder and writes the local alarm storage file
        /// there.
        /// </summary>
        private static void OnOnlineMgr_AfterOfflineBootapplication(object sender, OnlineEventArgs e)
        {
            OnlineEventArgs2 e2 = e as OnlineEventArgs2;            
            
            if (e2 != null && OnlineEventCause.BuildBootApplication == e2.Cause)
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    int projectHandle = project.Handle;
                    Guid applGuid = e.GuidObject;
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applGuid);
                    string path      = e2.Data as string;
                    if (path != null)
                    {
                        List<IMetaObjectStub> alarmconfigs = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IAlarmConfigurationObject), applGuid);
                        if (1 == alarmconfigs.Count)
                        {

                            List<IObject> alarmStorageObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IAlarmStorageObject), alarmconfigs[0].ObjectGuid);
                            if (1 == alarmStorageObjects.Count)
                            {
                                DatabaseFileAlarmStorageObject alarmstorage = alarmStorageObjects[0] as DatabaseFileAlarmStorageObject;
                                if (alarmstorage != null)
                                {
                                    int? pageSize = null;
                                    IMetaObjectStub mosDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, mos.ObjectGuid, typeof(IDeviceObject));
                                    if (mosDevice != null)
                                    {
                                        pageSize = DatabaseFileAlarmStorageObject.GetPageSize(mosDevice.ObjectGuid, mosDevice.ProjectHandle);
                                    }
                                    PELTELOR.ElreVia.AlarmConfigurationObjects.Download.InitialDownload args = alarmstorage.CreateInitialDownload(mos.Name, pageSize);

                                    // The last element, the file name, is dropped to get the boot
                                    // application folder: "C:\boot\App.app" gives ["C:", "boot",
                                    // "App.app"] and then "C:\boot". Only backslashes split the
                                    // path, and a path without one yields an empty array and an
                                    // empty folder string.
                                    string[] pathelements = path.Split('\\');
                                    string[] bootapppath = new string[pathelements.Length-1];
                                    Array.Copy(pathelements, bootapppath, pathelements.Length-1);
                                    try
                                    {
                                        // Errors from creating folders or writing the file are
                                        // shown through the message service and are not passed on
                                        // to the caller.
                                        string folder = CreateFoldersForOfflineBootApplication(CombinePath(bootapppath), @"PlcLogic\alarms", alarmstorage.SubDirectory);
                                        args.CreateLocalAlarmStorageFile(folder);
                                    }
                                    catch (Exception ex)
                                    {
                                        APEnvironment.MessageService.Error(ex.Message);
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Joins the parts with a backslash before every part except the first, so ["a", "b", "c"]
        /// gives "a\b\c". A null or empty array gives "", and separators already in the parts are
        /// not collapsed.
        /// </summary>
        static private string CombinePath(params string[] stPaths)
        {
            StringBuilder sb = new StringBuilder();
            if (stPaths != null)
            {
                for (int i = 0; i < stPaths.Length; ++i)
                {
                    if (0 < i)
                    {
                        sb.Append('\\');
                    }
                    sb.Append(stPaths[i]);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Create folder for an alarm storage. This is usually |BootApplication|\plclogic\alarms[|Subdirectory|] .
        /// </summary>
        /// <param name="stBootApplicationFolder">specifies the BootApplication folder. All other folders are derived from it.</param>
        /// <param name="stPlcLogicFolder"></param>
        /// <param name="stOptionalAlarmStorageFolder"></param>
        /// <returns>returns the Alarm storage folder</returns>
        static private string CreateFoldersForOfflineBootApplication(string stBootApplicationFolder, string stPlcLogicFolder, string stOptionalAlarmStorageFolder)
        {
            // Path.Combine is used here, so a rooted subdirectory value replaces the preceding
            // folders instead of being appended below them.
            string path = Path.Combine(stBootApplicationFolder, stPlcLogicFolder);
            if (!String.IsNullOrEmpty(stOptionalAlarmStorageFolder))
            {
                path = Path.Combine(path, stOptionalAlarmStorageFolder);
            }

            // Creates every missing level of the path, and does nothing when the folder already
            // exists.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Scans a batch for added or modified alarm configurations and for changes to alarm
        /// groups, classes or storages. The defaults are added only when the batch added a
        /// configuration, modified none and touched no group, class or storage. The task is added
        /// whenever a configuration was added. With several added configurations, only the last
        /// one's GUID and project handle are kept.
        /// </summary>
        private void AddAdditionalAlarmConfigurationObjects(IPSChange[] projectStructureChanges)
        {
            if (projectStructureChanges != null)
            {
                bool bAdded = false;
                bool bModified = false;
                bool bOthersChanged = false;
                Guid gdAlarmConfig = Guid.Empty;
                int iProjectHandle = 0;

                for (int nIndex = 0; nIndex < projectStructureChanges.Length; ++nIndex)
                {
                    if (typeof(IAlarmConfigurationObject).IsAssignableFrom(projectStructureChanges[nIndex].AffectedNode.ObjectType))
                    {
                        if (projectStructureChanges[nIndex].Action == PSChangeAction.Add)
                        {
                            bAdded = true;
                            gdAlarmConfig = projectStructureChanges[nIndex].AffectedNode.ObjectGuid;
                            iProjectHandle = projectStructureChanges[nIndex].AffectedNode.ProjectHandle;
                        }
                        if (PSChangeAction.Modify == projectStructureChanges[nIndex].Action)
                        {
                            bModified = true;
                        }

                    }
                    else if (  typeof(IAlarmGroupObject).IsAssignableFrom(projectStructureChanges[nIndex].AffectedNode.ObjectType)
                            || typeof(IAlarmClassObject).IsAssignableFrom(projectStructureChanges[nIndex].AffectedNode.ObjectType)
                            || typeof(IAlarmStorageObject).IsAssignableFrom(projectStructureChanges[nIndex].AffectedNode.ObjectType))
                    {
                        bOthersChanged = true;
                    }
                }
                    
                if(bAdded && !bModified && !bOthersChanged)
                {
                    // Default alarm classes with priorities 10, 30 and 100; each localized name
                    // falls back to the fixed English name when it is not a valid object name.
                    AddPredefinedAlarmClass(iProjectHandle, gdAlarmConfig, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmClassErrorDefault_Name, "Error", 10, AcknowledgeMethod.SystemWonder);
                    AddPredefinedAlarmClass(iProjectHandle, gdAlarmConfig, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmClassWarningDefault_Name, "Warning", 30, AcknowledgeMethod.UserWonder);
                    AddPredefinedAlarmClass(iProjectHandle, gdAlarmConfig, global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmClassInfoDefault_Name, "Info", 100, AcknowledgeMethod.UserWonder);
                    // The default storage is built through a factory delegate, so
                    // AddPredefinedObject can apply the same name fallback to any object type.
                    AddPredefinedObject(iProjectHandle, APEnvironment.CreateDatabaseFileAlarmStorageObject
                        , gdAlarmConfig,
                        global::PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.AlarmStorageDefault_Name, "AlarmStorage");
                }
                if (bAdded)
                {
                    AddAlarmManagerLibraryAndTask(iProjectHandle, gdAlarmConfig);
                }
            }
        }

        /// <summary>
        /// Creates an alarm class, sets its priority and acknowledge method, and adds it below the
        /// configuration with a new GUID and index -1. A name that fails IsValidObjectName is
        /// replaced by the default name.
        /// </summary>
        private void AddPredefinedAlarmClass(int iProjectHandle, Guid gdAlarmConfiguration, string stLocalizedName, string stDefaultName, byte byPriority, AcknowledgeMethod eAcknowledgeMethod)
        {
            string stName = stLocalizedName;
            if (!AlarmConfigurationChildObject.IsValidObjectName(stName))
            {
                stName = stDefaultName;
            }
            IAlarmClassObject alarmClassObject = APEnvironment.CreateAlarmClassObject();
            alarmClassObject.Priority = byPriority;
            alarmClassObject.AcknowledgeMethod = eAcknowledgeMethod;
            APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdAlarmConfiguration, Guid.NewGuid(), alarmClassObject, stName, -1);
        }
        
        /// <summary>
        /// Same name fallback as AddPredefinedAlarmClass, for an object built by creatorFunc; the
        /// object is added with a new GUID and index -1.
        /// </summary>
        private void AddPredefinedObject<T>(int iProjectHandle, System.Func<T> creatorFunc, Guid gdAlarmConfiguration, string stLocalizedName, string stDefaultName) where T : IObject
        {
            string stName = stLocalizedName;
            if (!AlarmConfigurationChildObject.IsValidObjectName(stName))
            {
                stName = stDefaultName;
            }
            T obj = creatorFunc();
            APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdAlarmConfiguration, Guid.NewGuid(), obj, stName, -1);
        }

        /// <summary>
        /// Regenerates the GUIDs of an object that implements IUpdateableGuids. The finally block
        /// always hands the object back with SetObject, even when UpdateGuids throws, and the
        /// changed flag is true only when UpdateGuids completed.
        /// </summary>
        private void UpdateLanguageModelGuids(IPSNode psNode)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(psNode.ProjectHandle, psNode.ObjectGuid);
            if (null != mo)
            {
                bool bHasChanged = false;
                try
                {
                    IUpdateableGuids ug = mo.Object as IUpdateableGuids;
                    if (null != ug)
                    {
                        ug.UpdateGuids();
                        bHasChanged = true;
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(mo, bHasChanged);
                }
            }
        }

        /// <summary>
        /// Gives a new alarm group without a text list reference its own text list beside it, below
        /// the same parent and named like the group. On a name clash it retries with a suffix, up
        /// to 100 attempts in total and reusing the same GUID. Example: if "G" and "G_1" exist, the
        /// list becomes "G_2". Only ObjectNameNotUniqueException is caught; any other exception
        /// ends the add.
        /// </summary>
        private void CreateOrInvalidateTextlist(ObjectAddingEventArgs e)
        {
            AlarmGroupObject ago = e.Object as AlarmGroupObject;
            if (null != ago)
            {
                string stName = e.Name;
                NameGuidReference textListReference = ago.TextListReference;
                if (null == textListReference)
                {
                    ITextListObject textlist = APEnvironment.CreateTextListObject();
                    Guid gdChild = Guid.NewGuid();
                    int iUniqueSuffix = 0;
                    bool success = false;
                    string stCurrentName = null;
                    while (!success && (iUniqueSuffix < 100))
                    {
                        try
                        {
                            stCurrentName = stName;
                            if (iUniqueSuffix > 0)
                            {
                                stCurrentName = String.Format("{0}_{1}", stName, iUniqueSuffix);
                            }
                            APEnvironment.ObjectMgr.AddObject(e.ProjectHandle, e.ParentObjectGuid, gdChild, textlist, stCurrentName, -1);
                            success = true;
                        }
                        catch (ObjectNameNotUniqueException)
                        {
                            iUniqueSuffix++;
                        }
                    }
                    textListReference = new NameGuidReference(gdChild, stCurrentName);
                }
                // Assigned in both cases, so an existing reference is written back unchanged.
                ago.TextListReference = textListReference;
            }
        }

        /// <summary>
        /// Gives a newly added alarm class an internal ID from its parent configuration's
        /// generator, but only while the ID is still 0 and a parent exists, so an instance that
        /// already has an ID keeps it. The object is stored with the changed flag whether or not an
        /// ID was assigned, and failures to open it are swallowed.
        /// </summary>
        private void DetermineAlarmClassInternalId(IMetaObjectStub mos)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
            }
            catch (Exception)
            {
            }
            if (null != mo)
            {
                AlarmClassObject aco = mo.Object as AlarmClassObject;
                if (null != aco)
                {
                    // only set ID if it is not a reused instance
                    if (aco.InternalID == 0)
                    {
                        if(!Guid.Empty.Equals(mos.ParentObjectGuid))
                        {
                            IMetaObject mo1 = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ParentObjectGuid);  // could be IAlarmConfigurationTemplateObject
                            AlarmConfigurationObject alc = mo1.Object as AlarmConfigurationObject;

                            System.Diagnostics.Debug.Assert(null != alc, "Class AlarmClassObject needs an instance of AlarmConfigurationObject as parent object");

                            IUniqueIdGenerator generator = alc.GetChildElementUniqueIdGenerator();
                            
                            aco.InternalID = (uint)generator.GetNext(true);
                        }
                    }
                }
                APEnvironment.ObjectMgr.SetObject(mo, true);
            }
        }

        /// <summary>
        /// Gives a newly added alarm group a unique internal ID within its parent configuration. If
        /// a sibling group, excluding the group itself, already has the same ID, the ID is reset to
        /// 0 and then drawn again from the parent's generator. Example: a group added with ID 5
        /// next to an existing group with ID 5 is reset and gets the next generated ID, and a group
        /// still at 0 always gets a new one.
        /// </summary>
        private void DetermineAlarmGroupInternalId(IMetaObjectStub mos)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
            }
            catch (Exception)
            {
            }
            if (null != mo)
            {
                AlarmGroupObject ago = mo.Object as AlarmGroupObject;
                if (null != ago)
                {
                    IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
                    uint internalIdMustBeChecked = ago.InternalID;
                    bool internalIdMustBeChanged = false;
                    foreach (IObject groupObj in groupObjs)
                    {
                        if (!groupObj.MetaObject.ObjectGuid.Equals(mos.ObjectGuid))
                        {
                            AlarmGroupObject agoChecked = groupObj as AlarmGroupObject;
                            if (null != agoChecked && internalIdMustBeChecked == agoChecked.InternalID)
                            {
                               internalIdMustBeChanged = true;
                            }
                        }
                    }
                    if (internalIdMustBeChanged)
                    {
                        ago.InternalID = 0;
                    }
                    // only set ID if it is not an reused instance
                    if (ago.InternalID == 0)
                    {
                        IMetaObject mo1 = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ParentObjectGuid);
                        AlarmConfigurationObject alc = mo1.Object as AlarmConfigurationObject;

                        System.Diagnostics.Debug.Assert(null != alc, "Class AlarmGroupObject needs an instance of AlarmConfigurationObject as parent object");

                        IUniqueIdGenerator generator = alc.GetChildElementUniqueIdGenerator();
                        ago.InternalID = (uint)generator.GetNext(true);

                    }
                }
                APEnvironment.ObjectMgr.SetObject(mo, true);
            }
        }

        /// <summary>
        /// Opens the given object for modification and stores it again with the changed flag, which
        /// marks the alarm configuration as modified. The GUID is the parent of the changed child
        /// and its type is not checked; failures to open it are ignored.
        /// </summary>
        private void SetAlarmConfigurationModified(int iProjectHandle, Guid gdAlarmConfiguration)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdAlarmConfiguration);
            }
            catch (Exception)
            {
            }
            if (null != mo)
            {
                APEnvironment.ObjectMgr.SetObject(mo, true);
            }
        }

        /// <summary>
        /// When a text list is added, checks the sibling alarm groups whose text list reference is
        /// missing or points to an object that no longer exists, which it detects by
        /// GetMetaObjectStub throwing. A group whose name equals the new text list's name is marked
        /// changed, so that it picks up the new list.
        /// </summary>
        private void AssignTextListToAlarmGroupOnObjectAdded(IMetaObjectStub mos)
        {
            IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
            foreach (IObject groupObj in groupObjs)
            {
                AlarmGroupObject ago = groupObj as AlarmGroupObject;
                if (null != ago)
                {
                    bool bIsTextlistAvailable = false;
                    NameGuidReference reference = ago.TextListReference;
                    if (null != reference)
                    {
                        try
                        {
                            APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, reference.Guid);
                            bIsTextlistAvailable = true;
                        }
                        catch
                        {
                        }
                    }
                    if (!bIsTextlistAvailable && null != ago.MetaObject)
                    {
                        // textlistreference on alarmgroupobject was deleted
                        if (mos.Name.Equals(ago.MetaObject.Name))
                        {
                            // name of new textlist object complies to groupobject name
                            // In case that a textlist is deleted in a second session a
                            // a new instance of TextListReference must be set on alarmgroupobject
                            // setchanged forces this reassignment
                            ago.SetChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a text list is modified, clears the cached TextList of every sibling group whose
        /// reference points to it, so the list is resolved again. If the modified object is the
        /// group itself within the same project, the reference is rebuilt with the group's current
        /// name and the same GUID.
        /// </summary>
        private void AssignTextListToAlarmGroupOnObjectModified(IMetaObjectStub mos)
        {
            IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
            foreach (IObject groupObj in groupObjs)
            {
                AlarmGroupObject ago = groupObj as AlarmGroupObject;
                if (null != ago)
                {
                    NameGuidReference textListReference = ago.TextListReference;
                    if (null != textListReference)
                    {
                        if (mos.ObjectGuid.Equals(textListReference.Guid))
                        {
                            // undo rename of textlist object
                            ago.TextList = null;
                        }
                        if (null != ago.MetaObject)
                        {
                            if (ago.MetaObject.ObjectGuid.Equals(mos.ObjectGuid))
                            {
                                if (ago.MetaObject.ProjectHandle.Equals(mos.ProjectHandle))
                                {
                                    // keep name of NameGuidReference consistent with name of textlist object
                                    ago.TextListReference = new NameGuidReference(textListReference.Guid, ago.MetaObject.Name);
                                    ago.TextList = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After an alarm class changes, looks in every sibling alarm group for alarms whose class
        /// resolves to the same GUID. Such an alarm is given the changed instance only when both
        /// lie below the same alarm configuration, but the group is marked changed in either case.
        /// Alarms whose class cannot be found are skipped.
        /// </summary>
        private void UpateModifiedAlarmClassInAlarms(IMetaObjectStub mos)
        {
            IMetaObject objectAC = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            IAlarmClassObject ac = (IAlarmClassObject)objectAC.Object;
            IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
            foreach (IObject groupObj in groupObjs)
            {
                AlarmGroupObject ago = groupObj as AlarmGroupObject;
                if (null != ago)
                {
                    bool bModifed = false;
                    IAlarm[] alarms = ago.Alarms;
                    if (null != alarms)
                    {
                        for (int nIdx = 0; nIdx < alarms.Length; ++nIdx)
                        {
                            IAlarmClassObject ac1 = null;
                            try
                            {
                                ac1 = alarms[nIdx].GetAlarmClass(mos.ProjectHandle);
                                if (null != ac1 && null != ac1.MetaObject)
                                {
                                    if (ac.MetaObject.ObjectGuid.Equals(ac1.MetaObject.ObjectGuid))
                                    {
                                        if(APEnvironment.ObjectMgrUtilities.HaveSameParent(ago.MetaObject, objectAC, typeof(IAlarmConfigurationObject)))
                                        {
                                            alarms[nIdx].SetAlarmClass(ac);
                                        }
                                        bModifed = true;
                                    }
                                }
                            }
                            catch (AlarmClassNotFoundException)
                            {
                            }
                        }
                    }
                    if (bModifed)
                    {
                        ago.SetChanged();
                    }
                }
            }
        }

        /// <summary>
        /// After an alarm class is deleted, clears the class of every sibling alarm that still
        /// references its GUID in the same project. An alarm whose class can no longer be found is
        /// cleared as well. The groups are not marked changed here.
        /// </summary>
        private void InvalidateDeletedAlarmClassInAlarm(int iProjectHandle, Guid objectGuid, Guid parentObjectGuid)
        {
            IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid);
            foreach (IObject groupObj in groupObjs)
            {
                AlarmGroupObject ago = groupObj as AlarmGroupObject;
                if (null != ago)
                {
                    IAlarm[] alarms = ago.Alarms;
                    if (null != alarms)
                    {
                        for (int nIdx = 0; nIdx < alarms.Length; ++nIdx)
                        {
                            try
                            {
                                IAlarmClassObject ac1 = alarms[nIdx].GetAlarmClass(iProjectHandle);
                                if (null != ac1)
                                {
                                    if (ac1.MetaObject.ObjectGuid.Equals(objectGuid) && (ac1.MetaObject.ProjectHandle == iProjectHandle)) // project handle must also be equal - otherwise deletion of an alarm class A of a library results in a wrong alarmClass of an alarm of the application using alarm class A of the library.
                                    {
                                        alarms[nIdx].SetAlarmClass(null);
                                    }
                                }
                            }
                            catch (AlarmClassNotFoundException)
                            {
                                alarms[nIdx].SetAlarmClass(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a text list is removed, clears the cached TextList of every sibling alarm group,
        /// whichever list was removed, so each group resolves its list again.
        /// </summary>
        private void InvalidateDeletedTextListInAlarm(int iProjectHandle, Guid parentObjectGuid)
        {
            IEnumerable<IObject> groupObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid);
            foreach (IObject groupObj in groupObjs)
            {
                AlarmGroupObject ago = groupObj as AlarmGroupObject;
                if (null != ago)
                {
                    ago.TextList = null;
                }
            }
        }


        /// <summary>
        /// Sends a structure addition on by type. Alarm class templates are ignored entirely. Alarm
        /// classes and alarm groups get internal IDs, and a storage only marks the parent. A text
        /// list triggers the reassignment check and does not mark the parent. Only for classes,
        /// groups and storages is the parent configuration stored as modified.
        /// </summary>
        private void ProjectStructure_OnProjectChanged_OnObjectAdded(int iProjectHandle, Guid objectGuid)
        {

            bool bSetModified = false;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);

            if (!typeof(IAlarmClassTemplateObject).IsAssignableFrom(mos.ObjectType))
            {
               
                if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
                {
                    bSetModified = true;
                    DetermineAlarmClassInternalId(mos);
                }
                else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
                {
                    bSetModified = true;
                    DetermineAlarmGroupInternalId(mos);
                }
                else if (typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
                {
                    bSetModified = true;
                }
                else if (typeof(TextList.ITextListObject).IsAssignableFrom(mos.ObjectType))
                {
                    AssignTextListToAlarmGroupOnObjectAdded(mos);
                }
            }

            if (bSetModified)
            {
                SetAlarmConfigurationModified(iProjectHandle, mos.ParentObjectGuid);
            }
        }

        /// <summary>
        /// Sends a structure modification on by type. An alarm class updates the alarms that use
        /// it, and groups and storages only mark the parent. A text list re-syncs the references of
        /// its sibling groups and does not mark the parent. Alarm class templates are not excluded
        /// here, so they count as alarm classes.
        /// </summary>
        private void ProjectStructure_OnProjectChanged_OnObjectModified(int nProjectHandle, Guid objectGuid)
        {
            bool bSetModified = false;

 
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

            if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
            {
                bSetModified = true;
                UpateModifiedAlarmClassInAlarms(mos);
            }
            else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType)
                  || typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
            {
                bSetModified = true;
            }
            else if (typeof(TextList.ITextListObject).IsAssignableFrom(mos.ObjectType))
            {
                AssignTextListToAlarmGroupOnObjectModified(mos);
            }

            if (bSetModified)
            {
                SetAlarmConfigurationModified(nProjectHandle, mos.ParentObjectGuid);
            }
        }

        /// <summary>
        /// The object is already gone from the tree, so its type, GUIDs and name come in as
        /// arguments. Alarm classes clear themselves from alarms, text lists clear the cached lists
        /// of the sibling groups, and classes, groups and storages mark the parent configuration as
        /// modified.
        /// </summary>
        private void ProjectStructure_OnProjectChanged_OnObjectRemoved(Type objectType, int iProjectHandle, Guid objectGuid, Guid parentObjectGuid, string objectName)
        {            
            bool bSetModified = false;

            if (typeof(IAlarmClassObject).IsAssignableFrom(objectType))
            {
                bSetModified = true;
                InvalidateDeletedAlarmClassInAlarm(iProjectHandle, objectGuid, parentObjectGuid);
            }
            else if (typeof(IAlarmGroupObject).IsAssignableFrom(objectType)
                    || typeof(IAlarmStorageObject).IsAssignableFrom(objectType))
            {
                bSetModified = true;
            }
            else if (typeof(TextList.ITextListObject).IsAssignableFrom(objectType))
            {
                InvalidateDeletedTextListInAlarm(iProjectHandle, parentObjectGuid);
            }

            if (bSetModified)
            {
                SetAlarmConfigurationModified(iProjectHandle, parentObjectGuid);
            }
        }
    }



    #endregion
}
