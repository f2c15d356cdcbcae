/*
 * Trace data source that passes each operation to the TraceManager given at construction. Reading
 * takes two steps: PrepareReadData has the manager read a packet, and ReadVariableData then
 * returns each variable's timestamp and value buffers. This source keeps no watches, so
 * registering and unregistering do nothing and WatchesRegistered is always true. Download, login,
 * start and stop go to the manager, with a confirmation prompt before a download would overwrite
 * an online trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Threading.Tasks;


namespace PELTELOR.ElreVia.Trace
{
    public class DataSourceTraceManager : IDataSource
    {
        #region [0-3] private members

        private TraceManager m_tm;

        #endregion

        #region [1-3] constructors & destructor

        public DataSourceTraceManager(TraceManager tm)
        {
            Debug.Assert(tm != null);
            m_tm = tm;
        }

        public void Dispose()
        {
        }
        #endregion

        #region IDataSource overrides

        public void RegisterWatches(ITraceRecord tr)
        {
        }

        public void UnRegisterWatches()
        {

        }

        public void ResetTrigger(ITraceRecord tr)
        {
            m_tm.ResetTrigger();
        }

        public ReadResult PrepareReadData(ITraceRecord tr, out string stErrorMsg)
        {
            return this.m_tm.ReadPacket(out stErrorMsg);
        }

        public async Task<ReadResultAndMessage> PrepareReadDataAsync(ITraceRecord tr)
        {
            return await m_tm.ReadPacketAsync().ConfigureAwait(false);
        }

        public bool ReadVariableData(ITraceRecord tr,
            ITraceVariable tv, out IList<ulong> ts, out IList<object> ys)
        {
            // The variable must implement ITraceVariable3 and its ValueBuffer must be a
            // List<object>; either cast throws InvalidCastException otherwise.
            ITraceVariable3 tv3 = (ITraceVariable3) tv;
            ts = tv3.TimeStampBuffer;
            ys = (List<object>)tv3.ValueBuffer;

            // Terminating timestamp 0 is not shifted to the beginning
            if (ts.Count > 1 && ts[0] > ts[1])
            {
                // When the first timestamp exceeds the second, the first sample is removed from
                // both of the variable's buffers; timestamps 900,100,200 become 100,200, and the
                // matching value goes too.
                tv3.TimeStampBuffer.RemoveAt(0);
                ((List<object>)tv3.ValueBuffer).RemoveAt(0);
            }
            // Always reports success, even for empty buffers.
            return true;
        }

        /// <summary>
        /// Always true because this source keeps no watches to register.
        /// </summary>
        public bool WatchesRegistered
        {
            get
            {
                return true;
            }
        }

        public bool Download()
        {
            // The prompt appears only when a packet is already online, and any answer other than
            // OK cancels the download.
            if (m_tm.IsPacketOnline() &&
                APEnvironment.MessageService.Prompt(
                    Trace.Strings.OverwriteExistingOnlineTrace, PromptChoice.OKCancel, PromptResult.OK, "Strings.OverwriteExistingOnlineTrace")
                != PromptResult.OK)
            {
                return false;
            }

            return m_tm.DownloadTrace();
        }

        public bool Login(ITraceRecord trCur)
        {
            return m_tm.UpdateHandles(trCur);
        }

        public void Logout()
        {
            m_tm.Logout();
        }

        public bool IsLoggedIn()
        {
            return m_tm.IsLoggedIn();
        }

        /// <summary>
        /// fills variable info of traceMgrInfo if its type class is not yet known
        /// </summary>
        private void FillVariableInfoIfNeeded(ITraceMgrInfo traceMgrInfo, string stExpression)
        {
            Debug.Assert(traceMgrInfo !=  null);

            // Only entries whose type class is still None are filled, so repeated up-to-date
            // checks do not fill them again.
            if (TypeClass.None == traceMgrInfo.tcTypeClass)
            {
                m_tm.FillVariableInfo(traceMgrInfo, stExpression);
            }
        }

        public bool IsUpToDate(ITraceRecord trCur)
        {
            if (m_tm.IsPacketOnline())
            {
                // Only an online packet can be up to date; its record is uploaded and compared
                // with the current one.
                ITraceRecord3 trOnline = (ITraceRecord3) m_tm.UploadRecord();

                // fill variable infos if needed

                ITraceRecord3 tr3 = trCur as ITraceRecord3;
                if (tr3 != null)
                {
                    // Before the comparison, missing type info for the current record's variables,
                    // trigger variable and condition is filled from their expressions; trigger and
                    // condition are skipped when empty.
                    for (int ii = 0; ii < tr3.VariableList.Count; ii++)
                    {
                        var itv = tr3.VariableList[ii];
                        FillVariableInfoIfNeeded(itv.tmiVariableInfo, itv.stVariableName);
                    }
                    if (!String.IsNullOrEmpty(tr3.stTriggerVariable))
                    {
                        FillVariableInfoIfNeeded(tr3.tmiTrigger, tr3.stTriggerVariable);
                    }
                    if (!String.IsNullOrEmpty(tr3.stCondition))
                    {
                        FillVariableInfoIfNeeded(tr3.tmiCondition, tr3.stCondition);
                    }
                }

                // calculate up-to-date status
                return trOnline != null && TraceRec.IsUpToDate((ITraceRecord3)trCur, trOnline);
            }

            return false;
        }

        public bool Start()
        {
            return m_tm.StartPacket();
        }

        public bool Stop()
        {
            return m_tm.StopPacket();
        }

        public bool IsRunning()
        {
            return m_tm.IsRunning();
        }

        #endregion
    }
}
