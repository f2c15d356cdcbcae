/*
 * Stores the settings shared by all alarm classes: priority, acknowledge method, internal ID and a
 * list of notification actions. Each is a field marked for default serialization and deep
 * duplication, so a duplicated class gets its own values. The properties read and write the fields
 * without checks. The actions sit in an untyped ArrayList behind add, remove and a copying getter.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The base of the alarm classes: priority, acknowledgement, the internal ID and the
    /// notification actions run when an alarm of the class changes its state.
    /// </summary>
    public abstract class AbstractAlarmClassObject : AlarmConfigurationChildObject, IAlarmClassObject2
    {
        /// <summary>
        /// A byte, so priorities range from 0 to 255; the setter below accepts any of them
        /// unchecked.
        /// </summary>
        [DefaultSerialization("Priority")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private byte _byPriority;

        [DefaultSerialization("AcknowledgeMethod")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AcknowledgeMethod _acknowledgeMethod;

        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private uint _uiInternalID;

        [DefaultSerialization("NotificationActions")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _notificationActions = new ArrayList();

        public byte Priority
        {
            get { return _byPriority; }
            set { _byPriority = value; }
        }

        public AcknowledgeMethod AcknowledgeMethod
        {
            get { return _acknowledgeMethod; }
            set { _acknowledgeMethod = value; }
        }

        public uint InternalID
        {
            get { return _uiInternalID; }
            set { _uiInternalID = value; }
        }

        public IAlarmNotificationAction[] NotificationActions
        {
            get
            {
                // Copies into a new array on every read, so changing the returned array never
                // changes the stored list.
                IAlarmNotificationAction[] actions = new IAlarmNotificationAction[_notificationActions.Count];
                _notificationActions.CopyTo(actions);
                return actions;
            }
        }

        public void AddNotificationAction(IAlarmNotificationAction action)
        {
            // No null or duplicate check, so the same action can be added twice.
            _notificationActions.Add(action);
        }

        public void RemoveNotificationActionAt(int nIndex)
        {
            // ArrayList.RemoveAt throws ArgumentOutOfRangeException for an index below zero or not
            // below the count.
            _notificationActions.RemoveAt(nIndex);
        }
    }
}
