/*
 * Describes one task of a task configuration and hands out ids for its program unit calls. The
 * kind selects which interval, event or external-event values matter. All of them are stored
 * whatever the kind, so switching kinds clears nothing. The name comes from the meta object, so it
 * is empty until the task is in a project. Call ids come from a generator whose state is stored as
 * the UsedIds string. They are also the positions that GetContentString maps back to a unit's
 * name.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// A task below a task configuration: how the runtime starts it (its kind with interval, event
    /// or external event), its priority and watchdog, and the program units it calls in order.
    /// </summary>
    [TypeGuid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}")]
    [StorageVersion("3.3.0.0")]
    public class TaskObject : GenericObject2, ITaskObject5, IObject
    {
        public static readonly Guid NamespaceGuid = new Guid("{7E512E21-7B60-402E-BA18-13F1457A2848}");

        [DefaultSerialization("KindOf"), StorageVersion("3.3.0.0")]
        private KindOfTask _kindOf = KindOfTask.Cyclic;

        /// <summary>
        /// Priority and interval are kept as text. A new task is cyclic, with priority 1 and a 20
        /// ms interval.
        /// </summary>
        [DefaultSerialization("Priority"), StorageVersion("3.3.0.0")]
        private string _stPriority = "1";

        [DefaultSerialization("Interval"), StorageVersion("3.3.0.0")]
        private string _stInterval = "t#20ms";

        [DefaultSerialization("IntervalUnit"), StorageVersion("3.3.0.0")]
        private string _stIntervalUnit = "ms";

        [DefaultSerialization("Event"), StorageVersion("3.3.0.0")]
        private string _stEvent = string.Empty;

        [DefaultSerialization("ExternalEvent"), StorageVersion("3.3.0.0")]
        private string _stExternalEvent = string.Empty;

        [DefaultSerialization("Watchdog"), StorageVersion("3.3.0.0")]
        private Watchdog _watchdog = new Watchdog();

        [DefaultSerialization("POUs"), StorageVersion("3.3.0.0")]
        private PouObjectList _pous = new PouObjectList();

        [DefaultSerialization("CustomParameters"), StorageVersion("3.3.0.0")]
        private ParamInstanceList _customParameters = new ParamInstanceList();

        [DefaultSerialization("EventParameters"), StorageVersion("3.3.0.0")]
        private ParamInstanceList _eventParameters = new ParamInstanceList();

        [DefaultSerialization("IntervalParameters"), StorageVersion("3.3.0.0")]
        private ParamInstanceList _intervalParameters = new ParamInstanceList();

        [DefaultSerialization("ExternalEventParameters"), StorageVersion("3.3.0.0")]
        private ParamInstanceList _externalEventParameters = new ParamInstanceList();

        [DefaultSerialization("FreewheelingParameters"), StorageVersion("3.3.0.0")]
        private ParamInstanceList _freewheelingParameters = new ParamInstanceList();

        [DefaultSerialization("Implicit"), StorageVersion("3.3.0.0")]
        private bool _bImplicit;

        [DefaultSerialization("WithinSPSTimeSlicing"), StorageVersion("3.3.0.0")]
        private bool _bWithinSPSTimeSlicing = true;

        /// <summary>
        /// -1 means no core is chosen.
        /// </summary>
        [DefaultSerialization("Core"), StorageVersion("3.5.9.0")]
        private int _nCore = -1;

        [DefaultSerialization("ParentSynchronTask"), StorageVersion("3.5.3.0")]
        private string _stParentSynchronTask = string.Empty;

        /// <summary>
        /// The global:: path is needed because inside this class the name TaskGroup means the
        /// property. A new task joins the default group.
        /// </summary>
        [DefaultSerialization("TaskGroup"), StorageVersion("3.5.12.0")]
        private string _stTaskGroup = global::PELTELOR.ElreVia.TaskConfigObject.TaskGroup.DEFAULT_GROUP_NAME;

        /// <summary>
        /// Each new instance gets a fresh guid, which is stored with it.
        /// </summary>
        [DefaultSerialization("TaskGuid"), StorageVersion("3.5.0.0")]
        private Guid _taskGuid = Guid.NewGuid();

        /// <summary>The ids given to the calls, kept with the task so that no id is given twice.</summary>
        [DefaultSerialization("UsedIds"), StorageVersion("3.3.0.0")]
        private string UsedIds
        {
            get { return _idGen.StoreToString(); }
            set { _idGen.RestoreFromString(value); }
        }

        [NonSerialized]
        private IMetaObject _metaObject;

        /// <summary>
        /// Created with the object. Its state is filled through UsedIds.
        /// </summary>
        [NonSerialized]
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public override object Clone()
        {
            // The copy gets its own generator, restored from this one's state, so ids given later
            // in either task do not affect the other.
            TaskObject copy = (TaskObject)base.Clone();
            copy._idGen = new LocalUniqueIdGenerator();
            copy._idGen.RestoreFromString(_idGen.StoreToString());
            return copy;
        }

        public string Name
        {
            // Empty outside a project.
            get { return _metaObject != null ? _metaObject.Name : string.Empty; }
        }

        public KindOfTask KindOf
        {
            get { return _kindOf; }
            set { _kindOf = value; }
        }

        public string Priority
        {
            get { return _stPriority; }
            set { _stPriority = value; }
        }

        public string Interval
        {
            get { return _stInterval; }
            set { _stInterval = value; }
        }

        public string IntervalUnit
        {
            get { return _stIntervalUnit; }
            set { _stIntervalUnit = value; }
        }

        public string Event
        {
            get { return _stEvent; }
            set { _stEvent = value; }
        }

        public string ExternalEvent
        {
            get { return _stExternalEvent; }
            set { _stExternalEvent = value; }
        }

        public IWatchdog Watchdog
        {
            get { return _watchdog; }
        }

        public IPouObjectList POUs
        {
            get { return _pous; }
        }

        public IParamInstanceList CustomParameters
        {
            get { return _customParameters; }
        }

        public IParamInstanceList EventParameters
        {
            get { return _eventParameters; }
        }

        public IParamInstanceList IntervalParameters
        {
            get { return _intervalParameters; }
        }

        public IParamInstanceList ExternalEventParameters
        {
            get { return _externalEventParameters; }
        }

        public IParamInstanceList FreewheelingParameters
        {
            get { return _freewheelingParameters; }
        }

        public bool Implicit
        {
            get { return _bImplicit; }
            set { _bImplicit = value; }
        }

        public bool WithinSPSTimeSlicing
        {
            get { return _bWithinSPSTimeSlicing; }
            set { _bWithinSPSTimeSlicing = value; }
        }

        public int Core
        {
            get { return _nCore; }
            set { _nCore = value; }
        }

        public string ParentSynchronTask
        {
            get { return _stParentSynchronTask; }
            set { _stParentSynchronTask = value; }
        }

        public string TaskGroup
        {
            get { return _stTaskGroup; }
            set { _stTaskGroup = value; }
        }

        public Guid TaskGuid
        {
            get { return _taskGuid; }
        }

        /// <summary>A call of the program unit with an id no other call of the task has.</summary>
        public IPouObject CreatePOU(string stPou)
        {
            // Marks the ids of existing calls as used first, so an id already in the list is not
            // given out again.
            foreach (IPouObject pou in _pous)
                _idGen.Use(pou.Id);
            // The new call is not added to POUs here.
            return new PouObject(stPou, _idGen.GetNext(true));
        }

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
            get { return _idGen; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        /// <summary>A task is named by an identifier: the generated code declares variables after it.</summary>
        public bool CheckName(string stName)
        {
            // Unlike the configuration, a task refuses any name that is not an identifier.
            return LanguageModelContents.IsIdentifier(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is ITaskConfigObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns 0 only under a task configuration with no children, otherwise -1.
            return AcceptsParentObject(parentObject) && (childObjects == null || childObjects.Length == 0) ? 0 : -1;
        }

        /// <summary>The name of the program unit whose call has the position as its id.</summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // The position is a call id, not a text offset. With calls of ids 3 and 5 and position
            // 5, the second unit's name is returned and nLength is set to its length. nPosition
            // stays unchanged.
            foreach (IPouObject pou in _pous)
            {
                if (pou.Id == nPosition)
                {
                    nLength = pou.Name.Length;
                    return pou.Name;
                }
            }
            // When nothing matches, nLength is left as it was.
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            long nPos = nPosition;
            int nLength = 0;
            string st = GetContentString(ref nPos, ref nLength, false);
            // Falls back to the task's own name when no call has that id.
            return st.Length > 0 ? st : Name;
        }

        #endregion

        /// <summary>
        /// Adds no members to DefaultUniqueIdGenerator.
        /// </summary>
        internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }
    }
}
