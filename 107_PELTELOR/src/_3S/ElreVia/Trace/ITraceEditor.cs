/*
 * Public surface of a trace editor view that can also be printed. It reports device, online,
 * login, running and data state, exposes the record, settings, manager and cursors, and offers
 * view actions such as stretch, compress, auto fit and interaction mode. Other members start,
 * stop, reset, download and upload traces, save, load and export them, and open the configuration
 * dialog with an EditAction.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.Objects;

using TraceObjectApi = PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration;

namespace PELTELOR.ElreVia.Trace
{
	public interface ITraceEditor : IEditor, IEditorView, IPrintableEx
	{
		IMetaObject MetaObject
		{
			get;
		}

		Boolean IsDeviceTrace();
		Boolean IsOnline();
		Boolean IsRunning();
		Boolean IsLoggedIn();

		Boolean ViewSettingsEqualToConfig();

		Boolean HasData();

		Boolean CanStretch();
		Boolean CanCompress();
		Guid DeviceGuid
		{
			get;
		}
		void Stretch();
		void Compress();
		Int32 GetNumFCursors();
		IList<FCursor> FCursors
		{
			get;
		}

		void AddFCursor();

		void RemoveFCursors();

		TraceManager Manager
		{
			get;
		}

		void SaveTrace(String stFileName);
		bool LoadTrace(String stFileName, out String stErrMsg);
		void ExportSymbolicTraceConfig(String stFileName);

		#region properties
		Plotter.EMode InteractionMode
		{
			get;
			set;
		}

		TraceRec Record
		{
			get;
		}

		TraceObjectApi.ITraceSettings TraceSettings
		{
			get;
		}
		#endregion

		#region methods
		void Start();

		void Stop();

		void ResetTrace();

		void ResetViewSettings();

		void DownloadTrace();

		void UploadTrace();

		void UploadToDeviceTrace(TraceRec tr);

		string ApplicationPrefix
		{
			get;
		}

		String GetCursorTimeString();

		String MousePositionString
		{
			get;
		}

		TraceSignal GetSelectedSignal();

		string GetTriggerText();

		DateTime GetTriggerStartTime();

		string GetFCursorValue(TraceObjectApi.ITraceVariable tv);

		bool CanAutoFit
		{
			get;
		}

		void AutoFit();

		void AddVariable();

		void OpenConfiguration(EditAction ea);

		void SharedConnectDeviceTrace();

		#endregion

		void Statistics();

		void MakeModifiable();

		void ConfigChanged();
	}

	/// <summary>
	/// Outcome of preparing a trace read, as returned by IDataSource.PrepareReadData, keeping
	/// temporary errors apart from lasting ones.
	/// </summary>
	public enum ReadResult
	{
		OK,
		TraceStopped,
		TemporaryError,
		Error,
	}

	/// <summary>
	/// Selects what the configuration dialog opens for.
	/// </summary>
	public enum EditAction
	{
		None,
		AddVariable,      // adding a variable
		EditAppearance    // appearance, theme settings of axes
	}
}
