/*
 * Shows one received alarm as a tree-table row with its sequence number, local alarm time, alarm
 * type name and a diagnostic message, and gives a help text as the tooltip of the message column.
 * GetAlarmData builds the message, the tooltip and the decoded specifier, and it runs whenever
 * DiagFactory is assigned. The node must therefore get its factory before its row is displayed.
 * The node is read-only, and SetValue ignores input.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class AlarmNode : AbstractTreeNode, ITreeTableNode2
    {
        #region - Alarm
        private AlarmNotification alarm;
        internal AlarmNotification Alarm
        {
            get { return alarm; }
        }
        #endregion

        /// <summary>
        /// This is created only in GetAlarmData; until DiagFactory has been assigned it is null and
        /// the sequence column cannot be read.
        /// </summary>
        AlarmSpecifier alarmSpecifier;

        #region - DiagFactory
        private DiagMessageFactory _diagFactory;
        internal DiagMessageFactory DiagFactory
        {
            // Each assignment rebuilds the specifier and the message from the stored alarm, using
            // the new factory.
            set 
            { 
                _diagFactory = value;
                GetAlarmData(alarm);
            }
            get { return _diagFactory; }
        }
        #endregion

        private string message = String.Empty;

        public AlarmNode(AlarmNotification alarm, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.alarm = alarm;
        }

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)

            {
                case DiagColumn.AlarmSequence:
                    return alarmSpecifier.SequenceNumber;

                case DiagColumn.AlarmTime:
                    // The time is converted with the machine's current time zone and formatted
                    // with the current culture's default date and time format.
                    DateTime localTime = TimeZone.CurrentTimeZone.ToLocalTime(alarm.AlarmTime);
                    return localTime.ToString();

                case DiagColumn.AlarmType:
                    return this.GetText(alarm.AlarmType);

                case DiagColumn.Message:
                    return message;

                // Any column other than the four DiagColumn indices shows an empty cell.
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Maps each listed PNAlarmType to a display name; a value without a case is shown as its
        /// raw 16-bit number in four hex digits, so a raw 31 would show as 0x001F.
        /// </summary>
        private object GetText(PNAlarmType alarmType)
        {
            switch (alarmType)
            {
                case PNAlarmType.RESERVED:
                    return "Reserved";

                case PNAlarmType.DIAGNOSIS:
                    return "Diagnosis";

                case PNAlarmType.PROCESS:
                    return "Process";

                case PNAlarmType.PULL:
                    return "Pull";

                case PNAlarmType.PLUG:
                    return "Plug";

                case PNAlarmType.STATUS:
                    return "Status";

                case PNAlarmType.UPDATE:
                    return "Update";

                case PNAlarmType.REDUNDANCY:
                    return "Media Redundancy";

                case PNAlarmType.CONTROLLED_BY_SUPERVISOR:
                    return "Controlled by supervisor";

                case PNAlarmType.RELEASED:
                    return "Released";

                case PNAlarmType.PLUG_WRONG_MODULE:
                    return "Plug Wrong Submodule";

                case PNAlarmType.RETURN_OF_SUBMODULE:
                    return "Return of Submodule";

                case PNAlarmType.DIAGNOSIS_DISAPPEARS:
                    return "Diagnosis disappears";

                case PNAlarmType.MULTICAST_MISMATCH:
                    return "Multicast communication mismatch";

                case PNAlarmType.PORT_DATA_CHANGED:
                    return "Port data change";

                case PNAlarmType.SYNC_DATA_CHANGED:
                    return "Sync data changed";

                case PNAlarmType.ISOCHRONOUS_MODE_PROBLEM:
                    return "Isochronous mode problem";

                case PNAlarmType.NETWORK_COMPONENT_PROBLEM:
                    return "Network component problem";

                case PNAlarmType.TIME_DATA_CHANGED:
                    return "Time data changed";

                case PNAlarmType.DFP_PROBLEM_NOTIFICATION:
                    return "Dynamic Frame Packing problem";

                case PNAlarmType.MRDP_PROBLEM_NOTIFICATION:
                    return "MRPD problem";

                case PNAlarmType.SYSTEM_REDUNDANCY_NOTIFICATION:
                    return "System Redundancy";

                case PNAlarmType.MULTIPLE_INTERFACE_MISMATCH_NOTIFICATION:
                    return "Multiple interface mismatch";

                case PNAlarmType.UPLOAD_RETRIEVAL:
                    return "Upload and retrieval";

                case PNAlarmType.PULL_MODULE:
                    return "Pull module";

                default:
                    return String.Format("0x{0:X4}", (ushort)alarm.AlarmType);
            }
        }

        /// <summary>
        /// Only the message column has a tooltip: the help text chosen in GetAlarmData, or empty if
        /// none was found.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case DiagColumn.Message:
                    return tootip;
                default:
                    return String.Empty;
            }
        }

        string tootip = String.Empty;

        private void GetAlarmData(AlarmNotification alarm)
        {
            // The specifier is decoded before the factory lookup, so the sequence number is
            // available even if the lookup throws.
            alarmSpecifier = new AlarmSpecifier(alarm.AlarmSpecifier);

            DiagMessage errorData = null;

            {
                try
                {
                    // Any exception from the factory is caught. errorData then stays null, so the
                    // placeholder text below is kept and the tooltip is left as it was.
                    errorData = DiagFactory.GetErrorMessage(alarm);
                }
                catch (Exception)
                {
                    message = " < corrupt alarm data > ";
                }
                // A null result without an exception leaves message unchanged, which is empty on a
                // first call.
                if (errorData != null)
                {
                    message = errorData.message;
                    if (message == null)
                        message = String.Empty; 
                    // With extended diagnosis the extended text is appended, so texts "A" and "B"
                    // give "A - B".
                    if (errorData.hasExtDiag && !String.IsNullOrEmpty(errorData.extMessage))
                        message += " - " + errorData.extMessage;

                    if (!String.IsNullOrEmpty(errorData.help))
                        tootip = errorData.help;
                    // When both help texts exist, the extended help wins because it is assigned
                    // last.
                    if (errorData.hasExtDiag && !string.IsNullOrEmpty(errorData.extHelp))
                        tootip = errorData.extHelp;
                }
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {

        }
    }
}
