/*
 * Shared base for trace data sources that work through an online application. It resolves that
 * application from the trace object, which a delegate passed to the constructor supplies, and
 * builds login, logout, start, stop, running and up-to-date checks and download on top of it.
 * PrepareReadData checks that the application is logged in and running and that watches are
 * registered, and only then hands off to the subclass's DoPrepareReadData. Watch handling and
 * per-variable reading stay abstract, and the static FindRBRange turns a ring buffer of timestamps
 * into a start slot and a sample count for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.TraceObject;

using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.Trace
{
    public abstract class DataSourceIECCodeBase : IDataSource
    {
        #region fields

        /// <summary>
        /// Called with false on every read of TraceObject; nothing is cached here, so each access
        /// asks the delegate again.
        /// </summary>
        private Fun1<bool, ITraceObject7> m_getTraceObj;

        #endregion

        #region constructor & destructor

        public DataSourceIECCodeBase(Fun1<bool, ITraceObject7> getTraceObj)
        {
            Debug.Assert(getTraceObj != null);
            m_getTraceObj = getTraceObj;
        }

        abstract public void Dispose();

        #endregion

        #region private properties

        protected ITraceObject7 TraceObject
        {
            get
            {
                return m_getTraceObj(false);
            }
        }

        #endregion

        #region IDataSource overrides

        public ReadResult PrepareReadData(ITraceRecord tr, out string stErrorMsg)
        {
            IOnlineApplication oa = GetTraceApplication(TraceObject);
            // A missing, logged-out or non-running application is not an error: the packet is
            // marked DownloadOk and TraceStopped is returned with an empty message.
            if (oa == null || !oa.IsLoggedIn || (oa.ApplicationState != ApplicationState.Running))
            {
                tr.tmsStatus.psPacketState = PacketState.DownloadOk;
                stErrorMsg = "";
                return ReadResult.TraceStopped;
            }

            // Checked after the application state, so a stopped application reports TraceStopped
            // even when no watches are registered.
            if (!this.WatchesRegistered)
            {
                stErrorMsg = Trace.Strings.OnlErrWatchesNotRegistered;
                return ReadResult.Error;
            }

            return this.DoPrepareReadData(tr, out stErrorMsg);
        }

        // gets the online application object that corresponds to the data source this trace record comes from
        public static IOnlineApplication GetTraceApplication(ITraceObject to)
        {
            // The application is looked up by the guid of the trace object's meta object, not by
            // its ApplicationGuid.
            return GetTraceApplication(to.MetaObject.ObjectGuid);
        }

        public static IOnlineApplication GetTraceApplication(Guid gdOnlineApp)
        {
            return APEnvironment.OnlineMgr.GetApplication(gdOnlineApp);
        }

        public IOnlineApplication GetTraceApplication()
        {
            return GetTraceApplication(TraceObject);
        }

        abstract public bool ReadVariableData(ITraceRecord tr,
            ITraceVariable tv, out IList<ulong> ts, out IList<object> ys);

        /// <summary>
        /// starts downloading on the associated online application object
        /// </summary>
        public bool Download()
        {
            ITraceObject7 traceObj = TraceObject;
            IOnlineApplicationObject onlAppObj = traceObj as IOnlineApplicationObject;
            IOnlineApplication onlApp = GetTraceApplication(traceObj);
            if (onlApp == null)
            {
                return false;
            }

            // prepare download
            APEnvironment.LanguageModelMgr.ForceRebuildAll(onlApp.ApplicationGuid);
            APEnvironment.LanguageModelMgr.ClearDownloadContext(onlApp.ApplicationGuid); // prevent from using still existing download context
            traceObj.PutApplicationModel();	  
            // If code generation fails, Download calls Logout, which acts only on a logged-in
            // application, and reports false.
            if (!APEnvironment.LanguageModelMgr.GenerateCode(onlApp.ApplicationGuid, false, false))
            {
                Logout();
                return false;
            }

            // create application on ressource if needed
            if (!onlApp.IsLoggedIn)
            {
                // A failed login starts a fallback that creates the application on the device
                // under the parent application named by the trace object's ParentApplicationGuid.
                if (!onlApp.Login(true))
                {
                    // check if login failure because of non-existing application on the ressource
                    IMetaObject mo
                        = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlAppObj.ParentApplicationGuid);
                    if (mo == null)
                    {
                        return false;
                    }
                    IOnlineApplicationObject2 parentOnlApp = mo.Object as IOnlineApplicationObject2;
                    if (parentOnlApp == null)
                    {
                        return false;
                    }

                    // get any other online application that is already loaded to the same device area
                    IOnlineApplication otherOnlApp
                        = APEnvironment.OnlineMgr.GetApplication(parentOnlApp.ApplicationGuid);
                    // The fallback needs the parent application online: it must exist, be logged
                    // in and have a known state, otherwise Download gives up.
                    if (otherOnlApp == null || !otherOnlApp.IsLoggedIn || (otherOnlApp.ApplicationState == ApplicationState.Unknown))
                    {
                        return false;
                    }

                    // add new application with the name of the other application
                    onlApp.CreateAppOnDevice(parentOnlApp.ApplicationName);
                    if (!onlApp.Login(true))
                    {
                        return false;
                    }
                }
            }

            // download 
            onlApp.Download(false);
            // true is returned once Download(false) has been called; no outcome of that call is
            // checked here.
            return true;
        }

        public bool Login(ITraceRecord trCur)
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            if (onlApp == null)
            {
                return false;
            }

            // Already logged in counts as success, without a second login.
            if (onlApp.IsLoggedIn)
            {
                return true;
            }
            if (!onlApp.Login(true))
            {
                return false;
            }

            return true;
        }

        public void Logout()
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            if (onlApp != null && onlApp.IsLoggedIn)
            {
                onlApp.Logout();
            }
        }

        public bool IsLoggedIn()
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            return (onlApp != null && onlApp.IsLoggedIn);
        }

        public bool IsUpToDate(ITraceRecord tr)
        {
            bool isUpToDate = false;
            ITraceObject7 oRecord = TraceObject;
            // The trace object's application model is put in place before the language model is
            // asked; the method returns the query's own return value.
            oRecord.PutApplicationModel();
            return APEnvironment.LanguageModelMgr.IsUpToDate(oRecord.ApplicationGuid, ref isUpToDate);
        }

        public bool Start()
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            // Start and Stop return true only when a logged-in application received the call;
            // otherwise nothing is sent and false is returned.
            if (onlApp != null && onlApp.IsLoggedIn)
            {
                onlApp.Start();
                return true;
            }

            return false;
        }

        public bool Stop()
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            if (onlApp != null && onlApp.IsLoggedIn)
            {
                onlApp.Stop();
                return true;
            }

            return false;
        }

        public bool IsRunning()
        {
            IOnlineApplication onlApp = GetTraceApplication(TraceObject);
            return (onlApp != null && onlApp.IsLoggedIn && onlApp.ApplicationState == ApplicationState.Running);
        }

        abstract public void RegisterWatches(ITraceRecord tr);
        abstract public void UnRegisterWatches();
        abstract public void ResetTrigger(ITraceRecord tr);
        abstract public ReadResult DoPrepareReadData(ITraceRecord tr, out string stErrorMsg);
        abstract public bool WatchesRegistered { get; }

        #endregion

        #region Y-3.1.0: UploadTraceDataStructure

        /// <summary>
        /// times must hold timestamps boxed as uint, with at least uiBufferSize entries, and
        /// uiBufferSize must be non-zero or the modulo throws DivideByZeroException. Example: size
        /// 4, times 50,60,30,40 and counter 2 yield uiFirst 2 and uiCount 4, so the samples come
        /// out as 30,40,50,60.
        /// </summary>
        public static bool FindRBRange(object[] times, uint uiBufferSize, uint uiCounter,
            out uint uiFirst, out uint uiCount)
        {
            // searching the range (w/ non-zero timestamps) in ring-buffer starting at counter 
            // masking the beginning, diverting this from the end
            uint uiI = (uiCounter + uiBufferSize - 1) % uiBufferSize;
            // uiI starts at the slot before uiCounter, and uiJ one slot before that.
            uint uiJ = (uiI + uiBufferSize - 1) % uiBufferSize;
            // uiK limits the forward walk to uiBufferSize steps, so a buffer whose timestamps
            // never decrease cannot loop forever.
            uint uiK = uiBufferSize;

            // The pair moves forward while timestamps do not decrease; it stops with uiI on the
            // first slot whose timestamp is lower than its predecessor's.
            while ((uint)times[uiJ] <= (uint)times[uiI] && uiK-- > 0)
            {
                uiJ = uiI;
                uiI = (uiI + 1) % uiBufferSize;
            }

            // If the walk ran a full lap over zero slots, the buffer counts as empty and the call
            // succeeds with count 0; an all-zero buffer of size 4 ends here after four steps.
            if ((uint)times[uiI] == 0 && (uint)times[uiJ] == (uint)times[uiI])
            {
                uiFirst = uiCounter;
                uiCount = 0;
                return true;
            }

            // A full lap with no decrease over non-zero values leaves no oldest entry, which is
            // reported as failure.
            if ((uint)times[uiJ] <= (uint)times[uiI])
            {
                uiFirst = 0;
                uiCount = 0;
                return false;  // something is wrong with the traced data (should not occur):
                // * increasing timestamps were expected
                // * continuity in timestamps was expected 
            }

            uiCount = uiBufferSize;
            uint uiL = (uiI + 1) % uiBufferSize;
            // Skips a leading run of zero slots and reduces uiCount by one per skipped slot,
            // stopping at the last zero before the first non-zero slot; times 10,20,30,0,0 with
            // counter 3 give uiFirst 4 and uiCount 4.
            while (uiCount != 1 && (uint)times[uiI] == 0 && (uint)times[uiL] == 0)
            {
                uiI = uiL;
                uiL = (uiL + 1) % uiBufferSize;
                --uiCount;
            }
            uiFirst = uiI;

            // Fails only when the skipping leaves a single remaining slot that holds zero.
            return (uiCount != 1) || ((uint)times[uiI] != 0);
        }

        public async Task<ReadResultAndMessage> PrepareReadDataAsync(ITraceRecord tr)
        {
            // Runs the synchronous PrepareReadData on a task from Task.Factory.StartNew and
            // returns its result together with the message.
            return await Task.Factory.StartNew(() =>
            {
                string msg;

                var res = PrepareReadData(tr, out msg);

                return new ReadResultAndMessage(res, msg);
            });
        }
        #endregion
    }
}
