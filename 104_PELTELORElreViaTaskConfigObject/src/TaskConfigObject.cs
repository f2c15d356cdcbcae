/*
 * Models the task configuration that sits below an application and turns its tasks into generated
 * code. Tasks are not stored here: every access reads them from the child objects of the meta
 * object. The object must therefore be attached before Tasks, TargetSettings or GetLanguageModel
 * give anything. Target-dependent answers such as MultiCore, MaxCores and the task groups come
 * from the target settings of the application's device, looked up anew each time. The stored lists
 * of external events, system events, task groups and parent tasks sit beside the tasks.
 * GetLanguageModel writes data types, globals and program units as one XML string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// The task configuration of an application: its tasks are the task objects below it. It adds
    /// the external events and system events the user registered, the task groups of a multicore
    /// target and the parent tasks of a device application, and contributes the code that sets up
    /// the tasks in the runtime to the application's language model.
    /// </summary>
    [TypeGuid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")]
    [StorageVersion("3.3.0.0")]
    public class TaskConfigObject : GenericObject2, ITaskConfigObject7, IObject, ILanguageModelProvider
    {
        /// <summary>
        /// Shared with the factory, so the objects it creates and this type report the same
        /// namespace.
        /// </summary>
        public static readonly Guid NamespaceGuid = new Guid("{26C64FEB-B1DE-4146-9426-92FC4879B836}");

        /// <summary>
        /// Event names, kept free of case-insensitive duplicates by AddExternalEvent.
        /// </summary>
        [DefaultSerialization("ExternalEvents"), StorageVersion("3.3.0.0")]
        private List<string> _externalEvents = new List<string>();

        [DefaultSerialization("SystemEvents"), StorageVersion("3.3.0.0")]
        private List<ISysEvent> _systemEvents = new List<ISysEvent>();

        /// <summary>
        /// An empty list means only the default group exists. Read it through GetTaskGroups.
        /// </summary>
        [DefaultSerialization("TaskGroups"), StorageVersion("3.5.12.0")]
        private List<ITaskGroup> _taskGroups = new List<ITaskGroup>();

        /// <summary>
        /// Guids of tasks in the application named by _parentApplication. Both values are always
        /// replaced together.
        /// </summary>
        [DefaultSerialization("ParentTasks"), StorageVersion("3.5.3.0")]
        private List<Guid> _parentTasks = new List<Guid>();

        [DefaultSerialization("ParentApplication"), StorageVersion("3.5.3.0")]
        private Guid _parentApplication = Guid.Empty;

        /// <summary>
        /// Set through MetaObject and not stored. Until it is set, every member that needs the
        /// project returns empty or null, or throws.
        /// </summary>
        [NonSerialized]
        private IMetaObject _metaObject;

        #region Tasks

        /// <summary>The tasks below the configuration, in their order; none while it is in no project.</summary>
        public ITaskObject[] Tasks
        {
            get
            {
                List<ITaskObject> tasks = new List<ITaskObject>();
                // Outside a project there are no children to read.
                if (_metaObject == null)
                    return tasks.ToArray();
                // Children keep the order of SubObjectGuids. The stub's type is checked first, so
                // only task children are opened for reading.
                foreach (Guid guid in _metaObject.SubObjectGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guid);
                    if (typeof(ITaskObject).IsAssignableFrom(mos.ObjectType))
                        tasks.Add((ITaskObject)APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guid).Object);
                }
                return tasks.ToArray();
            }
        }

        /// <summary>The tasks the build does not leave out.</summary>
        public ITaskObject[] TasksNotExcludedFromBuild
        {
            get
            {
                // Runs Tasks again, so each access reads all task objects anew.
                return Array.FindAll(Tasks, task => !APEnvironment.LanguageModelMgr.IsExcludedFromBuild(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid));
            }
        }

        public ITaskChecker Checker
        {
            // Each access returns a new checker that works on the live configuration.
            get { return new LanguageModelContents(this); }
        }

        #endregion

        #region Target

        /// <summary>The target settings of the device of the application; null without a device.</summary>
        public ITargetSettings TargetSettings
        {
            get
            {
                if (_metaObject == null)
                    return null;
                // Any missing step gives null: no application above, no device assigned, or a
                // device guid naming an object no longer in the project.
                IApplicationObject application = Common.FindApplicationObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                if (application == null || application.DeviceGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, application.DeviceGuid))
                    return null;
                IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, application.DeviceGuid).Object as IDeviceObject;
                // The device's identification selects the settings. If the object read is not a
                // device, the result is also null.
                return device == null ? null : APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            }
        }

        /// <summary>What the target allows the tasks, read anew from its target settings.</summary>
        public NewTargetTaskInfo SetTargetTaskInfo()
        {
            // Nothing is stored: each call builds new info. A null TargetSettings is passed on as
            // it is.
            return new NewTargetTaskInfo(TargetSettings);
        }

        public ITargetTaskInfo GetITargetTaskInfo()
        {
            return SetTargetTaskInfo();
        }

        public bool MultiCore
        {
            get { return SetTargetTaskInfo().MultiCore; }
        }

        /// <summary>The number of cores a task group may run on: the target's cores (0 and above).</summary>
        public int MaxCores
        {
            // Negative entries are TaskGroupType markers, not cores. With cores 0, 1, 2 and one
            // marker -1, the count is 3.
            get { return ((List<int>)SetTargetTaskInfo().MultiCoreCores).FindAll(n => n >= 0).Count; }
        }

        /// <summary>The upper bound of the DWORD array that holds one bit per core.</summary>
        public int CoreBitsArrayBound
        {
            get
            {
                // Starting at 0 means an empty core list still gives bound 0, which is one DWORD.
                int nMaxCore = 0;
                foreach (int nCore in SetTargetTaskInfo().MultiCoreCores)
                    nMaxCore = Math.Max(nMaxCore, nCore);
                // Cores 0 to 31 fit in element 0. A highest core of 40 gives 40 / 32 = 1, which is
                // an array of two DWORDs.
                return nMaxCore / 32;
            }
        }

        #endregion

        #region External and system events

        public List<string> ExternalEvents
        {
            get { return _externalEvents; }
        }

        /// <summary>An event registered already (in any case) is not added twice.</summary>
        public void AddExternalEvent(string stEvent)
        {
            // Adding EV1 when ev1 is listed leaves the list unchanged, so the first spelling is
            // the one kept.
            if (_externalEvents.FindIndex(st => string.Equals(st, stEvent, StringComparison.OrdinalIgnoreCase)) < 0)
                _externalEvents.Add(stEvent);
        }

        public void RemoveExternalEvent(string stEvent)
        {
            // Removes every entry that matches, ignoring case.
            _externalEvents.RemoveAll(st => string.Equals(st, stEvent, StringComparison.OrdinalIgnoreCase));
        }

        public List<ISysEvent> SystemEventList
        {
            get { return _systemEvents; }
            // A null list is replaced by an empty one, so readers never see null.
            set { _systemEvents = value ?? new List<ISysEvent>(); }
        }

        #endregion

        #region Parent tasks

        /// <summary>The tasks of the device application that tasks of this configuration may run synchronized to.</summary>
        public IList<Guid> ParentTasks
        {
            get { return _parentTasks; }
        }

        public Guid ParentApplication
        {
            get { return _parentApplication; }
        }

        public void RegisterParentTasks(Guid[] guidsToRegister, Guid guidApplication)
        {
            // The array is copied into a new list, so later changes to the caller's array do not
            // reach it. A null array throws.
            _parentTasks = new List<Guid>(guidsToRegister);
            _parentApplication = guidApplication;
        }

        public void UnregisterParentTasks()
        {
            // A new empty list is created, so a list obtained earlier from ParentTasks keeps its
            // old entries.
            _parentTasks = new List<Guid>();
            _parentApplication = Guid.Empty;
        }

        #endregion

        #region Task groups

        /// <summary>A multicore target groups the tasks.</summary>
        public bool UseTaskGroups
        {
            get { return MultiCore; }
        }

        /// <summary>The groups of the tasks; the default group until others are set.</summary>
        public ITaskGroup[] GetTaskGroups()
        {
            // The default group is built anew on each call and never stored. Changes made to it
            // are lost unless they are passed to SetTaskGroups.
            if (_taskGroups.Count == 0)
                return new ITaskGroup[] { new TaskGroup(TaskGroup.DEFAULT_GROUP_NAME, (int)TaskGroupType.TASK_GROUP_ALL_CORES, true) };
            return _taskGroups.ToArray();
        }

        public ITaskGroup GetTaskGroup(string stGroupname)
        {
            // Matches the group name exactly, with case. Returns null when no group has the name.
            return Array.Find(GetTaskGroups(), group => group.Groupname == stGroupname);
        }

        public void SetTaskGroups(ITaskGroup[] taskGroups)
        {
            // Copies the array into a new list. Passing an empty array brings back the default
            // group.
            _taskGroups = new List<ITaskGroup>(taskGroups);
        }

        public ITaskGroup CreateTaskGroup()
        {
            // The group is not added here. It counts only once it is passed to SetTaskGroups.
            return new TaskGroup();
        }

        #endregion

        #region IObject

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[0]; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            // No generator is needed, since GetContentString has no positions to map.
            get { return null; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string stName)
        {
            // Any non-empty name is allowed. Unlike a task, the configuration need not be named by
            // an identifier.
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Only an application may hold the configuration, the same rule the factory applies.
            return parentObject is IApplicationObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(ITaskObject).IsAssignableFrom(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns -1 for a wrong parent or for any child that is not a task, and 0 when the
            // relationships are valid. A null child array counts as no children.
            if (!AcceptsParentObject(parentObject))
                return -1;
            if (childObjects != null)
                foreach (IObject child in childObjects)
                    if (!(child is ITaskObject))
                        return -1;
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // There is no searchable text, so every position gives empty.
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        #endregion

        #region ILanguageModelProvider

        /// <summary>
        /// The implicit data types, the global variables that describe the tasks to the runtime,
        /// one function per task that calls its program units (with the event function of an
        /// event task) and the program that hands the tasks to the runtime.
        /// </summary>
        public string GetLanguageModel()
        {
            // Tasks and target settings are both reached through the meta object.
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");
            // Read once for all four flags. LocalTargetSettings takes each flag from these
            // settings.
            ITargetSettings ts = TargetSettings;
            bool bByteSupport = LocalTargetSettings.ByteSupport.GetBoolValue(ts);
            bool bSimpleTaskConfig = LocalTargetSettings.SimpleCycle.GetBoolValue(ts);
            bool bCycleControl = LocalTargetSettings.CycleControlInIec.GetBoolValue(ts);
            bool bProfiling = LocalTargetSettings.SupportProfiling.GetBoolValue(ts);
            // The application's guid, or Guid.Empty when there is none, identifies the model in
            // the root attribute.
            IApplicationObject application = Common.FindApplicationObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            LanguageModelContents contents = new LanguageModelContents(this);

            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("language-model");
            writer.WriteAttributeString("application-id", XmlConvert.ToString(application != null ? application.MetaObject.ObjectGuid : Guid.Empty));

            WriteElement(writer, "data-type", LanguageModelContents.KIND_OF_TASK_ENUM_GUID_OLD, LanguageModelContents.KIND_OF_TASK_ENUM_NAME, LanguageModelContents.KIND_OF_TASK_ENUM, null);
            WriteElement(writer, "data-type", LanguageModelContents.JITTER_DISTRIBUTION_STRUCT_GUID_OLD, LanguageModelContents.JITTER_DISTRIBUTION_STRUCT_NAME, LanguageModelContents.JITTER_DISTRIBUTION_STRUCT, null);
            // The group structure exists only on a multicore target. Its id is derived from this
            // object's guid.
            if (UseTaskGroups)
                WriteElement(writer, "data-type", Derive(_metaObject.ObjectGuid, 1), LanguageModelContents.TASKGROUP_STRUCT_NAME, LanguageModelContents.TASKGROUP_STRUCT, null);
            // The task structure is chosen by compiler version and byte support in GetTaskStruct.
            WriteElement(writer, "data-type", LanguageModelContents.TASK_STRUCT_GUID_OLD, LanguageModelContents.TASK_STRUCT_NAME, GetTaskStruct(bByteSupport), null);
            WriteElement(writer, "data-type", LanguageModelContents.TASK_CONFIG_INFO_STRUCT_GUID_OLD, LanguageModelContents.TASK_CONFIG_INFO_STRUCT_NAME, LanguageModelContents.CreateTaskConfigInfoStruct(this, bByteSupport), null);
            WriteElement(writer, "global-interface", LanguageModelContents.TASK_GLOBAL_VARS_GUID_OLD, LanguageModelContents.TASK_GLOBAL_VARS_NAME, contents.CreateTaskConfigVariables(this, bProfiling, bSimpleTaskConfig, bByteSupport, false), null);
            // An empty body still writes an empty body element, unlike null.
            WriteElement(writer, "pou", LanguageModelContents.SYS_SETUP_POU_GUID_OLD, LanguageModelContents.SYS_SETUP_POU_NAME, LanguageModelContents.GetSysSetupTasksInterface(), string.Empty);
            WriteElement(writer, "pou", LanguageModelContents.SETUP_CALL_POU_GUID_OLD, LanguageModelContents.SETUP_CALL_POU_NAME, LanguageModelContents.SETUP_CALL_POU_INTERFACE, LanguageModelContents.Get_Setup_Call_Body());

            // The index i counts only tasks kept in the build, so it is a task's position among
            // those, not among all children.
            ITaskObject[] tasks = TasksNotExcludedFromBuild;
            for (int i = 0; i < tasks.Length; i++)
            {
                ITaskObject task = tasks[i];
                // Each task gets ids derived from its own guid: 1 for its task unit and 2 for its
                // event function, so the two never match each other.
                WriteElement(writer, "pou", Derive(task.MetaObject.ObjectGuid, 1), LanguageModelContents.GetTaskPOUName(task.Name),
                    LanguageModelContents.CreateTaskPOUInterface(task.Name, bCycleControl, bSimpleTaskConfig), contents.CreateTaskPOUBody(task, i, this, bCycleControl));
                if (LanguageModelContents.NeedsEventFunction(task))
                    WriteElement(writer, "pou", Derive(task.MetaObject.ObjectGuid, 2), LanguageModelContents.EventFunctionName(task),
                        LanguageModelContents.CreateEventFunctionInterface(task), LanguageModelContents.CreateEventFunctionBody(task));
            }
            writer.WriteEndElement();
            // Close flushes the XML into the StringWriter before its text is read.
            writer.Close();
            return sw.ToString();
        }

        /// <summary>The task structure the runtime of the compiler version (and string kind) expects.</summary>
        private string GetTaskStruct(bool bByteSupport)
        {
            // Checks run newest first, so the first version the compiler reaches wins. Without
            // byte support only two variants exist. Example: with byte support, compiler 3.5.11
            // and a single-core target give TASK_STRUCT_V3560, and the same on a multicore target
            // gives TASK_STRUCT_VERSION3.
            ICompilerVersionManager versions = APEnvironment.CompilerVersionMgr;
            if (!bByteSupport)
                return versions.CompilerVersionGreaterEq(3, 5, 6, 0) ? LanguageModelContents.TASK_STRUCT_WITHOUT_BYTE_V3560 : LanguageModelContents.TASK_STRUCT_WITHOUT_BYTE;
            // From 3.5.12 the choice follows UseTaskGroups, which is true exactly when the target
            // is multicore.
            if (versions.CompilerVersionGreaterEq(3, 5, 12, 0))
                return UseTaskGroups ? LanguageModelContents.TASK_STRUCT_VERSION4 : LanguageModelContents.TASK_STRUCT_V3560;
            if (versions.CompilerVersionGreaterEq(3, 5, 11, 0))
                return MultiCore ? LanguageModelContents.TASK_STRUCT_VERSION3 : LanguageModelContents.TASK_STRUCT_V3560;
            if (versions.CompilerVersionGreaterEq(3, 5, 9, 0))
                return LanguageModelContents.TASK_STRUCT_VERSION3;
            if (versions.CompilerVersionGreaterEq(3, 5, 6, 0))
                return LanguageModelContents.TASK_STRUCT_V3560;
            if (versions.CompilerVersionGreaterEq(3, 5, 0, 0))
                return LanguageModelContents.TASK_STRUCT_V3500;
            if (versions.CompilerVersionGreaterEq(3, 3, 1, 0))
                return LanguageModelContents.TASK_STRUCT_V3310;
            return LanguageModelContents.TASK_STRUCT;
        }

        /// <summary>A body of null writes an element with the declaration only.</summary>
        private static void WriteElement(XmlWriter writer, string stElement, Guid guid, string stName, string stInterface, string stBody)
        {
            // Writes the element with id and name attributes, an interface child and, if a body is
            // given, a body child.
            writer.WriteStartElement(stElement);
            writer.WriteAttributeString("id", XmlConvert.ToString(guid));
            writer.WriteAttributeString("name", stName);
            writer.WriteElementString("interface", stInterface);
            if (stBody != null)
                writer.WriteElementString("body", stBody);
            writer.WriteEndElement();
        }

        /// <summary>A guid of its own for the n-th piece of code generated for an object.</summary>
        private static Guid Derive(Guid guid, byte n)
        {
            // XOR on the last byte makes n = 1 and n = 2 give guids that differ from the source
            // and from each other. The same input always gives the same guid, so ids stay stable
            // between generations.
            byte[] bytes = guid.ToByteArray();
            bytes[15] ^= n;
            return new Guid(bytes);
        }

        #endregion
    }
}
