/*
 * Drives the online status page of one device, module or submodule. Connector status flags from
 * the device controller set a device state, and watchpoints on module and submodule state
 * parameters decide whether diagnosis must be shown. Diagnosis records and alarms are fetched
 * through asynchronous services and handed to the StatusPageControl. Register must run first: it
 * resolves the configuration, builds one AlarmModel per submodule and starts a WatchpointMonitor
 * whose start and stop events create and remove the watchpoints. The flags inVarUpdate and
 * loadingDiag and the processedAlarms list keep callbacks from issuing overlapping requests. The
 * file also holds readers for block headers and multiple block headers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    internal class DiagController 
    {
        private WatchpointMonitor watchpointMonitor;
        private RecordDataReadService recordDataReadService;
        /// <summary>
        /// Owns the state-parameter watchpoints created in StartMonitoring; UpdateModuleStates
        /// refreshes them and StopMonitoring removes them.
        /// </summary>
        private WatchpointManager wm = new WatchpointManager();

        private int projectHandle;
        private Guid objectGuid;
        private int connectorID;
        private int moduleType;
        
        private Module module; 
        private List<Submodule> internalSubmodules = new List<Submodule>();
        private List<AlarmModel> alarmModels = new List<AlarmModel>();

        /// <summary>
        /// Shared by diagnosis reads, alarm reads and acknowledgements; each completion callback
        /// closes it, and Register sets its slave address and master GUID.
        /// </summary>
        private ProfinetServices _service = new ProfinetServices();
        private StatusPageControl view;
        /// <summary>
        /// Set only while UpdateModuleStates refreshes the watchpoints, so state callbacks arriving
        /// meanwhile store their values without starting a diagnosis read of their own.
        /// </summary>
        private bool inVarUpdate;

        /// <summary>
        /// Reset value is 0xFFFF; CheckDiagRequired treats any other value as needing diagnosis.
        /// </summary>
        private ushort moduleState;
        /// <summary>
        /// Set once UpdateConnectorFlags has computed a device state and cleared by StopMonitoring;
        /// state callbacks start reads only while it is set.
        /// </summary>
        private bool deviceStateUpdated;
        /// <summary>
        /// hasModuleState records whether a module state watchpoint exists and submoduleStateCount
        /// how many submodule watchpoints were created; CheckDiagStatesUpdated compares the
        /// received values against these.
        /// </summary>
        private bool hasModuleState;
        private bool moduleStateUpdated;
        private int submoduleStateCount;
        /// <summary>
        /// Latest state per submodule number; it is emptied on each reset, so its count shows how
        /// many submodules have reported since.
        /// </summary>
        private Dictionary<int, ushort> submoduleStates = new Dictionary<int, ushort>();

        /// <summary>
        /// Guard against overlapping record reads: set by LoadDiag, cleared in RecvDiagData or when
        /// sending throws.
        /// </summary>
        private bool loadingDiag;
        /// <summary>
        /// When true, alarms are read and acknowledged for the whole module with subslot 0;
        /// Register sets it for slave and module configurations.
        /// </summary>
        private bool allModuleAlarms = true;
        /// <summary>
        /// Alarm models with a read outstanding; a model in this list does not start another read.
        /// In all-module mode every model is added at once, so one read covers them all.
        /// </summary>
        private List<AlarmModel> processedAlarms = new List<AlarmModel>();

        /// <summary>
        /// Set by Register for slave and module configurations, not for a single submodule;
        /// CheckStateNoModule relies on it.
        /// </summary>
        internal bool HasModule { get; set; }

        internal DiagController(StatusPageControl view)
        {
            this.view = view;
            // Starting at the reset value means no diagnosis is demanded before a module state
            // arrives.
            this.moduleState = 0xFFFF;
        }

        #region state handling

        internal enum DeviceStates
        {
            Off,
            Configured,
            NotActive,
            Error,
            Diagnosis,
            OK,
        }

        DeviceStates DeviceState
        {
            get;
            set;
        }
        
        /// <summary>
        /// Records the new state and routes it. The four non-diagnostic states go straight to the
        /// view, and Diagnosis always starts a record read. OK reads diagnosis only when the
        /// watched states demand it; for example, module state 0xFFFF with all submodule states 0
        /// shows plain OK. On the read paths the view's ChangeDeviceState is not called here.
        /// </summary>
        private void ChangeDeviceState(DeviceStates deviceState)
        {
            DeviceState = deviceState;

            switch (DeviceState)
            {
                case DeviceStates.Off:
                case DeviceStates.Configured:
                case DeviceStates.NotActive:
                case DeviceStates.Error:
                    view.ChangeDeviceState(DeviceState);
                    break;
                case DeviceStates.Diagnosis:
                    LoadDiag();
                    break;
                case DeviceStates.OK:
                    if (CheckDiagRequired())
                    {
                        LoadDiag();
                    }
                    else
                    {
                        view.ChangeDeviceState(DeviceState);
                    }
                    break;
            }
        }

        /// <summary>
        /// Re-reads all watchpoints from a clean slate, and callbacks running during the refresh
        /// see inVarUpdate set. Exceptions from the refresh are discarded, and the finally block
        /// keeps inVarUpdate from staying set.
        /// </summary>
        private void UpdateModuleStates()
        {
            this.inVarUpdate = true;
            try
            {
                ResetModuleStateFlags();
                wm.UpdateWatchpoints();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.inVarUpdate = false;
            }
        }

        internal ushort ModuleState {
            get { return moduleState; }
            set
            {
                moduleState = value;
            }
        }

        /// <summary>
        /// Stores a module state from its watchpoint. Diagnosis is reloaded only outside a bulk
        /// refresh, once all expected states are in and a device state exists. In that case
        /// Diagnosis or OK reads the record again, while Error is passed back through
        /// ChangeDeviceState to the view; any other state only stores the value.
        /// </summary>
        private void UpdateModuleState(ushort moduleState)
        {
            this.ModuleState = moduleState;
            this.moduleStateUpdated = true;
            if (!this.inVarUpdate && CheckDiagRequired() && this.deviceStateUpdated)
            {
                if (DeviceState == DeviceStates.Diagnosis || DeviceState == DeviceStates.OK)
                {
                    LoadDiag();
                }
                else if (DeviceState == DeviceStates.Error)
                {
                    ChangeDeviceState(this.DeviceState);
                }
            }
        }

        /// <summary>
        /// Follows the same rule as UpdateModuleState for one submodule. The indexer overwrites an
        /// earlier value, so repeated callbacks do not grow the count checked by
        /// CheckDiagStatesUpdated.
        /// </summary>
        private void UpdateSubmoduleState(int submoduleNr, ushort submoduleState)
        {
            this.submoduleStates[submoduleNr] = submoduleState;
            if (!inVarUpdate && CheckDiagRequired() && this.deviceStateUpdated)
            {
                if (DeviceState == DeviceStates.Diagnosis || DeviceState == DeviceStates.OK)
                {
                    LoadDiag();
                }
                else if (DeviceState == DeviceStates.Error)
                {
                    ChangeDeviceState(DeviceState);
                }
            }
        }

        // returns whether diag showing is required
        // CheckDiagStatesUpdated() must also return true!
        private bool CheckDiagRequired()
        {
            if (CheckDiagStatesUpdated())
            {
                // Example: module state 0xFFFF with submodule states {1: 0, 2: 0x7FFF} gives
                // false; a third submodule reporting 0x0001, or any module state other than
                // 0xFFFF, gives true.
                bool diagRequired = ModuleState != 0xFFFF;
                foreach (ushort state in this.submoduleStates.Values)
                {
                    if (state != 0 && state != 0x7FFF)
                    {
                        diagRequired = true;
                    }
                }

                return diagRequired;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when the device reports absent hardware: either a module-backed controller
        /// whose module state is 0, or a first internal submodule whose decoded state says no
        /// submodule. With no state stored for that submodule, only the module check applies.
        /// </summary>
        private bool CheckStateNoModule()
        {
            bool invalidModuleState = HasModule && this.ModuleState == 0;
            bool noSubmodule = false;
            if (internalSubmodules != null && internalSubmodules.Count > 0)
            {
                ushort state = 0;
                if (this.submoduleStates.TryGetValue(internalSubmodules[0].submoduleNr, out state))
                {
                    PNStructures.SubmoduleState submoduleState = new PNStructures.SubmoduleState(state);

                    // The state word has two layouts selected by FormatIndicator: with the
                    // indicator set the IdentInfo field is checked, otherwise the Detail field.
                    noSubmodule = submoduleState.FormatIndicator && submoduleState.IdentInfo == PNStructures.SubmoduleState.IdentInfos.NoSubmodule ||
                                 !submoduleState.FormatIndicator && submoduleState.Detail == PNStructures.SubmoduleState.Details.No_submodule;
                }
            }
            return !invalidModuleState && !noSubmodule;
        }

        /// <summary>
        /// True when every awaited state has arrived since the last reset. Example: with two
        /// submodule watchpoints created and one value received, 1 != 2 gives false. With no module
        /// state parameter, the module part is always satisfied.
        /// </summary>
        private bool CheckDiagStatesUpdated()
        {
            bool moduleStateOk = !this.hasModuleState || (this.hasModuleState && this.moduleStateUpdated);
            bool submoduleStatesOk = (submoduleStateCount == this.submoduleStates.Count);

            return moduleStateOk && submoduleStatesOk;
        }

        #endregion

        /// <summary>
        /// Handles an alarm indicator change from an AlarmModel and ignores it unless the monitor
        /// is running. Errors from LoadAlarms, including rethrown send failures, are shown in the
        /// view.
        /// </summary>
        private void DiagIndicatorUpdated(object sender, EventArgs e)
        {
            if (watchpointMonitor != null && watchpointMonitor.IsMonitoring)
            {
                try
                {
                    LoadAlarms(sender as AlarmModel);
                }
                catch (System.Exception ex)
                {
                    view.ShowError(ex.Message);
                }
            }
        }

        // gets the newest alarm depending on the information of the alarmModel
        private void LoadAlarms(AlarmModel alarmModel)
        {
            if (alarmModel != null)
            {
                IProject project = ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    try
                    {
                        // A model already in processedAlarms has a read outstanding, so its new
                        // indicator change is dropped.
                        if (!processedAlarms.Contains(alarmModel))
                        {
                            // In all-module mode every model is marked pending together, because
                            // the single read with subslot 0 answers for all of them.
                            if (allModuleAlarms)
                            {
                                processedAlarms.AddRange(alarmModels);
                            }
                            else
                            {
                                processedAlarms.Add(alarmModel);
                            }

                            GetDiagCommand command = new GetDiagCommand();
                            command.API = 0x00;
                            command.Slot = module.slotNumber;
                            if (allModuleAlarms)
                            {
                                command.Subslot = 0x0000;
                            }
                            else
                            {
                                command.Subslot = alarmModel.Submodule.subslotNumber;
                            }
                            // If the send is refused, the callback will not run, so the service is
                            // closed and the pending marks are released here; later indicator
                            // changes can then retry.
                            if (!_service.SendGetDiagService(
                                command,
                                GetAlarmsServiceFinished))
                            {
                                _service.CloseService();
                                ReleasePendingAlarms(alarmModel);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // The same release happens on exceptions, followed by a rethrow so
                        // DiagIndicatorUpdated can show the message.
                        _service.CloseService();
                        ReleasePendingAlarms(alarmModel);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the marking done in LoadAlarms: all-module mode clears the whole list, and
        /// per-submodule mode removes just the one model.
        /// </summary>
        private void ReleasePendingAlarms(AlarmModel alarmModel)
        {
            if (allModuleAlarms)
            {
                processedAlarms.Clear();
            }
            else
            {
                processedAlarms.Remove(alarmModel);
            }
        }

        /// <summary>
        /// Completion of the alarm read. The command is recovered from the ProfinetOnlineService
        /// carried in AsyncState; without it, only the service is closed.
        /// </summary>
        public void GetAlarmsServiceFinished(IAsyncResult result)
        {
            GetDiagCommand command = null;
            ProfinetOnlineService service = null;

            if (result != null)
            {
                service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    command = service.service as GetDiagCommand;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }

            if (command != null)
            {
                List<AlarmNotification> alarms = null;

                // All-module mode takes the returned list as the full set. Per-submodule mode
                // stores the result on each model with the requested subslot, then rebuilds the
                // list from all models' stored alarms, so alarms of other submodules stay visible.
                if (allModuleAlarms)
                {
                    alarms = command.Alarms;
                    this.processedAlarms.Clear();
                }
                else
                {
                    foreach (AlarmModel alarmModel in alarmModels)
                    {
                        if (alarmModel.Submodule.subslotNumber == command.Subslot)
                        {
                            this.processedAlarms.Remove(alarmModel);
                            alarmModel.Alarms = command.Alarms;
                        }
                    }

                    alarms = new List<AlarmNotification>();
                    foreach (AlarmModel alarmModel in alarmModels)
                    {
                        if (alarmModel.Alarms != null)
                        {
                            alarms.AddRange(alarmModel.Alarms);
                        }
                    }
                }

                if (alarms != null)
                {
                    // Orders the alarms in place by the sequence number decoded from each
                    // AlarmSpecifier, ascending.
                    alarms.Sort(delegate(AlarmNotification a1, AlarmNotification a2)
                    {
                        AlarmSpecifier as1 = new AlarmSpecifier(a1.AlarmSpecifier);
                        AlarmSpecifier as2 = new AlarmSpecifier(a2.AlarmSpecifier);
                        return as1.SequenceNumber.CompareTo(as2.SequenceNumber);
                    });

                    view.DisplayAlarms(alarms);
                }


                // States are refreshed only when the read succeeded.
                if (service.ServiceException == null)
                {
                    UpdateAfterAlarmService();
                }
            }
        }

        /// <summary>
        /// Refreshes the watched states after alarms changed, then decides what to show. Because
        /// the refresh first empties submoduleStates, the check below passes only if every expected
        /// state was delivered again. Diagnosis or OK with hardware present reads the diagnosis
        /// record; any other case re-applies the current device state through ChangeDeviceState.
        /// </summary>
        private void UpdateAfterAlarmService()
        {
            // gets new state if an alarm has arrived or disappeared
            // included due to performance
            UpdateModuleStates();
            
            // if the state changed show new diag data
            if (CheckDiagStatesUpdated())
            {
                if (DeviceState == DeviceStates.Diagnosis || DeviceState == DeviceStates.OK)
                {
                    if (CheckStateNoModule())
                    {
                        LoadDiag();
                        return;
                    }
                }
                ChangeDeviceState(DeviceState);
            }
        }

        /// <summary>
        /// Sends one acknowledgement per alarm model whose SubmoduleState is nonzero. In all-module
        /// mode each of these uses subslot 0, otherwise the model's own subslot. A refused send
        /// closes the service, and any exception closes it and is swallowed.
        /// </summary>
        internal void ClearAlarms()
        {
            try
            {
                IProject project = ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    foreach (AlarmModel alarmModel in this.alarmModels)
                    {
                        // only send the new acknowledgement if the module/submodule state changed
                        if (alarmModel.SubmoduleState != 0x00)
                        {
                            AckDiagCommand ackCommand = new AckDiagCommand();
                            ackCommand.API = 0x00;
                            ackCommand.Slot = module.slotNumber;
                            if (allModuleAlarms)
                            {
                                ackCommand.Subslot = 0x0000;
                            }
                            else
                            {
                                ackCommand.Subslot = alarmModel.Submodule.subslotNumber;
                            }
                            if (!_service.SendAckDiagService(
                                ackCommand,
                                AckDiagServiceFinished))
                            {
                                _service.CloseService();
                            }
                        }
                    }
                }
            }
            catch
            {
                _service.CloseService();
            }
        }

        /// <summary>
        /// Completion of an acknowledgement. It closes the shared service, clears stored alarms
        /// only on models whose subslot equals the acknowledged subslot, and clears the alarm
        /// display.
        /// </summary>
        public void AckDiagServiceFinished(IAsyncResult result)
        {
            AckDiagCommand command = null;
            if (result != null)
            {
                ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    command = service.service as AckDiagCommand;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }

            if (command != null)
            {
                foreach (AlarmModel alarmModel in alarmModels)
                {
                    if (alarmModel.Submodule.subslotNumber == command.Subslot && alarmModel.Alarms != null)
                    {
                        alarmModel.Alarms.Clear();
                    }
                }
                view.DisplayAlarms(null);
            }
        }

        /// <summary>
        /// Requests the diagnosis record for this module's slot, and the loadingDiag guard drops
        /// calls while a read is outstanding. The subslot is that of the first internal submodule
        /// when there is one, otherwise 0x0001.
        /// </summary>
        private void LoadDiag()
        {
            if (this.loadingDiag)
            {
                return;
            }
            else
            {
                this.loadingDiag = true;
            }
                
            try
            {
                RecordDataReadCommand command = new RecordDataReadCommand();
                command.API = 0x00;
                command.Slot = module.slotNumber;
                command.Subslot = 0x0001; //default value for diagnosis
                command.Index = 0xC00B; //default value for diagnosis

                if (internalSubmodules != null && internalSubmodules.Count > 0)
                {
                    command.Subslot = internalSubmodules[0].subslotNumber;
                }

                // Module types 81 and 82 keep index 0xC00B, 84 switches to 0x800B, and any other
                // type keeps the 0xC00B default.
                if (moduleType == 81)
                {
                    command.Index = 0xC00B;
                }
                else if (moduleType == 82)
                {
                    command.Index = 0xC00B;
                }
                else if (moduleType == 84)
                {
                    command.Index = 0x800B;
                }

                // The read is asynchronous; RecvDiagData receives the result.
                recordDataReadService.ReadRecordData(command, new RecordDataReadCallback(RecvDiagData));
            }
            catch (Exception e)
            {
                // No callback will come, so the guard is released here to let the next state
                // change retry.
                this.loadingDiag = false;
                this.view.ShowError(DiagRes.ErrorFailedSendigRequest + " " + e.Message);
            }
        }
       
        /// <summary>
        /// Parses the record as DiagnosisData blocks read back to back until the read position
        /// reaches the record length; at least one block is read when data is present. Any parse
        /// exception reports the whole record as corrupt and nothing is displayed. The guard is
        /// cleared first, even on error, so a later state change can read again.
        /// </summary>
        internal void RecvDiagData(RecordDataReadResult result)
        {
            this.loadingDiag = false;
            if (result.error)
            {
                view.ShowError(result.errorMessage);
                return;
            }

            int recordDataLen = result.recordData.Bytes.Length;
            if (recordDataLen > 0)
            {
                try
                {
                    List<DiagnosisData> diagnoses = new List<DiagnosisData>();
                    DiagnosisData data = DiagnosisData.Read(result.recordData);
                    diagnoses.Add(data);
                    while (result.recordData.Pos < recordDataLen)
                    {
                        data = DiagnosisData.Read(result.recordData);
                        diagnoses.Add(data);
                    }

                    view.DisplayDiag(diagnoses);
                }
                catch
                {
                    view.ShowError(DiagRes.ErrorCorruptDiagData);
                }
            }
            else // Wrong length in Record Data. Show "OK"
            {
                view.ClearDiag(true);
            }
        }

        /// <summary>
        /// Must run before the other members. It captures the object identity, finds the device in
        /// the configuration and resolves module and submodules by configuration kind. A slave uses
        /// its own module and submodules, a module its internal submodules, and a submodule just
        /// itself with its parent's module; HasModule and allModuleAlarms stay unchanged in that
        /// last case. Then the service target is set, one AlarmModel is built per submodule,
        /// connector flags are read and subscribed to, and the monitor is started.
        /// </summary>
        internal void Register(IDeviceObject deviceObject, IConnector con)
        {
            this.projectHandle = deviceObject.MetaObject.ProjectHandle;
            this.objectGuid = deviceObject.MetaObject.ObjectGuid;
            this.connectorID = con.ConnectorId;
            this.moduleType = con.ModuleType;

            PNIOConfig pnConfig = GetPNConfig();
            if (pnConfig != null)
            {
                PNIODevice pnDevice = null;
                if (pnConfig.index.TryGetValue(this.objectGuid, out pnDevice))
                {
                    SlaveConfig slaveConfig = null;
                    ModuleConfig moduleConfig = null;
                    if (pnDevice is SlaveConfig)
                    {
                        slaveConfig = pnDevice as SlaveConfig;
                        this.module = slaveConfig.module;
                        HasModule = true;
                        this.internalSubmodules = slaveConfig.submodules;
                        // The master's online service version decides the alarm mode; for example,
                        // a version of 0x03050300 or above gives true.
                        this.allModuleAlarms = pnConfig.masterConfig.onlineServiceVersion >= 0x03050300;
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        moduleConfig = pnDevice as ModuleConfig;
                        slaveConfig = pnConfig.GetParent(moduleConfig.guid) as SlaveConfig;

                        this.module = moduleConfig.module;
                        HasModule = true;
                        this.internalSubmodules = moduleConfig.internalSubmodules;
                        this.allModuleAlarms = pnConfig.masterConfig.onlineServiceVersion >= 0x03050300;
                    }
                    else if (pnDevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submoduleConfig = pnDevice as SubmoduleConfig;
                        moduleConfig = pnConfig.GetParent(submoduleConfig.guid) as ModuleConfig;
                        slaveConfig = pnConfig.GetParent(moduleConfig.guid) as SlaveConfig;
                        this.module = moduleConfig.module;

                        this.internalSubmodules = new List<Submodule>();
                        this.internalSubmodules.Add(submoduleConfig.submodule);
                    }

                    // The slave configuration found above supplies the IP address used by every
                    // later service call.
                    this._service.SlaveAddress = IPTool.ConvertIPBytes(slaveConfig.slaveCom.IPAddress);
                    this._service.MasterGuid = pnConfig.guid;
                    
                    recordDataReadService = new RecordDataReadService(_service);

                    // Each model reports alarm indicator changes to DiagIndicatorUpdated.
                    foreach (Submodule submodule in this.internalSubmodules)
                    {
                        AlarmModel alarmModel = new AlarmModel();
                        alarmModel.DiagIndicatorUpdated += DiagIndicatorUpdated;
                        alarmModel.SubmoduleNr = (ushort)submodule.submoduleNr;
                        alarmModel.Submodule = submodule;
                        this.alarmModels.Add(alarmModel);
                    }
                }
            }

            IDeviceController ctlr = DeviceController;
            if (ctlr != null)
            {
                ctlr.ModuleStatusChanged += OnConnectorFlagsChanged;
                // Reads the current flags at once, so the view gets a state without waiting for a
                // status change event.
                UpdateConnectorFlags();
            }

            // The monitor's start and stop events drive StartMonitoring and StopMonitoring.
            watchpointMonitor = new WatchpointMonitor(projectHandle, objectGuid);
            watchpointMonitor.StartMonitoring += StartMonitoring;
            watchpointMonitor.StopMonitoring += StopMonitoring;
            watchpointMonitor.Start();
        }
        /// <summary>
        /// Reverses the subscription made in Register, stops the monitor, then drops the connector
        /// editor from GsdmlBuffer.
        /// </summary>
        internal void Unregister()
        {
            IDeviceController ctlr = DeviceController;
            if (ctlr != null)
            {
                ctlr.ModuleStatusChanged -= OnConnectorFlagsChanged;
            }

            if (this.watchpointMonitor != null)
            {
                watchpointMonitor.Stop();
            }

            GsdmlBuffer.RemoveEditor(view.ConnectorEditorFrame.Editor);
        }

        /// <summary>
        /// Marks module and submodule states as not yet received. hasModuleState and
        /// submoduleStateCount are kept, so CheckDiagStatesUpdated waits for all values again.
        /// </summary>
        private void ResetModuleStateFlags()
        {
            this.moduleState = 0xFFFF;
            this.moduleStateUpdated = false;
            this.submoduleStates.Clear();
        }

        /// <summary>
        /// Runs when online monitoring begins. It resolves this connector's parameters and creates
        /// a watchpoint for the module state parameter if present, plus one per submodule diagnosis
        /// parameter found, counting these in submoduleStateCount. Each AlarmModel then creates its
        /// own watchpoints. Submodules without such a parameter are not counted, so
        /// CheckDiagStatesUpdated does not wait for them.
        /// </summary>
        private void StartMonitoring(object sender, EventArgs e)
        {
            ResetModuleStateFlags();

            IConnector connector = view.ConnectorEditorFrame.GetConnector(this.connectorID, false);

            IParameter moduleStateParam = connector.HostParameterSet.GetParameter(ConfigParamID.moduleStateID);
            hasModuleState = moduleStateParam != null;
            if (moduleStateParam != null)
            {
                this.wm.CreateWatchpoint(moduleStateParam, delegate(IOnlineVarRef varRef)
                    {
                        ushort state = wm.GetValue<ushort>(varRef);
                        UpdateModuleState(state);
                    });
            }

            foreach (Submodule submodule in this.internalSubmodules)
            {
                IParameter submoduleParam = connector.HostParameterSet.GetParameter(ParamIDFactory.CreateSubmoduleDiagID(submodule.submoduleNr));
                if (submoduleParam != null)
                {
                    this.submoduleStateCount++;
                    this.wm.CreateWatchpoint(submoduleParam, delegate(IOnlineVarRef varRef)
                        {
                            ushort state = wm.GetValue<ushort>(varRef);
                            // The submodule number is the dictionary key here, as in
                            // CheckStateNoModule.
                            UpdateSubmoduleState(submodule.submoduleNr, state);
                        });
                }
            }

            foreach (AlarmModel alarmModel in this.alarmModels)
            {
                alarmModel.CreateWatchpoints(connector);
            }
        }

        /// <summary>
        /// Runs when monitoring ends. It clears counts and flags so CheckDiagStatesUpdated starts
        /// fresh next time, shows Off, and drops watchpoints and alarm state. deviceStateUpdated is
        /// cleared first, so late state callbacks cannot start reads.
        /// </summary>
        private void StopMonitoring(object sender, EventArgs e)
        {
            this.deviceStateUpdated = false;
            this.submoduleStateCount = 0;
            this.hasModuleState = false;
            ResetModuleStateFlags();
            ChangeDeviceState(DeviceStates.Off);

            this.wm.RemoveWatchpoints();

            foreach (AlarmModel alarmModel in this.alarmModels)
            {
                alarmModel.Reset();
            }
        }

        internal PNIOConfig GetPNConfig()
        {
            return PELTELOR.ElreVia.ProfinetIO.Config.ConfigController.GetInstance().FindPNConfigByDevice(this.projectHandle, this.objectGuid);
        }

        /// <summary>
        /// Builds one SubmoduleNode per submodule of the configured object, using the same three
        /// configuration kinds as Register, and applies any submodule state already received. Nodes
        /// without a stored state keep their initial state, and an object not found in the
        /// configuration gives an empty list.
        /// </summary>
        internal List<SubmoduleNode> CreateSubmoduleNodes()
        {
            List<SubmoduleNode> views = new List<SubmoduleNode>();

            PNIOConfig p = GetPNConfig();
            if (p != null)
            {
                PNIODevice pnDevice = null; 
                if (p.index.TryGetValue(this.objectGuid, out pnDevice))
                {
                    SlaveConfig slaveConfig = null;
                    ModuleConfig moduleConfig = null;
                    if (pnDevice is SlaveConfig)
                    {
                        slaveConfig = pnDevice as SlaveConfig;
                        foreach (Submodule submodule in slaveConfig.submodules)
                        {
                            SubmoduleNode submoduleView = new SubmoduleNode(slaveConfig, submodule);
                            views.Add(submoduleView);
                        }
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        moduleConfig = pnDevice as ModuleConfig;
                        slaveConfig = p.GetParent(moduleConfig.guid) as SlaveConfig;
                        foreach (Submodule submodule in moduleConfig.internalSubmodules)
                        {
                            SubmoduleNode submoduleView = new SubmoduleNode(moduleConfig, submodule);
                            views.Add(submoduleView);
                        }
                    }
                    else if (pnDevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submoduleConfig = pnDevice as SubmoduleConfig;
                        moduleConfig = p.GetParent(submoduleConfig.guid) as ModuleConfig;

                        SubmoduleNode submoduleView = new SubmoduleNode(moduleConfig, submoduleConfig.submodule);
                        views.Add(submoduleView);
                    }
                }
            }

            foreach (SubmoduleNode view in views)
            {
                ushort submoduleState;
                if (this.submoduleStates.TryGetValue(view.Submodule.submoduleNr, out submoduleState))
                {
                    view.ChangeState(submoduleState);
                }
            }

            return views;
        }

        #region connector flags

        private static IDeviceController s_deviceController;

        /// <summary>
        /// Looked up once from the component manager and cached in a static field shared by all
        /// controllers.
        /// </summary>
        public static IDeviceController DeviceController
        {
            get
            {
                if (s_deviceController == null)
                    s_deviceController = (IDeviceController)ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceController).FullName);
                return s_deviceController;
            }
        }

        /// <summary>
        /// Status events arrive for every connector; only the one matching this object GUID and
        /// connector ID is handled.
        /// </summary>
        private void OnConnectorFlagsChanged(object sender, IModuleStatusEventArgs e)
        {
            if (e.ObjectGuid == this.objectGuid && e.ConnectorId == this.connectorID)
            {
                this.UpdateConnectorFlags();
            }
        }

        /// <summary>
        /// Maps connector flags to a device state. Unless Enable, DriverAvailable and
        /// ConnectorConfigured are all set, the state is Off. Otherwise, not active gives
        /// NotActive; not found, or a bus or connector error, gives Error; the diagnostic flag
        /// gives Diagnosis; and none of these gives OK. Example: configured, active and found with
        /// ConnectorDiagnosticAvailable gives Diagnosis. If GetModuleStatus returns false, nothing
        /// changes.
        /// </summary>
        private void UpdateConnectorFlags()
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject == null)
                return;

            int projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            ModuleStatus flags;
            if (DeviceController.GetModuleStatus(projectHandle, this.objectGuid, this.connectorID, out flags))
            {
                DeviceStates state = DeviceStates.Off;

                ModuleStatus configuredFlags = ModuleStatus.Enable | ModuleStatus.DriverAvailable | ModuleStatus.ConnectorConfigured;
                if ((flags & configuredFlags) == configuredFlags)
                {
                    state = DeviceStates.Configured;

                    bool active = ((ModuleStatus.ConnectorActive & flags) != 0);
                    bool found = ((ModuleStatus.ConnectorFound & flags) != 0);
                    bool diag = ((ModuleStatus.ConnectorDiagnosticAvailable & flags) != 0);
                    bool error = ((ModuleStatus.ConnectorBusError & flags) != 0) || ((ModuleStatus.ConnectorError & flags) != 0);

                    if (!active)
                    {
                        state = DeviceStates.NotActive;
                    }
                    else if (!found || error)
                    {
                        state = DeviceStates.Error;
                    }
                    else if (diag)
                    {
                        state = DeviceStates.Diagnosis;
                    }
                    else
                    {
                        state = DeviceStates.OK;
                    }
                }

                // Set before ChangeDeviceState, so state callbacks may trigger diagnosis reads
                // from now on.
                this.deviceStateUpdated = true;
                ChangeDeviceState(state);
            }
        }

        #endregion
    }
}

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    #region Special block headers

    /// <summary>
    /// Common block header holding type, length and two version bytes.
    /// </summary>
    internal class BlockHeader
    {

        public ushort BlockType
        {
            get
            {
                return _BlockType;
            }
            set
            {
                _BlockType = value;
            }
        }

        public ushort BlockLength
        {
            get
            {
                return _BlockLength;
            }
            set
            {
                _BlockLength = value;
            }
        }

        public byte BlockVersionHigh
        {
            get
            {
                return _BlockVersionHigh;
            }
            set
            {
                _BlockVersionHigh = value;
            }
        }

        public byte BlockVersionLow
        {
            get
            {
                return _BlockVersionLow;
            }
            set
            {
                _BlockVersionLow = value;
            }
        }

        private ushort _BlockType = 0;
        private ushort _BlockLength = 0;
        private byte _BlockVersionHigh = 0;
        private byte _BlockVersionLow = 0;

        /// <summary>
        /// Consumes six bytes from the current position: type and length as 16-bit values, then the
        /// high and low version bytes.
        /// </summary>
        internal static BlockHeader Read(ByteData byteData)
        {
            BlockHeader blockHeader = new BlockHeader();
            blockHeader.BlockType = byteData.ReadUInt16();
            blockHeader.BlockLength = byteData.ReadUInt16();
            blockHeader.BlockVersionHigh = byteData.ReadByte();
            blockHeader.BlockVersionLow = byteData.ReadByte();
            return blockHeader;
        }
    }

    /// <summary>
    /// A block header followed by API, slot and subslot addresses.
    /// </summary>
    internal class MultipleBlockHeader
    {
        internal BlockHeader blockHeader;
        internal uint api;
        internal ushort slot;
        internal ushort subslot;

        /// <summary>
        /// Consumes sixteen bytes: the six-byte block header, two skipped padding bytes, a 32-bit
        /// API, then 16-bit slot and subslot.
        /// </summary>
        internal static MultipleBlockHeader Read(ByteData byteData)
        {
            MultipleBlockHeader mbBlockHeader = new MultipleBlockHeader();
            mbBlockHeader.blockHeader = BlockHeader.Read(byteData);

            // padding 
            byteData.ReadBytes(2);

            mbBlockHeader.api = byteData.ReadUInt32();
            mbBlockHeader.slot = byteData.ReadUInt16();
            mbBlockHeader.subslot = byteData.ReadUInt16();

            return mbBlockHeader;
        }
    }

    #endregion
}
