/*
 * Reads trace data for each traced variable straight out of IEC structures in the running
 * application, using online watches. RegisterWatches derives, per variable, the paths of an INST_
 * instance and of TIMESTAMPS_ and VALUES_ arrays under the record's task. It watches the counter,
 * the trigger date and time, and both arrays, and keeps these watches in m_ms keyed by variable
 * guid. ReadVariableData later turns the watched ring buffers into ordered samples through
 * FindRBRange and sets the record's trigger status. ResetTrigger writes cleared flags and a zero
 * trigger stamp through short-lived watches, while UnRegisterWatches or Dispose release what
 * RegisterWatches created.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core; // for optional arguments

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    public class DataSourceIECCode : DataSourceIECCodeBase
    {
        #region classes

        /// <summary>
        /// Holds the five watches created for one traced variable; RegisterWatches fills all five
        /// and UnRegisterWatches releases them together.
        /// </summary>
        public class MonitoringStruct
        {
            public IOnlineVarRef varRefCounter;
            public IOnlineVarRef varRefStartTime;
            public IOnlineVarRef varRefStartDate;
            public IOnlineVarRef varRefValuesArray;
            public IOnlineVarRef varRefTimeStampArray;
        }

        #endregion

        #region constructor & destructor

        public DataSourceIECCode(Fun1<bool, ITraceObject7> getTraceObj)
            : base(getTraceObj)
        {
            m_ms = new Dictionary<Guid, MonitoringStruct>();
        }

        /// <summary>
        /// Releases every watch still held in m_ms.
        /// </summary>
        public override void Dispose()
        {
            this.UnRegisterWatches();
        }

        #endregion

        /// <summary>
        /// Per-variable watch sets keyed by ITraceVariable.guid; a non-empty map is what
        /// WatchesRegistered reports as registered.
        /// </summary>
        private Dictionary<Guid, MonitoringStruct> m_ms;

        #region IDataSource overrides

        public override void RegisterWatches(ITraceRecord tr)
        {
            // Re-registering first releases the previous watch set; without this, m_ms.Add would
            // throw on a guid already present and the old watches would stay alive.
            if (WatchesRegistered)
            {
                UnRegisterWatches();
            }

            ITraceObject to = TraceObject;
            // The application name from the precompile context of the trace object's application
            // becomes the first segment of every structure path.
            IPreCompileContext pccPrimary = APEnvironment.LanguageModelMgr.GetPrecompileContext(to.ApplicationGuid);
            string prefix = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(pccPrimary.ApplicationGuid);

            string stRecordName = to.MetaObject.Name;

            for (int ii = 0; ii < tr.VariableList.Count; ii++)
            {
                ITraceVariable tv = tr.VariableList[ii];

                #region monitor variable declarations

                // first, build identifiers of the structures behind this name
                string stBaseName = prefix + "." + stRecordName + "_" + tr.stTaskName;
                // The identifier depends on the variable's position ii as well as its name and the
                // buffer size, so ResetTrigger must walk VariableList in the same order to reach
                // the same structures.
                string serName = OH.UniqueIECIdentifier(tv.stVariableName, tr.uiBufferEntries, ii);

                // Example: prefix App, record Rec, task Task and identifier X give
                // App.Rec_Task.INST_X, App.Rec_Task.TIMESTAMPS_X and App.Rec_Task.VALUES_X.
                string stInstVarRefName = stBaseName + "." + "INST" + "_" + serName;
                string stTimestampsVarRefName = stBaseName + "." + "TIMESTAMPS" + "_" + serName;
                string stValuesVarRefName = stBaseName + "." + "VALUES" + "_" + serName;

                // then, access the structures

                MonitoringStruct ms = new MonitoringStruct();

                IVarRef vrCounter = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + "." + "COUNTER");
                System.Diagnostics.Debug.Assert(vrCounter != null);
                // Each watch is resumed right after creation; ReadVariableData treats any watch
                // whose State is not Valid as not yet updated and returns false.
                ms.varRefCounter = APEnvironment.OnlineMgr.CreateWatch(vrCounter);
                ms.varRefCounter.ResumeMonitoring();

                #region read_binary
                IVarRef vrStartTime = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".TRIGGERTIMESTAMP");
                System.Diagnostics.Debug.Assert(vrStartTime != null);
                ms.varRefStartTime = APEnvironment.OnlineMgr.CreateWatch(vrStartTime);
                ms.varRefStartTime.ResumeMonitoring();

                IVarRef vrStartDate = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".TRIGGERDATE");
                System.Diagnostics.Debug.Assert(vrStartDate != null && vrStartDate.AddressInfo != null);
                ms.varRefStartDate = APEnvironment.OnlineMgr.CreateWatch(vrStartDate);
                ms.varRefStartDate.ResumeMonitoring();

                IVarRef vrTimeStampArray = APEnvironment.LanguageModelMgr.GetVarReference(stTimestampsVarRefName);
                ms.varRefTimeStampArray = APEnvironment.OnlineMgr.CreateWatch(vrTimeStampArray);
                ms.varRefTimeStampArray.ResumeMonitoring();
                #endregion

                IVarRef vrValuesArray = APEnvironment.LanguageModelMgr.GetVarReference(stValuesVarRefName);
                ms.varRefValuesArray = APEnvironment.OnlineMgr.CreateWatch(vrValuesArray);
                ms.varRefValuesArray.ResumeMonitoring();
                #endregion

                // Add throws ArgumentException if two variables in the list share a guid.
                m_ms.Add(tv.guid, ms);
            }
        }

        public override void UnRegisterWatches()
        {
            // Releases all five watches of each variable, then empties the map so
            // WatchesRegistered turns false.
            foreach (MonitoringStruct ms in m_ms.Values)
            {
                ms.varRefCounter.Release();
                ms.varRefStartDate.Release();
                ms.varRefStartTime.Release();
                ms.varRefTimeStampArray.Release();
                ms.varRefValuesArray.Release();
            }

            m_ms.Clear();
        }

        public override void ResetTrigger(ITraceRecord tr)
        {
            IOnlineApplication onlApp = GetTraceApplication();
            // Without a logged-in application nothing is written and the trigger stays as it is.
            if (onlApp == null || !onlApp.IsLoggedIn)
            {
                return;
            }

            #region prepare names of the structures behind this name

            ITraceObject to = TraceObject;
            // Uses the online application's guid, while RegisterWatches uses the trace object's
            // ApplicationGuid; the paths match those of RegisterWatches only when both resolve to
            // the same application name.
            IPreCompileContext pccPrimary = APEnvironment.LanguageModelMgr.GetPrecompileContext(onlApp.ApplicationGuid);
            string prefix = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(pccPrimary.ApplicationGuid);

            string stRecordName = to.MetaObject.Name;

            List<IOnlineVarRef> ivrs = new List<IOnlineVarRef>();

            // ii mirrors the for-loop index of RegisterWatches and is incremented at the end of
            // each pass, keeping the generated identifiers aligned.
            int ii = 0;
            foreach(ITraceVariable tv in tr.VariableList)
            {
                string stBaseName = prefix + "." + stRecordName + "_" + tr.stTaskName;

                string serName = OH.UniqueIECIdentifier(tv.stVariableName, tr.uiBufferEntries, ii);

                string stInstVarRefName = stBaseName + "." + "INST" + "_" + serName;
                string stTriggerVarRefName = stBaseName + "." + "TRIGGER" + "_" + serName;
                #endregion

                IVarRef vrStopped = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".STOPPED");
                System.Diagnostics.Debug.Assert(vrStopped != null); 
                IOnlineVarRef stopped = APEnvironment.OnlineMgr.CreateWatch(vrStopped);
                // Nothing is written yet: each watch only gets a PreparedValue and is collected in
                // ivrs for one combined write below.
                stopped.PreparedValue = false; ivrs.Add(stopped);

                IVarRef vrStarted = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".STARTED");
                System.Diagnostics.Debug.Assert(vrStarted != null); 
                IOnlineVarRef started = APEnvironment.OnlineMgr.CreateWatch(vrStarted);
                started.PreparedValue = false; ivrs.Add(started);
                
                IVarRef vrCounter = APEnvironment.LanguageModelMgr.GetVarReference(stTriggerVarRefName);
                System.Diagnostics.Debug.Assert(vrCounter != null); 
                IOnlineVarRef triggered = APEnvironment.OnlineMgr.CreateWatch(vrCounter);
                triggered.PreparedValue = false; ivrs.Add(triggered);

                #region write_binary
                IVarRef vrStartDate = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".TRIGGERDATE");
                System.Diagnostics.Debug.Assert(vrStartDate != null); 
                IOnlineVarRef startDate = APEnvironment.OnlineMgr.CreateWatch(vrStartDate);
                // The trigger date is reset to 1970-01-01 and the timestamp to 0; ReadVariableData
                // reports exactly this pair as TriggerState.Triggering.
                System.DateTime dtZero = new System.DateTime(1970, 1, 1, 0, 0, 0);
                startDate.PreparedValue = dtZero; ivrs.Add(startDate);

                IVarRef vrStartTime  = APEnvironment.LanguageModelMgr.GetVarReference(stInstVarRefName + ".TRIGGERTIMESTAMP");
                System.Diagnostics.Debug.Assert(vrStartTime != null); 
                IOnlineVarRef startTime = APEnvironment.OnlineMgr.CreateWatch(vrStartTime);
                startTime.PreparedValue = 0; ivrs.Add(startTime);
                #endregion

                ++ii;
            }

            #region write_text
            IOnlineVarRef[] ivrsa = new IOnlineVarRef[ivrs.Count];
            ivrs.CopyTo(ivrsa);
            // All prepared values of all variables go out in a single WriteVariables call; the
            // temporary watches are released afterwards because they are not kept in m_ms.
            onlApp.WriteVariables(ivrsa);
            foreach (IOnlineVarRef ivr in ivrsa)
            {
                ivr.Release();
            }
            #endregion
        }

        public override ReadResult DoPrepareReadData(ITraceRecord tr, out string stErrorMsg)
        {
            // No packet-level preparation happens here: the data come from the watches read in
            // ReadVariableData, so this always succeeds with an empty message.
            stErrorMsg = "";
            return ReadResult.OK;
        }

        public override bool ReadVariableData(ITraceRecord tr,
            ITraceVariable tv, out IList<ulong> ts, out IList<object> ys)
        {
            uint uiBufferEntries = tr.uiBufferEntries;
            ts = null;
            ys = null;

            // The indexer throws KeyNotFoundException for a variable whose watches were not
            // registered.
            MonitoringStruct ms = m_ms[tv.guid];

            uint uiCounter = 0;

            DateTime dtTriggerStartDate = DateTime.MinValue;
            ulong ulTriggerTimeStamp = 0;
            // wait if not updated
            if (ms.varRefTimeStampArray.State != VarRefState.Valid)
            {
                return false;
            }

            if (ms.varRefValuesArray.State != VarRefState.Valid)
            {
                return false;
            }

            if (ms.varRefCounter.State == VarRefState.Valid)
            {
                // The boxed counter is unboxed as short and then widened to uint; the unboxing
                // throws InvalidCastException if the value is boxed as any other type.
                uiCounter = (uint)(short)ms.varRefCounter.Value;
            }
            else
            {
                return false;
            }
            if (ms.varRefStartDate.State == VarRefState.Valid)
            {
                dtTriggerStartDate = (DateTime)ms.varRefStartDate.Value;
            }
            else
            {
                return false;
            }
            if (ms.varRefStartTime.State == VarRefState.Valid)
            {
                // The trigger timestamp, and below each element of the timestamp array, must be
                // boxed as uint for these casts to succeed.
                ulTriggerTimeStamp = (uint)ms.varRefStartTime.Value;
            }
            else
            {
                return false;
            }

            object[] times = (object[])ms.varRefTimeStampArray.Value;
            object[] values = (object[])ms.varRefValuesArray.Value;

            uint uiFirst;
            uint uiCount;

            // FindRBRange supplies the oldest slot and the number of samples; false means the
            // timestamps are inconsistent, and no data is returned.
            if (!DataSourceIECCodeBase.FindRBRange(times, uiBufferEntries, uiCounter, out uiFirst, out uiCount))
            {
                return false;
            }
            
            ts = new List<ulong>((int)uiCount);
            ys = new object[uiCount];

            for (uint jj = 0; jj != uiCount; /*uiCount==0 possible ==> loop ends immediately*/
                jj++)
            {
                // Walks the ring from uiFirst with wrap-around; with 5 entries, uiFirst 3 and
                // uiCount 4, the slots read are 3, 4, 0, 1.
                uint ij = (jj + uiFirst) % uiBufferEntries;
                ts.Add((uint)times[ij]);
                ys[(int)jj] = values[ij];
            }

            tr.tmsStatus.dtTriggerStartDate = dtTriggerStartDate;
            tr.tmsStatus.ulTriggerTimeStamp = ulTriggerTimeStamp;
            // A non-zero trigger timestamp or a date outside the year 1970 counts as a fired
            // trigger, so the reset values written by ResetTrigger yield Triggering.
            if (ulTriggerTimeStamp != 0 || dtTriggerStartDate.Year != 1970)
            {
                tr.tmsStatus.tsTriggerState = TriggerState.Okay;
            }
            else
            {
                tr.tmsStatus.tsTriggerState = TriggerState.Triggering;
            }

            return true;
        }

        public override bool WatchesRegistered
        {
            get
            {
                // True as soon as at least one variable has watches, so a record without variables
                // never counts as registered and PrepareReadData in the base reports an error.
                return m_ms.Count > 0;
            }
        }

        #endregion
    }
}
