/*
 * Contract for a disposable source of trace data. Callers register watches for a trace record,
 * prepare a read synchronously or asynchronously, getting a ReadResult and message, and read a
 * variable's timestamp and value lists. Further members cover download, login and logout, start
 * and stop, and whether the record is still current on the source.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using TraceConfigurationCommon = PELTELOR.ElreVia.Trace.Configuration.Common;
using TraceObjectApi = PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
	internal interface IDataSource : IDisposable
	{
		void RegisterWatches(TraceObjectApi.ITraceRecord tr);

		void UnRegisterWatches();

		void ResetTrigger(TraceObjectApi.ITraceRecord tr);

		ReadResult PrepareReadData(TraceObjectApi.ITraceRecord tr, out string stErrorMsg);
		Task<ReadResultAndMessage> PrepareReadDataAsync(TraceObjectApi.ITraceRecord tr);

		Boolean ReadVariableData(TraceObjectApi.ITraceRecord tr, TraceObjectApi.ITraceVariable tv, out IList<ulong> ts, out IList<Object> ys);

		#region Properties
		Boolean WatchesRegistered
		{
			get;
		}
		#endregion

		#region Methods
		Boolean Download();

		Boolean Login(TraceObjectApi.ITraceRecord trCur);

		void Logout();
		Boolean IsLoggedIn();

		/// <returns> <code>true</code> iff this trace is still loaded on the operation source (e.g. device) </returns>
		Boolean IsUpToDate(TraceObjectApi.ITraceRecord tr);

		Boolean Start();
		Boolean Stop();
		Boolean IsRunning();

		#endregion
	}
}
