/*
 * Manages one trace packet on one online device for a trace object: it checks and fills the
 * packet's configuration, downloads it, starts, stops and reads it, and uploads packets that
 * already exist on the device. The record and packet name are not stored; they are fetched through
 * the delegates given to the constructor on every access. DownloadTrace runs the checks
 * FillPacketInfo, AddPacketInfo, AddTriggerInfo and AddVariableInfo. Each of them resolves
 * expressions through FillMgrInfo, which sends parameter locations to FillParamInfo and other
 * expressions to FillVariableInfo. FillVariableInfo then takes a monitoring-v2 or a legacy address
 * path, depending on device properties. Failed checks post messages on the trace object and stop
 * the download.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Trace.Configuration.Common;

namespace PELTELOR.ElreVia.Trace
{
  public class TraceManager
  {
    /// <summary>
    /// All five arguments are required: a null object or delegate, or an empty guid, throws
    /// ArgumentException. The online device is looked up once here, and the explicit cast to
    /// IOnlineDevice15 throws if a device is returned that does not implement it.
    /// </summary>
    public TraceManager(IMetaObject moTrace, Fun0<TraceRec> getRecord, Fun0<string> getPacketName, Guid gdDevice, Guid gdApplication)
    {
      if (moTrace == null || gdDevice == Guid.Empty || getRecord == null || getPacketName == null || gdApplication == Guid.Empty)
        throw new ArgumentException("TraceManager");
      _moTrace = moTrace;
      _onlineDevice = (IOnlineDevice15)APEnvironment.OnlineMgr.GetOnlineDevice(gdDevice);
      _guidApplication = gdApplication;
      _guidDevice = gdDevice;
      _getRecord = getRecord;
      _getPacketName = getPacketName;
      // Stays false until DownloadTrace or UpdateHandles succeeds.
      _bLoggedIn = false;
    }

    //-------------- Private/Protected Members----------------------------

    //----- Member functions ---------------------------------------

    private TraceRec Record
    {
      // Calls the delegate on every access, so two uses of Record in one method can see different
      // records if the provider's answer changes in between.
      get { return _getRecord(); }
    }

    //---- Member Variables -----------------------------------------

    private IMetaObject _moTrace;
    /// <summary>
    /// Filled lazily by TraceMgr and reused afterwards; ReadPacketAsync casts it further to
    /// IDeviceTraceManager6.
    /// </summary>
    private IDeviceTraceManager4 _dtm;
    private IOnlineDevice15 _onlineDevice;

    /**
     * Importance of _guidApplication:
     * 
     * If the record is passed to a trace manager, through which the name and further information about a variable
     * are managed, the trace manager needs an application object to read the variable
     * declaration and resolve it. Thus this id is sent to the trace manager.
     */
    private Guid _guidApplication = Guid.Empty;
    private Guid _guidDevice = Guid.Empty;
    /// <summary>
    /// A purely local flag: DownloadTrace and UpdateHandles set it, only Logout clears it, and no
    /// device state is read to keep it current.
    /// </summary>
    private bool _bLoggedIn;

    private readonly Fun0<TraceRec> _getRecord;
    private readonly Fun0<string> _getPacketName;

    public string PacketName
    {
      get { return _getPacketName(); }
    }

    /// <summary>
    /// Creates the device trace manager from the trace object on first access and caches it for all
    /// later calls on this instance.
    /// </summary>
    private IDeviceTraceManager4 TraceMgr
    {
      get
      {
        if (_dtm == null)
        {
          _dtm = (IDeviceTraceManager4)_onlineDevice.CreateTraceManager(_moTrace.Object as ITraceObject5);
        }
        return _dtm;
      }
    }


    //-------------- Public Members----------------------------
    public ITraceMgrPacket CreatePacket()
    {
      // Packets are created by the trace object itself, so this does not touch the device or
      // create the device trace manager.
      return (_moTrace.Object as ITraceObject5).CreateTraceMgrPacket();
    }

    /// <summary>
    /// Checks if the current packet is online or not.
    /// </summary>
    /// <returns></returns>
    public bool IsPacketOnline()
    {
      return IsPacketOnline(PacketName);
    }

    /// <summary>
    /// Checks if a certain packet is online
    /// </summary>
    /// <param name="stRecordName"></param>
    /// <returns></returns>
    private bool IsPacketOnline(string stRecordName)
    {
      // A disconnected device answers false before TraceMgr is touched, so no device trace manager
      // gets created in that case.
      if (!_onlineDevice.IsConnected)
        return false;

      // Exact, case-sensitive comparison of the name against each entry of the device's packet
      // list.
      IList<string> groups = TraceMgr.ReadPacketList();
      for (int i = 0; i < groups.Count; i++)
        if (groups[i] == stRecordName)
          return true;

      return false;
    }

    /// <summary>
    /// Reads the list of records prefixed by a given string.
    /// 
    /// Only names starting with the prefix are kept in the list.
    /// </summary>
    /// <param name="stNamePrefix">Given prefix</param>
    public List<string> ReadRecordList(string stNamePrefix)
    {
      // The device list is filtered in place and returned; an empty prefix returns it unchanged.
      List<string> list = TraceMgr.ReadPacketList();
      if (stNamePrefix != string.Empty)
      {
        // Walks backwards so RemoveAt does not shift entries not yet visited; e.g.
        // ["TrA","X","TrB"] with prefix "Tr" keeps index 2, removes 1, keeps 0, leaving
        // ["TrA","TrB"].
        for (int i = list.Count - 1; i >= 0; i--)
        {
          if (!list[i].StartsWith(stNamePrefix))
            list.RemoveAt(i);
        }
      }
      return list;
    }

    /// <summary>
    /// Upload the record.
    /// </summary>
    public ITraceRecord UploadRecord()
    {
      return UploadRecord(PacketName);
    }

    /// <summary>
    /// Upload a record from the device.
    /// 
    /// The packet configuration is loaded into an ITraceMgrPacket object,
    /// which is converted to a trace record.
    /// </summary>
    public ITraceRecord UploadRecord(string stRecordName)
    {
      // The device's packet configuration is cast to ITraceRecord, and the two bool fields are
      // then derived from its packet flags. For example, flags with USEMICROSECONDS set and
      // AUTOSTART clear give bMicroSeconds true and bAutostart false.
      ITraceRecord tr = TraceMgr.ReadPacketConfig(stRecordName) as ITraceRecord;

      tr.bMicroSeconds = (tr.pfPacketFlags & PacketFlags.USEMICROSECONDS) != 0;
      tr.bAutostart = (tr.pfPacketFlags & PacketFlags.AUTOSTART) != 0;
      return tr;

    }

    /// <summary>
    /// Download a trace packet to the device.
    /// </summary>
    /// <returns>False, if no application was compiled in order to resolve local variables declared inside the application.</returns>
    public bool DownloadTrace()
    {
      // Order matters: a compile context for the application must exist to resolve variables, then
      // the packet is filled and checked (posting messages), then any packet with the same name is
      // deleted so CreatePacket does not meet a duplicate, and only after creation is the manager
      // marked logged in.
      if (Helper.GetCompileContext(_guidApplication) == null)
        return false;
      if (!FillPacketInfo())
        return false;                     // We can't create a valid trace packet -> abort

      // Delete packets with the same name, before creating a new one
      if (IsPacketOnline())
      {
        DeletePacket(PacketName);
      }

      TraceMgr.CreatePacket(Record.Record as ITraceMgrPacket);
      _bLoggedIn = true;

      return true;
    }

    /// <summary>
    /// Delete a packet with a given name.
    /// </summary>
    /// <param name="stPacketName">Name of the packet.</param>
    public void DeletePacket(string stPacketName)
    {
      TraceMgr.DeletePacket(stPacketName);
    }

    /// <summary>
    /// Start the record for a given trace packet.
    /// </summary>
    /// <returns>If the trace record was successfully started.</returns>
    public bool StartPacket()
    {
      // Calls the device only when the handle is valid and the local state is not already started,
      // and sets the local state without reading it back. An already started packet therefore
      // returns true without a device call, and a handle of -1 just reports the current local
      // state.
      if (Record.PacketHandle != -1 && Record.Status.psPacketState != PacketState.PKS_STARTED)
      {
        TraceMgr.StartPacket(Record.PacketHandle);
        Record.Status.psPacketState = PacketState.PKS_STARTED;
      }

      return Record.Status.psPacketState == PacketState.PKS_STARTED;
    }

    /// <summary>
    /// Stop the running packet.
    /// </summary>
    /// <returns>If the trace record was successfully stopped.</returns>
    public bool StopPacket()
    {
      // Same pattern as StartPacket: skipped when the handle is -1 or the state is already
      // stopped, and the local state is set right after the device call.
      if (Record.PacketHandle != -1 && Record.Status.psPacketState != PacketState.PKS_STOPPED)
      {
        TraceMgr.StopPacket(Record.PacketHandle);
        Record.Status.psPacketState = PacketState.PKS_STOPPED;
      }

      return Record.Status.psPacketState == PacketState.PKS_STOPPED;
    }

    /// <summary>
    /// Check if the trace packet is running.
    /// </summary>
    /// <returns>If the packet is in state PKS_STARTED</returns>
    public bool IsRunning()
    {
      return Record.PacketHandle != -1 && Record.Status.psPacketState == PacketState.PKS_STARTED;
    }

    /// <summary>
    /// Reset the trigger of the packet.
    /// </summary>
    public void ResetTrigger()
    {
      // Only a packet whose local trigger state is TS_TRIGGERED is reset; any other state makes
      // this a no-op.
      if (Record.PacketHandle != -1 && Record.Status.tsTriggerState == TriggerState.TS_TRIGGERED)
        TraceMgr.ResetTrigger(Record.PacketHandle);
    }


    /// <summary>
    /// Returns Error with a message for a handle of -1 or any exception. It returns TraceStopped,
    /// and marks the packet stopped locally, when the device read answers false; otherwise it
    /// returns OK with an empty message.
    /// </summary>
    public ReadResult ReadPacket(out string stErrorMsg)
    {

      TraceRec tr;
      try
      {
        tr = Record;
        if (tr.PacketHandle == -1)
        {
          stErrorMsg = Strings.OnErrInvalidPacketHandle;
          return ReadResult.Error;
        }

        // We don't want to read sample that wont fit into the preview datatype
        ulong ullNextSampleMax = ulong.MaxValue;
        // The read limit is the smallest "next timestamp" over all signals: newest buffered
        // timestamp + 1, or 0 for an empty buffer. For example, newest stamps 100 and 250 give 101
        // and 251, so the limit is 101; any empty buffer makes it 0, and no signals leave
        // ulong.MaxValue.
        foreach (TraceSignal ts in tr.Signals)
        {
          ulong ullNextTs = (ts.Buffer.Empty ? 0 : (ts.Buffer.NewestTimeStamp + 1));
          ullNextSampleMax = Math.Min(ullNextSampleMax, ullNextTs);
        }

        // Any exception thrown by the device read is caught below and turned into an Error result
        // carrying the exception text.
        if (!this.TraceMgr.ReadPacket3(this.Record.Record as ITraceMgrPacket, ullNextSampleMax))
        {
          this.Record.Record.tmsStatus.psPacketState = PacketState.PKS_STOPPED;

          stErrorMsg = "";
          return ReadResult.TraceStopped;
        }
        stErrorMsg = "";
        return ReadResult.OK;
      }
      catch (Exception exc)
      {
        stErrorMsg = exc.Message;
        return ReadResult.Error;
      }
    }

    /// <summary>
    /// Asynchronous twin of ReadPacket with the same result rules. The cast to IDeviceTraceManager6
    /// throws inside the try when the manager does not implement it, so that case also comes back
    /// as Error.
    /// </summary>
    public async Task<ReadResultAndMessage> ReadPacketAsync()
    {
      try
      {
        TraceRec tr = this.Record;
        if (tr.PacketHandle == -1)
        {
          return new ReadResultAndMessage(ReadResult.Error, Strings.OnErrInvalidPacketHandle);
        }

        // We don't want to read sample that wont fit into the preview datatype
        ulong ullNextSampleMax = ulong.MaxValue;
        foreach (TraceSignal ts in tr.Signals)
        {
          ulong ullNextTs = (ts.Buffer.Empty ? 0 : (ts.Buffer.NewestTimeStamp + 1));
          ullNextSampleMax = Math.Min(ullNextSampleMax, ullNextTs);
        }

        // Because of ConfigureAwait(false), the code after the await, including the state change
        // to stopped, may run on a thread pool thread rather than the caller's context.
        if (!await ((IDeviceTraceManager6)this.TraceMgr).ReadPacketAsync(this.Record.Record, ullNextSampleMax).ConfigureAwait(false))
        {
          this.Record.Record.tmsStatus.psPacketState = PacketState.PKS_STOPPED;

          return new ReadResultAndMessage(ReadResult.TraceStopped, "");
        }
        return new ReadResultAndMessage(ReadResult.OK, "");
      }
      catch (Exception e)
      {
        return new ReadResultAndMessage(ReadResult.Error, e.Message);
      }
    }

    /// <summary>
    /// Add information to the packet. If this fails, then it is ensured that the packet is not downloaded.
    /// </summary>
    /// <returns></returns>
    private bool FillPacketInfo()
    {
      // Checks packet-level settings first, then each enabled signal, then that at least one
      // signal is enabled. The first failure ends the run with false; the diagram check at the end
      // only adds warnings.
      if (!AddPacketInfo())
        return false;

      int i = 0;
      // i counts every signal, disabled ones included, so error positions match the signal's index
      // in the record list.
      foreach (TraceSignal ts in Record.Signals)
      {
        if (Utils.IsEnabled(ts.Variable) && !AddVariableInfo(ts.Variable, i))
          return false;

        i++;
      }

      bool bEnabledFound = false;
      i = 0;

      // Stops at the first enabled signal; for signals [disabled, enabled] it ends with i = 1 and
      // bEnabledFound true, and an empty list ends not found.
      while (!bEnabledFound && i < Record.Signals.Count)
      {
        bEnabledFound = Utils.IsEnabled(Record.Signals[i].Variable);
        if (!bEnabledFound)
          i++;
      }

      if (!bEnabledFound)
      {
        Helper.AddMessage(
          _moTrace,
          Strings.NoDownloadPossibleNoEnabledVariables,
          0,
          0,
          string.Empty,
          Severity.Error
        );
        return false;
      }

      CheckEachVariableDisplayed();

      return true;
    }

    /// <summary>
    /// Posts a warning at the signal's definition position for each signal that no diagram lists;
    /// these warnings never block the download.
    /// </summary>
    private void CheckEachVariableDisplayed()
    {
      for (int i = 0; i < Record.Signals.Count; i++)
      {
        TraceSignal ts = Record.Signals[i];

        bool bInDiagram = Record.Diagrams.Any((TraceDiag diag) => diag.Signals.Contains(ts));

        if (!bInDiagram)
        {
          string stMsg = string.Format(Strings.Wrn_VariableNotPartOfAnyDiagram, PH.DisplayName(ts.VariableName));
          Helper.AddMessage(
            _moTrace,
            stMsg,
            Helper.Pos(InputPosition.VariableDefinition, i),
            (short)ts.VariableName.Length,
            "",
            Severity.Warning
            );
        }
      }
    }

    /// <summary>
    /// Resets the packet's status fields to their initial values and sets the packet and
    /// application names. It then requires a defined task, sets the packet flags, checks the
    /// trigger and, if one is given, the condition; each failed check posts an error and returns
    /// false.
    /// </summary>
    private bool AddPacketInfo()
    {
      TraceRec tr = this.Record;
      ITraceMgrPacket packet = tr.Record;
      packet.stPacketName = PacketName;
      packet.tmsStatus.alTriggerTimeStampHistory = null;
      packet.tmsStatus.ulTraceStartTimeStamp = 0;
      packet.tmsStatus.psPacketState = PacketState.PKS_INVALID;
      packet.tmsStatus.tsTriggerState = TriggerState.TS_IDLE;
      packet.tmsStatus.dtTriggerStartDate = DateTime.MinValue;
      packet.tmsStatus.ulTriggerTimeStamp = 0;
      packet.stApplicationName = Helper.GetApplicationName(_moTrace);

      if (!ConfH.IsTaskDefined(this._moTrace, packet.stTaskName))
      {
        // An empty task name gets the TaskNotDefined message; a name that does not resolve gets
        // TaskNotFound with the name filled in.
        if (packet.stTaskName == "")
          Helper.AddMessage(_moTrace, Strings.TaskNotDefined, Helper.Pos(InputPosition.Task), 0, "", Severity.Error);
        else
          Helper.AddMessage(_moTrace, string.Format(Strings.TaskNotFound_1, packet.stTaskName), Helper.Pos(InputPosition.Task), 0, "", Severity.Error);
        return false;
      }
      else
      {
        // Without a known interval no resolution check is made; when there is one, a non-empty
        // warning from GetResolutionWarning is posted but does not fail the packet.
        ulong? ulInterval = ConfH.TaskIntervalMicros(this._moTrace, packet.stTaskName);
        if (ulInterval.HasValue)
        {
          string stRes = ConfH.GetResolutionWarning(ulInterval.Value, tr.MicroSeconds);
          if (stRes != "")
          {
            Helper.AddMessage(_moTrace, stRes, Helper.Pos(InputPosition.Task), 0, "", Severity.Warning);
          }
        }
      }

      // Packet flags are derived from the record before the trigger is checked.
      packet.pfPacketFlags = Helper.GetPacketFlags(tr);

      if (!AddTriggerInfo())
        return false;

      // Condition, if defined
      if (packet.stCondition.Trim() != "")
      {
        TraceVarResult tvr = FillMgrInfo(packet.stCondition, packet.tmiCondition);
        if (tvr.Result != ETraceVarResult.OK)
        {
          string stErr = string.Format("{0} ({1})", Strings.Err_Condition, tvr.ErrorText);
          Helper.AddMessage(
            this._moTrace,
            stErr,
            Helper.Pos(InputPosition.Condition, -1),
            (short)packet.stCondition.Length,
            packet.stCondition,
            Severity.Error);
          return false;
        }
        if (!Helper.IsBool(packet.tmiCondition.tcTypeClass))
        {
          Helper.AddMessage(this._moTrace, Strings.UnknownCondition, Helper.Pos(InputPosition.Condition), (short)packet.stCondition.Length, packet.stCondition, Severity.Error);
          return false;
        }
        if (Helper.ContainsPointerDeref(this._moTrace, packet.stCondition))
        {
          Helper.AddMessage(
                 this._moTrace,
                 Strings.RecordConditionContainsPointerDeRef,
                 Helper.Pos(InputPosition.Condition),
                 (short)packet.stCondition.Length,
                 " : " + packet.stCondition,
                 Severity.Error);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Resolves the variable name into the variable's own tmiVariableInfo; on failure the error is
    /// posted at definition position idx with the display form of the name.
    /// </summary>
    private bool AddVariableInfo(ITraceVariable tvParam, int idx)
    {
      TraceRec tr = this.Record;
      ITraceMgrVariable tmv = tvParam as ITraceMgrVariable;
      TraceVarResult tvr = FillMgrInfo(tmv.stVariableName, tmv.tmiVariableInfo);
      if (tvr.Result != ETraceVarResult.OK)
      {
        string stErr = string.Format("{0} ({1})", Strings.Err_TraceVar, tvr.ErrorText);
        Helper.AddMessage(_moTrace, stErr, Helper.Pos(InputPosition.VariableDefinition, idx, 0), (short)tmv.stVariableName.Length, PH.DisplayName(tmv.stVariableName), Severity.Error);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Trigger flags are computed from the record first; when TRIGGER_ENABLED is clear the trigger
    /// variable is never resolved. Otherwise the variable must resolve, a boolean trigger must have
    /// no level, and a non-boolean one needs a level the device trace manager accepts. The trigger
    /// may contain no pointer dereference.
    /// </summary>
    private bool AddTriggerInfo()
    {
      TraceRec trace = this.Record;
      ITraceMgrPacket3 tr = trace.Record;
      tr.tfTriggerFlags = Helper.GetTriggerFlags(trace);
      if ((tr.tfTriggerFlags & TriggerFlags.TRIGGER_ENABLED) == 0)
        return true;                  // No trigger: everything is fine

      TraceVarResult tvr = FillMgrInfo(tr.stTriggerVariable, tr.tmiTrigger);
      if (tvr.Result != ETraceVarResult.OK)
      {
        string stErr = string.Format("{0} ({1})", Strings.Err_TriggerVar, tvr.ErrorText);
        Helper.AddMessage(
          _moTrace,
          stErr,
          Helper.Pos(InputPosition.TriggerVariable, -1),
          (short)tr.stTriggerVariable.Length,
          tr.stTriggerVariable,
          Severity.Error
        );
        return false;
      }

      string stLevel = trace.TriggerLevel.Trim();

      // Examples: a BOOL trigger with level "5" fails here; an INT trigger with level "" fails at
      // the next check; an INT trigger with level "5" goes on to IsTriggerLevelValid.
      if (stLevel != "" && Helper.IsBool(tr.tmiTrigger.tcTypeClass))
      {
        Helper.AddMessage(
               this._moTrace,
               Strings.NoTriggerLevelAllowedForBooleanTrigger,
               Helper.Pos(InputPosition.TriggerLevel),
               0, "",
               Severity.Error);
        return false;
      }

      if (stLevel == "" && !Helper.IsBool(tr.tmiTrigger.tcTypeClass))
      {
        Helper.AddMessage(
               this._moTrace,
               Strings.ExpectedTriggerLevelForAnalogTrigger,
               Helper.Pos(InputPosition.TriggerLevel),
               0,
               "",
               Severity.Error);
        return false;
      }

      if (stLevel != "" && !IsTriggerLevelValid(trace.TriggerLevel, tr.tmiTrigger.tcTypeClass))
      {
        Helper.AddMessage(
               this._moTrace,
               Strings.InvalidTriggerLevel,
               Helper.Pos(InputPosition.TriggerLevel),
               0,
               trace.TriggerLevel,
               Severity.Error);
        return false;
      }

      if (Helper.ContainsPointerDeref(this._moTrace, trace.TriggerVariable))
      {
        Helper.AddMessage(
               this._moTrace,
               Strings.TriggerIsPointerDeRef,
               Helper.Pos(InputPosition.TriggerVariable),
               (short)tr.stTriggerVariable.Length,
               " : " + trace.TriggerVariable,
               Severity.Error);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Every call first resets the type class, address, offset, area, size and address flags, so
    /// earlier contents do not decide the result. Text that parses as a parameter location goes to
    /// FillParamInfo; anything else is treated as an expression of the application.
    /// </summary>
    private TraceVarResult FillMgrInfo(string stVariable, ITraceMgrInfo tmi)
    {
      tmi.tcTypeClass = TypeClass.T_NOTYPE;
      tmi.uiAddress = uint.MaxValue;     // Calculate later
      tmi.uiOffset = uint.MaxValue;       // Calculate later
      tmi.usArea = ushort.MaxValue;        // Calculate later
      tmi.uiSize = uint.MaxValue;
      tmi.afAddressFlags = AddressFlags.NONE;

      ParamLoc pr = ParamLoc.Parse(stVariable);
      if (pr != null)
        return FillParamInfo(tmi, pr);
      else
        return FillVariableInfo(tmi, stVariable);
    }



    /// <summary>
    /// Requires address info from Helper, an IExpression3 with a type, and a scope for the
    /// application; each missing piece returns InvalidExpression or the lookup's own error. Only
    /// when the device lacks monitoring v2 are properties handled here; everything else continues
    /// in ProcessAddrInfo.
    /// </summary>
    internal TraceVarResult FillVariableInfo(ITraceMgrInfo tmi, string stExpression)
    {
      IAddressInfo ai;
      IExpression expr;
      TraceVarResult tvr = Helper.GetAddressInfo(
        _guidApplication,
        stExpression,
        out ai,
        out expr);
      if (tvr.Result != ETraceVarResult.OK)
        return tvr;

      IExpression3 expr3 = expr as IExpression3;
      if (expr3 == null)
        return TraceVarResult.Error(ETraceVarResult.InvalidExpression);

      if (expr3.Type == null)
        return TraceVarResult.Error(ETraceVarResult.InvalidExpression);

      IScope scope = Helper.CreateScope(_guidApplication);
      if (scope == null)
        return TraceVarResult.Error(ETraceVarResult.InvalidExpression);

      // GetVariable may return null, and then the property handling is skipped.
      IVariable var = GetVariable(scope, expr3);

      if (var != null && !DoesTraceMgrSupportMonitoring2())
      {
        if (var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
        {
          string monitoringMode = var.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING);
          // A property must carry a monitoring attribute of either the call or the variable value,
          // otherwise it is rejected as MonitoringAttributeMissing.
          if (monitoringMode != CompileAttributes.ATTRIBUTEVALUE_CALL && monitoringMode != CompileAttributes.ATTRIBUTEVALUE_VARIABLE)
          {
            return TraceVarResult.Error(ETraceVarResult.MonitoringAttributeMissing);
          }

          // Only the call mode with property address info is filled here; the variable mode falls
          // through to ProcessAddrInfo like any other expression.
          if (monitoringMode == CompileAttributes.ATTRIBUTEVALUE_CALL && ai is IPropertyAddressInfo)
          {
            var pai = (IPropertyAddressInfo)ai;

            tmi.afAddressFlags = AddressFlags.DEVICE_VAR_PROPERTY;
            tmi.nBitOffset = -1;
            // For a pointer-typed property the recorded type class is that of the pointed-to type.
            if (expr3.Type.Class == TypeClass.T_POINTER)
            {
              tmi.tcTypeClass = expr3.Type.BaseType.Class;
            }
            else
            {
              tmi.tcTypeClass = expr3.Type.Class;
            }
            tmi.uiSize = (uint)pai.Size;
            tmi.usArea = (ushort)pai.AreaInstance;
            tmi.uiInstance = (uint)pai.OffsetInstance;
            tmi.uiOffset = (uint)pai.OffsetGet;
            tmi.uiAddress = (uint)pai.AreaProperty;
            return TraceVarResult.OK();
          }
        }
      }

      return ProcessAddrInfo(scope, ai, expr3.Type, tmi);
    }

    private byte[] CreateMonitoringService(IAddressInfo ai, out string stErrorMsg)
    {
      return _onlineDevice.CreateReadMonitoringService2(ai, 0, out stErrorMsg);
    }

    private bool DoesTraceMgrSupportMonitoring2()
    {
      return this._onlineDevice.HasProperty(TargetProperties.SUPPORTED_MONITORING_V2);
    }

    /// <summary>
    /// Zeroes the address and takes the type class from the pointed-to type for pointers. Devices
    /// with monitoring v2 and an ITraceMgrInfo3 target use byte code; all others take the legacy
    /// path.
    /// </summary>
    private TraceVarResult ProcessAddrInfo(IScope scope, IAddressInfo ai, ICompiledType type, ITraceMgrInfo tmi)
    {
      tmi.uiAddress = 0;
      tmi.tcTypeClass = type.Class == TypeClass.T_POINTER ? type.BaseType.Class : type.Class;

      if (DoesTraceMgrSupportMonitoring2() && tmi is ITraceMgrInfo3)
        return this.ProcessAddrInfoCmpMonitor2(ai, (ITraceMgrInfo3)tmi);
      else
        return this.ProcessAddrInfoLegacy(scope, ai, type, tmi);
    }

    /// <summary>
    /// The address flags are set as a raw numeric value. The device builds read byte code for the
    /// address; an empty result means failure and returns InvalidExpression with the device's
    /// message.
    /// </summary>
    private TraceVarResult ProcessAddrInfoCmpMonitor2(IAddressInfo ai, ITraceMgrInfo3 tmi)
    {
      tmi.afAddressFlags = (AddressFlags)513;
      uint uiSize;
      string stErrMsg;
      IList<byte> bcs = _onlineDevice.CreateMonitoring2ReadByteCode2(ai, out uiSize, out stErrMsg);
      if (bcs.Count == 0)
        return TraceVarResult.Error(ETraceVarResult.InvalidExpression, stErrMsg);
      tmi.uiSize = uiSize;
      tmi.nBitOffset = -1;
      tmi.Monitoring2ByteCode = bcs;
      return TraceVarResult.OK();
    }

    /// <summary>
    /// Looks for an absolute address in three shapes: a direct one, a dereference of an absolute
    /// base with no offset (adds POINTER_DEREF), or a bit access on an absolute base (keeps its bit
    /// offset). Any other shape needs a monitoring service from the device.
    /// </summary>
    private TraceVarResult ProcessAddrInfoLegacy(IScope scope, IAddressInfo ai, ICompiledType type, ITraceMgrInfo tmi)
    {
      tmi.afAddressFlags = (AddressFlags)33;

      int nRecBitOffset = -1;

      IAbsoluteAddressInfo aai = null;
      if (ai is IAbsoluteAddressInfo)
        aai = ai as IAbsoluteAddressInfo;
      else if (ai is IDeRefAccessInfo)
      {
        IDeRefAccessInfo drai = (IDeRefAccessInfo)ai;
        if (drai.Base is IAbsoluteAddressInfo && !HasOffset(drai))
        {
          aai = (IAbsoluteAddressInfo)drai.Base;
          tmi.afAddressFlags |= AddressFlags.POINTER_DEREF;
        }
      }
      else if (ai is IBitAddressInfo)
      {
        IBitAddressInfo bai = (IBitAddressInfo)ai;
        if (bai.Base is IAbsoluteAddressInfo)
        {
          aai = (IAbsoluteAddressInfo)bai.Base;
          nRecBitOffset = bai.BitOffset;
        }
      }

      if (aai == null)
      {
        // The monitoring-service fallback needs an ITraceMgrInfo2 target and a device runtime at
        // or above the version threshold; a bit access on a non-absolute base is rejected even
        // then.
        if (!(tmi is ITraceMgrInfo2)
        || !IsCmpTraceMgrMonitoringSupported(_guidDevice))
        {
          return TraceVarResult.Error(ETraceVarResult.MonitoringNotSupportedByDevice);
        }
        else if (ai is IBitAddressInfo)
        {
          return TraceVarResult.Error(ETraceVarResult.ComplexBitAccessNotSupported);
        }
        else
        {
          string stErrMsg;
          byte[] bysMonitoringService = CreateMonitoringService(ai, out stErrMsg);
          // An empty service means failure; otherwise the size comes from the compiled type and no
          // bit offset is used.
          if (bysMonitoringService.Length != 0)
          {
            ITraceMgrInfo2 tmi2 = (ITraceMgrInfo2)tmi;
            tmi.afAddressFlags = AddressFlags.DEVICE_VAR | AddressFlags.REQUIRES_FB_ACCESS;
            tmi2.MonitoringService = bysMonitoringService;
            tmi.uiSize = (uint)type.Size(scope);
            tmi.nBitOffset = -1;
          }
          else
            return TraceVarResult.Error(ETraceVarResult.InvalidExpression, stErrMsg);
        }
      }
      else
      {
        Debug.Assert(aai != null);
        tmi.usArea = (ushort)aai.Area;
        tmi.uiOffset = (uint)aai.Offset;
        tmi.uiSize = (uint)aai.Size;

        // When the address carries a BitOffset other than 255, that bit offset is used and the
        // size is taken from the type's base type. Otherwise a bit offset found on an enclosing
        // bit access, if any, is kept.
        if (aai.BitOffset != 255)
        {
          tmi.nBitOffset = aai.BitOffset;
          tmi.uiSize = (uint)type.BaseType.Size(scope);
        }
        else
        {
          if (nRecBitOffset != -1)
            tmi.nBitOffset = nRecBitOffset;
        }
      }

      // Final check on every legacy result: size of 1 to 8 bytes and a bit offset that is negative
      // or inside the value. For example, size 2 with offset 15 passes, offset 16 fails, and size
      // 12 fails.
      if (tmi.uiSize > 0 && tmi.uiSize <= 8)
      {
        if (tmi.nBitOffset < 0 || tmi.nBitOffset < tmi.uiSize * 8)
        {
          return TraceVarResult.OK();
        }
      }

      return TraceVarResult.Error(ETraceVarResult.InvalidExpression);
    }

    private static bool IsCmpTraceMgrMonitoringSupported(Guid gdDevice)
    {
      Version v = GetRuntimeIdentification(gdDevice);
      return v >= new Version(3, 4, 4, 0);
    }

    /// <summary>
    /// Reads the device object from the primary project and its target settings by device
    /// identification, then parses the runtime version text. Missing settings or text that Version
    /// cannot parse yield 0.0.0.0. A three-part text such as 3.4.4 has an undefined revision and
    /// compares lower than 3.4.4.0.
    /// </summary>
    private static Version GetRuntimeIdentification(Guid gdDevice)
    {
      IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
      Debug.Assert(proj != null);
      IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, gdDevice);
      IDeviceObject dev = (IDeviceObject)mo.Object;
      ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
      if (settings != null)
      {
        string stProperty = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
        try
        {
          return new Version(stProperty);
        }
        catch
        { }
      }
      return new Version(0, 0, 0, 0);
    }

    /// <summary>
    /// Same version lookup as IsCmpTraceMgrMonitoringSupported, compared with a higher threshold.
    /// </summary>
    public bool DoesDeviceSupportExtendedRecordConditions()
    {
      Version v = GetRuntimeIdentification(_guidDevice);
      return v >= new Version(3, 5, 3, 0);
    }

    /// <summary>
    /// Only IDeRefAccessInfo2 can report an offset; any other dereference info counts as having
    /// none.
    /// </summary>
    private static bool HasOffset(IDeRefAccessInfo drai)
    {
      var drai2 = drai as IDeRefAccessInfo2;
      if (drai2 == null)
        return false;
      return drai2.Offset != 0;
    }

    /// <summary>
    /// When the last component of a component access is a literal, the variable is resolved from
    /// the left part instead of the whole expression.
    /// </summary>
    private static IVariable GetVariable(IScope scope, IExpression3 expr)
    {
      var cae = expr as ICompoAccessExpression;
      if (cae != null && cae.Right is ILiteralExpression)  //if last component is literal we use the string before
        return ((IExpression3)cae.Left).GetVariable(scope);
      else
        return expr.GetVariable(scope);
    }

    internal static bool IsSystemRecordParam(IParameter pm)
    {
      var pm12 = pm as IParameter12;
      return pm12 != null && pm12.TraceSystemRecord;
    }

    /// <summary>
    /// Looks up the parameter and marks it as an I/O-map or device-item parameter. Size and offset
    /// are converted from bits to bytes, and enumerations are checked by their base type, which
    /// must be a trace type.
    /// </summary>
    private static TraceVarResult FillParamInfo(ITraceMgrInfo tmi, ParamLoc pr)
    {
      ParamInst param = PH.FindParameter(pr);
      if (param == null)
        return TraceVarResult.Error(ETraceVarResult.ParameterNotFound);


      tmi.afAddressFlags = IsSystemRecordParam(param.Parameter)
        ? AddressFlags.IOMAP_PARAM
        : AddressFlags.DEVITEM_PARAM;

      // The size is rounded up to whole bytes: 12 bits give 1 byte with 4 bits left, so 2 bytes;
      // 64 bits give 8, while 65 give 9 and are rejected.
      uint uiSize = (uint)param.Element.GetBitSize();
      tmi.uiSize = uiSize / 8;
      if (uiSize % 8 != 0)
        tmi.uiSize += 1;

      if (tmi.uiSize > 8)
        return TraceVarResult.Error(ETraceVarResult.InvalidParameter);

      // The bit offset is split into a byte offset and a bit within that byte: 19 gives offset 2,
      // bit 3, and 16 gives offset 2 with -1 meaning no bit offset.
      uint uiOffset = (uint)param.Element.GetBitOffset();
      tmi.uiOffset = uiOffset / 8;
      if (uiOffset % 8 != 0)
      {
        tmi.nBitOffset = (int)(uiOffset % 8);
      }
      else
      {
        tmi.nBitOffset = -1;
      }

      tmi.uiParameterId = (uint)param.Parameter.Id;
      tmi.uiModuleType = param.ModuleType;
      tmi.uiInstance = param.Instance;

      string stType = param.Element.GetTypeString();
      if (param.Element.IsEnumeration)
        stType = param.Element.BaseType;
      ICompiledType ctType = Helper.ParseType(stType);
      if (!Helper.IsTraceType(ctType.Class))
        return TraceVarResult.Error(ETraceVarResult.InvalidParameterType);

      tmi.tcTypeClass = ctType.Class;

      return TraceVarResult.OK();
    }

    /// <summary>
    /// Returns false without a device trace manager; otherwise the device decides, using the
    /// application to resolve the level text.
    /// </summary>
    public bool IsTriggerLevelValid(string stLevel, TypeClass tcTrigger)
    {
      IDeviceTraceManager2 dtm = TraceMgr;
      if (dtm == null)
        return false;
      return dtm.IsTriggerLevelValid(stLevel, tcTrigger, _guidApplication);
    }

    /// <summary>
    /// Reattaches a local record to a packet already on the device: the packet must be online and
    /// uploadable. The enabled local variables must then match the device's variables in count and,
    /// in order, by name. Updates happen in place during the loop, so a mismatch at position k
    /// leaves earlier positions already updated.
    /// </summary>
    public bool UpdateHandles(ITraceRecord tr)
    {
      if (tr == null)
        throw new ArgumentNullException("tr");

      if (!IsPacketOnline())
        return false;

      ITraceRecord tmp = UploadRecord();
      if (tmp == null)
        return false;

      // Handle and name are copied before the variables are compared, so they change even when the
      // method then returns false.
      tr.nPacketHandle = tmp.nPacketHandle;
      tr.stPacketName = tmp.stPacketName;

      // Copy handle,
      // check if variables are the same.
      List<ITraceVariable> l1 = new List<ITraceVariable>();

      foreach (ITraceVariable v in tr.VariableList)
      {
        if (Utils.IsEnabled(v))
          l1.Add(v);
      }
      int iDeviceCnt = l1.Count;
      int iRecordCnt = tmp.VariableList.Count;
      if (iDeviceCnt != iRecordCnt)
      {
        return false;
      }

      for (int i = 0; i != iDeviceCnt; i++)
      {
        ITraceMgrVariable tmvOwn = l1[i] as ITraceMgrVariable;
        ITraceMgrVariable tmvDeviceRec = tmp.VariableList[i] as ITraceMgrVariable;
        if (tmvOwn.stVariableName != tmvDeviceRec.stVariableName)
          return false;

        tmvOwn.nHandle = tmvDeviceRec.nHandle;
        // The locally resolved bit offset is saved and written back after the device's variable
        // info is taken over, so it survives the update.
        int nBitOffset = tmvOwn.tmiVariableInfo.nBitOffset;
        tmvOwn.tmiVariableInfo = tmvDeviceRec.tmiVariableInfo;
        tmvOwn.tmiVariableInfo.nBitOffset = nBitOffset;
      }

      _bLoggedIn = true;
      return true;
    }

    /// <summary>
    /// Reports only the local flag set by DownloadTrace or UpdateHandles and cleared by Logout, not
    /// a live device query.
    /// </summary>
    public bool IsLoggedIn()
    {
      return _bLoggedIn;
    }

    public void Logout()
    {
      _bLoggedIn = false;
    }

    /// <summary>
    /// Passes the owner through to the online device's shared connection; SharedDisconnect is its
    /// counterpart with the same owner.
    /// </summary>
    public void SharedConnect(Object owner)
    {
      _onlineDevice.SharedConnect(owner);
    }

    public void SharedDisconnect(Object owner)
    {
      _onlineDevice.SharedDisconnect(owner);
    }
  }
}
