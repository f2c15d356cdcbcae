using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An alarm group: its alarms, the text list beside it that holds their messages, its own
    /// deactivation expression and its internal ID. Its code is the alarm group block that the
    /// alarm group code generator writes.
    /// </summary>
    [TypeGuid("{F2B7D6C4-5A93-4E1D-8C27-96B0D3E4A512}")]
    [StorageVersion("3.4.3.0")]
    public class AlarmGroupObject : AlarmConfigurationChildObject, IAlarmGroupObject, ILanguageModelProvider,
        ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportsGenericRefactoringOperation
    {
        [DefaultSerialization("Alarms")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _alarms = new ArrayList();

        [DefaultSerialization("TextListGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _textListGuid = Guid.Empty;

        [DefaultSerialization("TextListName")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stTextListName;

        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private uint _uiInternalID;

        [DefaultSerialization("Deactivation")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stDeactivation = string.Empty;

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AlarmGroupLanguageModelData _languageModelData = new AlarmGroupLanguageModelData();

        private ITextListObject _textList;

        public IAlarm[] Alarms
        {
            get
            {
                IAlarm[] alarms = new IAlarm[_alarms.Count];
                _alarms.CopyTo(alarms);
                return alarms;
            }
        }

        public void AddAlarm(Alarm alarm)
        {
            _alarms.Add(alarm);
        }

        public uint InternalID
        {
            get { return _uiInternalID; }
            set { _uiInternalID = value; }
        }

        /// <summary>The condition under which the whole group is deactivated, empty for none.</summary>
        public string Deactivation
        {
            get { return _stDeactivation; }
            set { _stDeactivation = value ?? string.Empty; }
        }

        internal AlarmGroupLanguageModelData LanguageModelData
        {
            get { return _languageModelData; }
        }

        /// <summary>
        /// The text list that holds the messages of the alarms, by its guid and the name it had; null
        /// before the group is added to a project.
        /// </summary>
        public NameGuidReference TextListReference
        {
            get { return _textListGuid == Guid.Empty ? null : new NameGuidReference(_textListGuid, _stTextListName); }
            set
            {
                _textListGuid = value == null ? Guid.Empty : value.Guid;
                _stTextListName = value == null ? null : value.Name;
                _textList = null;
            }
        }

        /// <summary>
        /// The text list of the group, read through its reference; a group whose reference is gone
        /// takes the text list beside it of its own name. Throws TextListNotFoundException when the
        /// referenced text list is not in the project. Setting null makes it read again.
        /// </summary>
        public ITextListObject TextList
        {
            get
            {
                if (_textList == null && MetaObject != null)
                {
                    int nProjectHandle = MetaObject.ProjectHandle;
                    if (_textListGuid == Guid.Empty)
                    {
                        foreach (IObject obj in APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ITextListObject), MetaObject.ParentObjectGuid))
                        {
                            if (obj.MetaObject != null && obj.MetaObject.Name == MetaObject.Name)
                                TextListReference = new NameGuidReference(obj.MetaObject.ObjectGuid, obj.MetaObject.Name);
                        }
                    }
                    if (_textListGuid != Guid.Empty)
                    {
                        if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, _textListGuid))
                            throw new TextListNotFoundException(_stTextListName);
                        _textList = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, _textListGuid).Object as ITextListObject;
                    }
                }
                return _textList;
            }
            set { _textList = value; }
        }

        /// <summary>
        /// Lets the group take its text list anew: by the reference where it resolves, else by name.
        /// </summary>
        public void SetChanged()
        {
            _textList = null;
            if (MetaObject != null && _textListGuid != Guid.Empty && !APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, _textListGuid))
                TextListReference = null;
        }

        /// <summary>
        /// Alarms whose alarm class is no longer in the project lose their class.
        /// </summary>
        public void ReleaseAlarmClassReferences(int nProjectHandle)
        {
            foreach (IAlarm alarm in _alarms)
            {
                try
                {
                    alarm.GetAlarmClass(nProjectHandle);
                }
                catch (AlarmClassNotFoundException)
                {
                    alarm.SetAlarmClass(null);
                }
            }
        }

        /// <summary>True when an alarm storage stands beside the group in its alarm configuration.</summary>
        public bool IsAlarmStorageConfigured()
        {
            if (MetaObject == null)
                return false;
            return 0 < APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmStorageObject), MetaObject.ParentObjectGuid).Count;
        }

        public bool ContainsAlarmID0()
        {
            foreach (Alarm alarm in _alarms)
            {
                if (alarm.InternalID == 0)
                    return true;
            }
            return false;
        }

        public bool ContainsAmbigousAlarmIDs()
        {
            HashSet<uint> ids = new HashSet<uint>();
            foreach (Alarm alarm in _alarms)
            {
                if (!ids.Add(alarm.InternalID))
                    return true;
            }
            return false;
        }

        /// <summary>Alarms with the internal ID 0 get new IDs; true when one changed.</summary>
        public bool EliminateInternalAlarmIDs0()
        {
            bool bChanged = false;
            foreach (Alarm alarm in _alarms)
            {
                if (alarm.InternalID == 0)
                {
                    alarm.InternalID = NextInternalID();
                    bChanged = true;
                }
            }
            return bChanged;
        }

        /// <summary>Each alarm whose internal ID an earlier alarm has gets a new one; true when one changed.</summary>
        public bool DistributeInternalAlarmIDs()
        {
            bool bChanged = false;
            HashSet<uint> ids = new HashSet<uint>();
            foreach (Alarm alarm in _alarms)
            {
                if (!ids.Add(alarm.InternalID))
                {
                    alarm.InternalID = NextInternalID();
                    ids.Add(alarm.InternalID);
                    bChanged = true;
                }
            }
            return bChanged;
        }

        private uint NextInternalID()
        {
            foreach (Alarm alarm in _alarms)
                UniqueIdGenerator.Use(alarm.InternalID);
            UniqueIdGenerator.Use(0);
            return (uint)UniqueIdGenerator.GetNext(true);
        }

        /// <summary>The alarm group block with its helper blocks, for the group itself (no data source).</summary>
        public string GetLanguageModel()
        {
            return new AlarmGroupSTCodeGenerator(this, string.Empty, string.Empty, null).GetLanguageModel(new List<List<string>>());
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            if ((EditorPosition)(node.Position & 0xFF) != ErrorPositionDescriptor.Deactivation)
                return false;
            _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
            return true;
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }

        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            if ((EditorPosition)(node.Position & 0xFF) != ErrorPositionDescriptor.Deactivation || string.IsNullOrEmpty(_stDeactivation))
                return false;
            return refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stDeactivation);
        }
    }
}
