using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
  public class DataSourceIECCode_v3410 : DataSourceIECCodeBase
  {
    public DataSourceIECCode_v3410(Fun1<bool, ITraceObject7> getTraceObj)
      : base(getTraceObj)
    {
      m_vars = new Dictionary<Guid, IOnlineVarRef>();
    }

    public override void Dispose()
    {
      UnRegisterWatches();
    }

    public override void RegisterWatches(ITraceRecord tr)
    {
      // Re-registering releases earlier watches first, because adding a variable guid already in
      // m_vars would throw.
      if (WatchesRegistered)
      {
        UnRegisterWatches();
      }

      ITraceObject7 to = TraceObject;
      string stTO = ((IObject)to).MetaObject.Name;
      IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(to.ApplicationGuid);
      string applName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(pcc.ApplicationGuid);
      // Watch names follow the pattern application.traceobject_task, and this must match the
      // prefix built in ResetTrigger.
      string stPrefix = applName + "." + stTO + "_" + tr.stTaskName;
      string stMState = stPrefix + ".m_state";
      string stTimestamps = stPrefix + ".TIMESTAMPS";

      m_ovrCounter = OH.CreateWatch(stMState + ".nSample");
      m_ovrCounter.ResumeMonitoring();

      m_ovrStartTime = OH.CreateWatch(stPrefix + ".TRIGGERTIMESTAMP");
      m_ovrStartTime.ResumeMonitoring();

      m_ovrStartDate = OH.CreateWatch(stPrefix + ".TRIGGERDATE");
      m_ovrStartDate.ResumeMonitoring();

      m_ovrTimeStampArray = OH.CreateWatch(stTimestamps);
      m_ovrTimeStampArray.ResumeMonitoring();

      for (int i = 0; i < tr.VariableList.Count; ++i)
      {
        ITraceVariable tv = tr.VariableList[i];
        // The buffer size and the variable index are part of the name, so two entries with the
        // same variable name still map to different IEC identifiers.
        string stUV = OH.UniqueIECIdentifier(tv.stVariableName, tr.uiBufferEntries, i);
        IOnlineVarRef ovr = OH.CreateWatch(stPrefix + ".VALUES_" + stUV);
        ovr.ResumeMonitoring();

        m_vars.Add(tv.guid, ovr);
      }
    }

    public override void UnRegisterWatches()
    {
      Release(ref m_ovrCounter);
      Release(ref m_ovrStartTime);
      Release(ref m_ovrStartDate);
      Release(ref m_ovrTimeStampArray);

      foreach (IOnlineVarRef ovr in m_vars.Values)
      {
        ovr.Release();
      }

      m_vars.Clear();
    }

    public override void ResetTrigger(ITraceRecord tr)
    {
      IOnlineApplication oa = GetTraceApplication();
      // Resetting is skipped silently when there is no application or when it is not logged in.
      if (oa == null || !oa.IsLoggedIn)
      {
        return;
      }
      IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(oa.ApplicationGuid);
      string applName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(pcc.ApplicationGuid);
      string stTO = ((IObject)TraceObject).MetaObject.Name;
      string stPrefix = applName + "." + stTO + "_" + tr.stTaskName;

      List<IOnlineVarRef> varrefs = new List<IOnlineVarRef>();
      try
      {
        varrefs.Add(PrepareValue(stPrefix + ".m_state.iState", 0));
        varrefs.Add(PrepareValue(stPrefix + ".m_bTriggerFired", false));
        // Nulltime instead of system time to make sure that it has changed 
        varrefs.Add(PrepareValue(stPrefix + ".TRIGGERDATE", new DateTime(1970, 1, 1, 0, 0, 0)));
        varrefs.Add(PrepareValue(stPrefix + ".TRIGGERTIMESTAMP", 0));
        // All four reset values are written in one call; the finally block releases the temporary
        // watches even if the write throws.
        oa.WriteVariables(varrefs.ToArr());
      }
      finally
      {
        foreach (IOnlineVarRef varref in varrefs)
        {
          varref.Release();
        }
      }
    }
    private static IOnlineVarRef PrepareValue(string stVarName, object v)
    {
      IOnlineVarRef ret = OH.CreateWatch(stVarName);
      ret.PreparedValue = v;
      return ret;
    }

    public override ReadResult DoPrepareReadData(ITraceRecord tr, out string stErrorMsg)
    {
      stErrorMsg = "";
      UInt32 uiBufferEntries = (UInt32)tr.uiBufferEntries;

      if (m_ts == null)
      {
        m_ts = new List<UInt64>((int)uiBufferEntries);
      }
      else
      {
        m_ts.Clear();
      }

      // All four header watches must be valid before their values are cast; otherwise the read is
      // retried later as a temporary error.
      if (m_ovrTimeStampArray.State != VarRefState.Ok
        || m_ovrCounter.State != VarRefState.Ok
        || m_ovrStartDate.State != VarRefState.Ok
        || m_ovrStartTime.State != VarRefState.Ok)
      {
        stErrorMsg = Strings.OnlErrWatchError;
        return ReadResult.TemporaryError;
      }

      object[] ats = (object[])m_ovrTimeStampArray.Value;
      // The sample counter is read as a 16-bit signed value before widening, so a negative value
      // would become a very large unsigned count.
      UInt32 uiCounter = (UInt32)(Int16)m_ovrCounter.Value;
      m_dtTimeOfTriggerStart = (DateTime)m_ovrStartDate.Value;
      m_ulTriggerTimeStamp = (UInt32)m_ovrStartTime.Value;

      // Find valid samples, this takes care of all the cases when we read data while a sampling is in progress.
      // The resulting range is given as starting index and number of entries.
      bool bFoundAndNonRolledBack = FindRBRange(ats, uiBufferEntries, uiCounter, out m_uiFirst, out m_uiCount);

      if (!bFoundAndNonRolledBack)
      {
        return ReadResult.TemporaryError;
      }

      for (UInt32 i = 0; i != m_uiCount; i++)
      {
        // Reading wraps at the buffer end; with 100 entries, a first index of 98 and a count of 4,
        // the indices read are 98, 99, 0 and 1.
        UInt32 n = (m_uiFirst + i) % uiBufferEntries;
        m_ts.Add((UInt32)ats[n]);
      }

      // Timestamps in the selected range are expected to rise from the first sample to the last.
      System.Diagnostics.Debug.Assert(m_ts.Count == 0 || m_ts[0] < m_ts[m_ts.Count - 1]);

      tr.tmsStatus.dtTriggerStartDate = m_dtTimeOfTriggerStart;
      tr.tmsStatus.ulTriggerTimeStamp = m_ulTriggerTimeStamp;
      // update the trigger state
      // Optimization: if RECORDING has been written to the plc first, then defer writing all the other vars.
      // This will lead to Value + m_bTriggerFired + start time etc. staying 0 for several cycles, until they are
      // written by the PLC.
      // Unfortunately, this will lead to the following sequence of values for m_state:
      //  RECORDING     (RECORDING which we wrote in ResetTrigger)
      //  TS_FIRED      (TS_FIRED for some cycles, because IEC_Value in the IECCLR still has the old value)
      //  RECORDING     (RECORDING written in the IECCLR)
      //  TS_FIRED      (The real firing)
      // The last TS_FIRED trigger will be handled correctly, because the parameter dtTriggerStartDate will finally
      // go to the right value.
      // And we cannot use m_dtTimeOfTriggerStart != DateTime(1970, 1,1 ...), because we do want to see the trigger start.
      // Only sometimes, we if we read the trace buffer before the plc could write to the buffer, we will see the value 
      // RECORDING. But this will be rare, because the PLC is much faster then the PC in reading and writing trace variables.
      if (m_ulTriggerTimeStamp != 0 || m_dtTimeOfTriggerStart.Year != 1970)
      {
        tr.tmsStatus.tsTriggerState = TriggerState.TRIGGER_RESET_FIRED;
      }
      else
      {
        tr.tmsStatus.tsTriggerState = TriggerState.RECORDING;
      }

      return ReadResult.OK;
    }
    public override bool ReadVariableData(ITraceRecord tr, ITraceVariable tv, out IList<UInt64> ts, out IList<object> ys)
    {
      UInt32 uiBufferEntries = (UInt32)tr.uiBufferEntries;

      if (m_ys == null)
      {
        m_ys = new List<object>((int)uiBufferEntries);
      }
      else
      {
        m_ys.Clear();
      }

      // Both output lists are fields reused across calls, so callers see their contents replaced
      // by the next read.
      ts = m_ts;
      ys = m_ys;

      // Throws when the variable was not registered in RegisterWatches for this record.
      IOnlineVarRef ovrValues = m_vars[tv.guid];
      if (ovrValues.State != VarRefState.Ok)
      {
        return false;
      }

      object[] values = (object[])ovrValues.Value;

      for (UInt32 i = 0; i != m_uiCount; i++)
      {
        UInt32 n = (m_uiFirst + i) % uiBufferEntries;
        ys.Add(values[n]);
      }

      return true;
    }

    public override bool WatchesRegistered
    {
      // True if any single watch remains, so a partly completed registration is still cleaned up.
      get { return m_ovrCounter != null || m_ovrStartTime != null || m_ovrStartDate != null || m_ovrTimeStampArray != null || m_vars.Count > 0; }
    }

    private Dictionary<Guid, IOnlineVarRef> m_vars;
    private IOnlineVarRef m_ovrCounter;
    private IOnlineVarRef m_ovrStartTime;
    private IOnlineVarRef m_ovrStartDate;
    private IOnlineVarRef m_ovrTimeStampArray;
    private List<UInt64> m_ts;
    private List<Object> m_ys;
    private UInt32 m_uiFirst;
    private UInt32 m_uiCount;
    private DateTime m_dtTimeOfTriggerStart;
    private UInt32 m_ulTriggerTimeStamp;

    /// <summary>
    /// Sets the caller's field to null, so WatchesRegistered turns false and a second release does
    /// nothing.
    /// </summary>
    static void Release(ref IOnlineVarRef ovr)
    {
      if (ovr != null)
      {
        ovr.Release();
        ovr = null;
      }
    }
  }
}
