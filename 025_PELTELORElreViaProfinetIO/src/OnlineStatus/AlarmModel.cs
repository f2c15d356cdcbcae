/*
 * Holds the live diagnostic state of one submodule: its state word, its diagnosis indicator and
 * the alarms collected for it. CreateWatchpoints subscribes to two host parameters, and their
 * callbacks write SubmoduleState and DiagIndicator. Only a changed DiagIndicator raises
 * DiagIndicatorUpdated. Reset drops the watchpoints and restores the constructed values, after
 * which CreateWatchpoints must be called again to get updates.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class AlarmModel
    {
        #region Properties

        #region - SubmoduleNr
        private ushort _submoduleNr;
        public ushort SubmoduleNr
        {
            set { _submoduleNr = value; }
            get { return _submoduleNr; }
        }
        #endregion

        #region - Submodule
        private Submodule _submodule;
        internal Submodule Submodule
        {
            set { _submodule = value; }
            get { return _submodule; }
        }
        #endregion

        #region - Alarms
        /// <summary>
        /// The setter replaces the list outright; Reset clears whichever list is current at that
        /// time.
        /// </summary>
        private List<AlarmNotification> _Alarms = new List<AlarmNotification>();
        internal List<AlarmNotification> Alarms
        {
            set { _Alarms = value; }
            get { return _Alarms; }
        }
        #endregion

        #region - DiagIndicator
        internal event EventHandler DiagIndicatorUpdated;

        private ushort _DiagIndicator;
        public ushort DiagIndicator
        {
            set
            {
                // Writing the same value again raises nothing, so listeners see only real changes.
                if (value != _DiagIndicator)
                {
                    _DiagIndicator = value;
                    if (DiagIndicatorUpdated != null)
                        DiagIndicatorUpdated(this, new EventArgs());
                }
            }
            get { return _DiagIndicator; }
        }
        #endregion

        #region - SubmoduleState
        private ushort _SubmoduleState;
        public ushort SubmoduleState
        {
            set { _SubmoduleState = value; }
            get { return _SubmoduleState; }
        }
        #endregion

        #endregion

        private WatchpointManager wm = new WatchpointManager();


        public AlarmModel()
        {
            // 0x7FFF is the starting state word, and Reset restores the same value.
            _SubmoduleState = 0x7FFF;
        }

        #region - internal Methods

        internal void CreateWatchpoints(IConnector con)
        {
            // SubmoduleNr selects the parameter, so it must be set before this call; a parameter
            // the host does not have is skipped.
            IParameter parDiag = con.HostParameterSet.GetParameter(ParamIDFactory.CreateSubmoduleDiagID(SubmoduleNr));
            if (parDiag != null)
            {
                wm.CreateWatchpoint(parDiag, delegate(IOnlineVarRef varRef)
                {
                    this.SubmoduleState = this.wm.GetValue<ushort>(varRef);
                });
            }
            // The indicator parameter uses the ID right after the submodule's diagnosis ID.
            IParameter parDiagIndic = con.HostParameterSet.GetParameter(ParamIDFactory.CreateSubmoduleDiagID(SubmoduleNr) + 1);
            if (parDiagIndic != null)
            {
                wm.CreateWatchpoint(parDiagIndic, delegate(IOnlineVarRef varRef)
                {
                    this.DiagIndicator = this.wm.GetValue<ushort>(varRef);
                });
            }
        }

        internal void RemoveWatchpoints()
        {
            wm.RemoveWatchpoints();
        }

        internal void Reset()
        {
            RemoveWatchpoints();
            // These fields are written directly, bypassing the DiagIndicator setter, so a reset
            // never raises DiagIndicatorUpdated.
            _DiagIndicator = 0;
            _SubmoduleState = 0x7FFF;
            Alarms.Clear();
        }
        #endregion
    }
}
