/*
 * Status snapshot of a running trace: packet and trigger state, start and trigger timestamps, and
 * the trigger start date. Setting the trigger timestamp also records its distance from the trace
 * start in a history list without duplicates. The start timestamp must therefore be set first, so
 * that each offset is measured from the current start.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{A9F0FED2-7BEA-468b-A163-C84948F9D008}")]
    [StorageVersion("3.3.0.0")]
    public class TraceRecordStatus : GenericObject2, ITraceMgrStatus
    {
        PacketState _psPacketStatus;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public PacketState psPacketState 
        {
            get { return _psPacketStatus; }
            set { _psPacketStatus = value; }
        }

        ulong _ulTraceStartTimeStamp;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public ulong ulTraceStartTimeStamp 
        {
            get { return _ulTraceStartTimeStamp; }
            set { _ulTraceStartTimeStamp = value; }
        }

        TriggerState _tsTriggerState;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public TriggerState tsTriggerState 
        {
            get { return _tsTriggerState; }
            set { _tsTriggerState = value; }
        }

        DateTime _dtTriggerStartDate = DateTime.MinValue;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public DateTime dtTriggerStartDate
        {
            get { return _dtTriggerStartDate; }
            set { _dtTriggerStartDate = value;}
        }

        ulong _ulTriggerTimeStamp;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public ulong ulTriggerTimeStamp 
        {
            get { return _ulTriggerTimeStamp; }
            // Creates the history on first use. Only a nonzero stamp later than the start adds an
            // entry. Example: with start 1000, trigger 1500 adds 500; setting 1500 again adds
            // nothing, and a trigger of 900 becomes the current stamp but is not recorded.
            set
            {
                _ulTriggerTimeStamp = value;
                if (_alTriggerTimeStampHistory == null)
                {
                    _alTriggerTimeStampHistory = new List<ulong>();
                }
                if (_ulTriggerTimeStamp != 0 && _ulTriggerTimeStamp > _ulTraceStartTimeStamp)
                {
                    ulong difference = _ulTriggerTimeStamp - _ulTraceStartTimeStamp;
                    if (!_alTriggerTimeStampHistory.Contains(difference))
                    {
                        _alTriggerTimeStampHistory.Add(difference);
                    }
                }
            }
        }
        /// <summary>
        /// Offsets in the same units as the timestamps. The list stays null until the trigger stamp
        /// is first set, unless it is assigned directly.
        /// </summary>
        List<ulong> _alTriggerTimeStampHistory;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public List<ulong> alTriggerTimeStampHistory
        {
            get { return _alTriggerTimeStampHistory; }
            set { _alTriggerTimeStampHistory = value; }
        }
    }
}
