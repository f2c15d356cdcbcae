using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An alarm of an alarm group: its ID (the ID of its message in the group's text list), the
    /// observation that raises it, the alarm class it belongs to, its latch variables, further
    /// messages and its options.
    /// </summary>
    [TypeGuid("{E8A7B8A5-0C67-4A0F-9B0B-2B2C6E9D3A11}")]
    [StorageVersion("3.4.3.0")]
    public class Alarm : GenericObject2, IAlarm3
    {
        [DefaultSerialization("ID")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stID = string.Empty;

        [DefaultSerialization("ObservationType")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IObservationType _observationType;

        [DefaultSerialization("AlarmClass")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _alarmClassGuid = Guid.Empty;

        [DefaultSerialization("LatchVariables")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _latchVariables = new ArrayList();

        [DefaultSerialization("MessageIDs")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _messageIDs = new ArrayList();

        [DefaultSerialization("MinPendingTime")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stMinPendingTime = string.Empty;

        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private uint _uiInternalID;

        [DefaultSerialization("HigherPrioAlarm")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stHigherPrioAlarm = string.Empty;

        [DefaultSerialization("Deactivation")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stDeactivation = string.Empty;

        public string ID
        {
            get { return _stID; }
            set { _stID = value ?? string.Empty; }
        }

        public IObservationType ObservationType
        {
            get { return _observationType; }
            set { _observationType = value; }
        }

        public string MinPendingTime
        {
            get { return _stMinPendingTime; }
            set { _stMinPendingTime = value ?? string.Empty; }
        }

        public uint InternalID
        {
            get { return _uiInternalID; }
            set { _uiInternalID = value; }
        }

        public string HigherPrioAlarm
        {
            get { return _stHigherPrioAlarm; }
            set { _stHigherPrioAlarm = value ?? string.Empty; }
        }

        public string Deactivation
        {
            get { return _stDeactivation; }
            set { _stDeactivation = value ?? string.Empty; }
        }

        public string LatchVariable1
        {
            get { return GetLatchVariable(1); }
        }

        public string LatchVariable2
        {
            get { return GetLatchVariable(2); }
        }

        public int CountLatchVariables
        {
            get { return _latchVariables.Count; }
        }

        /// <summary>The first message is the alarm's own text; further ones follow.</summary>
        public int CountMessages
        {
            get { return 1 + _messageIDs.Count; }
        }

        /// <summary>The latch variable with the number (from 1), empty where there is none.</summary>
        public string GetLatchVariable(int iLatchVariable)
        {
            return 0 < iLatchVariable && iLatchVariable <= _latchVariables.Count ? (string)_latchVariables[iLatchVariable - 1] ?? string.Empty : string.Empty;
        }

        public void SetLatchVariables(params string[] latchVariables)
        {
            _latchVariables = new ArrayList(latchVariables ?? new string[0]);
        }

        /// <summary>The text list ID of the message with the number (from 1); the first is the alarm's ID.</summary>
        public string GetMessageID(int iMessage)
        {
            if (iMessage == 1)
                return _stID;
            return 1 < iMessage && iMessage <= CountMessages ? (string)_messageIDs[iMessage - 2] ?? string.Empty : string.Empty;
        }

        public void SetMessageIDs(params string[] messageIDs)
        {
            _messageIDs = new ArrayList(messageIDs ?? new string[0]);
        }

        /// <summary>
        /// The alarm class the alarm refers to, null for none; throws AlarmClassNotFoundException
        /// when the class is no longer in the project.
        /// </summary>
        public IAlarmClassObject GetAlarmClass(int nProjectHandle)
        {
            if (_alarmClassGuid == Guid.Empty)
                return null;
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, _alarmClassGuid))
                throw new AlarmClassNotFoundException(_alarmClassGuid);
            return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, _alarmClassGuid).Object as IAlarmClassObject;
        }

        public void SetAlarmClass(IAlarmClassObject alarmClass)
        {
            _alarmClassGuid = alarmClass == null || alarmClass.MetaObject == null ? Guid.Empty : alarmClass.MetaObject.ObjectGuid;
        }
    }
}
