/*
 * Edits and displays one trace object as a WinForms control: it reads the trace record and
 * settings through the object manager, lists signals in a side pane and draws them in a plotter,
 * and pulls live samples from a data source while online. SetObject calls Reload, which takes a
 * trace manager and refresh rate from the owning device, builds the matching data source, rebuilds
 * the record and registers or drops watches. Login, logout, download, reset and device events then
 * decide when the data source logs in and when the refresh timer runs. Each timer tick awaits one
 * read, appends samples to every signal buffer, then runs the commands that ExecSync queued while
 * refresh was active. Configuration edits are made on a cloned record that ApplyConfigChanges
 * swaps in and ModifyObject writes back. Traces are loaded from XML or CSV and saved as XML, CSV
 * or plain text.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Trace.Configuration;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TraceObject;
using Timer = System.Windows.Forms.Timer;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Equals and GetHashCode treat two editors as the same when they share the project handle and
    /// object guid. Most members forward to the plotter (curves, cursors, scales, mouse position)
    /// or to the signal pane (variable list, selection, clipboard); the editor itself owns the
    /// record, the data source and the two timers.
    /// </summary>
    [TypeGuid("{B6C980B6-2EB4-4cc7-9119-90286CB15942}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_data_acquiring_with_trace.htm")]
    [AssociatedOnlineHelpTopic("core.TraceEditor.Editor.chm::/core_traceeditor_editor_home.htm")]
    public class TraceEditor : 
        UserControl, 
        ITraceEditor, 
        IEditor, 
        IEditorView,
        IView,
        IPrintableEx
    {
        #region Data
        
        /// <summary>
        /// GUID of the object this editor shows
        /// </summary>
        private Guid m_gdObj;
        
        /// <summary>
        /// Handle of the project in which this editor's object lives
        /// </summary>
        private int m_nProj;

        /// <summary>
        /// Timer for automatic refresh.
        /// </summary>
        private Timer m_tRefreshTimer = new Timer();
        
        /// <summary>
        /// Timer for cursor updates.
        /// </summary>
        private readonly Timer m_tCursorTimer = new Timer();
        
        /// <summary>
        /// Maximum amount of successive temporary errors until the refresh timer is stopped.
        /// </summary>
        private const int MAX_TEMP_ERRORS = 3;
        
        /// <summary>
        /// The current TraceManager, may be <c>null</c> if none available.
        /// </summary>
        private TraceManager _tmManager;
        
        /// <summary>
        /// Last MetaObject retrieved from the object manager.
        /// Use property <see cref="MetaObject"/> or method <see cref="GetObjectToRead"/> to access.
        /// </summary>
        private IMetaObject m_metaObject;

        /// <summary>
        /// Trace record designating what to monitor.
        /// </summary>
        /// <remarks>
        /// When changing this field, you probably have to call <see cref="Logout"/> first.
        /// </remarks>
        private TraceRec _trRecord;

        /// <summary>
        /// Handles data source communication.
        /// </summary>
        private IDataSource m_dataSource;
        
        /// <summary>
        /// Counts consecutive TemporaryError reads in UpdateTraceAsync. With MAX_TEMP_ERRORS = 3
        /// the first three such reads only raise the count from 0 to 3; the fourth stops refresh
        /// and reports an error. An OK or TraceStopped read resets it to 0, and so does the error
        /// path.
        /// </summary>
        private int m_iNumTempErrors;
        /// <summary>
        /// Created in InitializeComponent and bound to the record by Init(GetRecord) in the
        /// constructor; it owns the time cursors, scales and interaction mode that many public
        /// members forward to.
        /// </summary>
        private Plotter m_plotter;

        /// <summary>
        /// For pending actions to be executed synchronously in the UI thread.
        /// </summary>
        private List<Proc0>[] m_syncActions;
        #endregion

        /// <summary>
        /// X position of the last right click in the plotter, or -1 when no context menu is open;
        /// AddFCursor places the new cursor here while the value is not -1.
        /// </summary>
        private int m_currRightMouseClickXCoord = -1;

        /// <summary>
        /// Holds the two link labels; Reload disables the add-variable link for device traces,
        /// whose variable list is not edited here.
        /// </summary>
        private Panel m_panelAddVar;
        private LinkLabel m_llAddVariable;


        /// <summary>
        /// Current sync-actions list gets filled (switches after every timer-tick).
        /// </summary>
        private int m_iCurSyncIdx;

        /// <summary>
        /// These flags record whether OnAfterApplicationReset or OnBeforeApplicationReset is
        /// subscribed, so the Register methods never subscribe twice and the Deregister methods
        /// only unsubscribe a handler that was added.
        /// </summary>
        private bool m_bAfterApplicationResetRegistered;
        private bool m_bBeforeApplicationResetRegistered;

        /// <summary>
        /// Set while a refresh timer tick is being processed.
        /// </summary>
        private bool m_bInTimer;

        /// <summary>
        /// Side pane listing the record's signals; its double click opens the configuration dialog
        /// and its drag and drop requests end in the OnSignalPane handlers, which change the record
        /// through ApplyConfigChanges.
        /// </summary>
        private SignalPane m_signalPane;
        /// <summary>
        /// Link that opens the configuration dialog with no preset edit action.
        /// </summary>
        private LinkLabel m_llConfiguration;

        #region Contruction and destruction
        
        /// <summary>
        /// Builds the child controls, sets both timers to 500 ms and wires plotter and pane events;
        /// no object is shown until SetObject is called.
        /// </summary>
        public TraceEditor()
        {
            // Must run before the following steps, because m_plotter and m_signalPane are created
            // inside InitializeComponent.
            InitializeComponent();
            
            // Default refresh period; UpdateDeviceInfo replaces it with the device's monitoring
            // interval when that one is valid.
            m_refreshRateMillis = 500;
            m_tRefreshTimer.Interval = m_refreshRateMillis;
            m_tRefreshTimer.Tick += TimerElapsed;
            
            // The cursor timer only repaints value columns in the signal pane; OnFCursorsChanged
            // enables it when the first cursor appears and disables it when the last is removed.
            m_tCursorTimer.Interval = 500;
            m_tCursorTimer.Tick += CursorTimerElapsed;
            
            m_iNumTempErrors = 0;
            
            // Passing the GetRecord method rather than the record lets the plotter see the current
            // _trRecord after SetRecord or ApplyConfigChanges replace it.
            m_plotter.Init(GetRecord);
            m_plotter.MouseUp += Trace_MouseUp;
            m_plotter.FCursorsChanged += OnFCursorsChanged;

            m_signalPane.ViewControl.DoubleClick += OnSignalPaneDoubleClick;
            m_signalPane.SelectedSignalChanged += HandleSelectedSignalChanged;

            // Two action lists give double buffering: TimerElapsed runs one list while newly
            // queued actions go into the other.
            m_syncActions = new List<Proc0>[2];
            m_syncActions[0] = new List<Proc0>();
            m_syncActions[1] = new List<Proc0>();
            m_iCurSyncIdx = 0;

            m_bAfterApplicationResetRegistered = false;
            m_bBeforeApplicationResetRegistered = false;
        }
        #endregion

        /// <summary>
        /// Keeps every time cursor attached to the newly selected signal and re-snaps it to that
        /// signal's nearest sample.
        /// </summary>
        private void HandleSelectedSignalChanged(object sender, SelectedSignalChangedEventArgs e)
        {
            foreach(var cursor in FCursors)
            {
                // With no selection the cursors fall back to the first signal, or null when the
                // record has no signals.
                cursor.SelectedSignal = e.SelectedSignal ?? Record?.Signals?.FirstOrDefault();
                cursor.SnapToNearestSample();
            }

            // The plotter receives the raw selection, which may be null, unlike the cursors.
            m_plotter.SelectedSignal = e.SelectedSignal;
        }

        private void OnSignalPaneDoubleClick(object sender, EventArgs e)
        {
            OpenConfiguration(EditAction.None);
        }

        /// <summary>
        /// Null when the device's target settings do not enable a trace manager; many branches
        /// choose between trace-manager and application code behaviour by this null check.
        /// </summary>
        public TraceManager Manager { get { return _tmManager; } }

        /// <summary>
        /// Returns true iff the trace belongs to a plc logic application object of type Device.
        /// </summary>
        public bool IsDeviceTrace()
        {
            // Without a trace manager the result is false. Otherwise the trace counts as a device
            // trace when its direct parent is the nearest device above it, found by DeviceGuid.
            if (Manager == null)
                return false;
            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);

            return stub.ParentObjectGuid == DeviceGuid;
        }

        /// <summary>
        /// create a print painter for a ITraceEditor with trace
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The position and length arguments are ignored; the painter prints the whole editor.
            return new TracePrintPainter(this);
        }

        /// <summary>
        /// Forwards to the plotter; InitializeComponent starts it in Scroll mode.
        /// </summary>
        public Plotter.EMode InteractionMode
        {
            get { return m_plotter.InteractionMode; }
            set { m_plotter.InteractionMode = value; }
        }

        /// <summary>
        /// Text for the mouse position, kept current by UpdateMousePositionString after each
        /// refresh tick.
        /// </summary>
        public string MousePositionString
        {
            get { return m_plotter.MousePositionString; }
        }

        public TraceSignal GetSelectedSignal()
        {
            return m_signalPane.GetSelectedSignal();
        }

        public bool HasData()
        {
            return m_plotter.HasData();
        }

        /// <summary>
        /// Re-reads m_refreshRateMillis each time, so a new device interval takes effect at the
        /// next start rather than on a running timer.
        /// </summary>
        private void StartPeriodicRefresh()
        {
            if (!PeriodicRefreshActive)
            {
                m_tRefreshTimer.Interval = m_refreshRateMillis;
                m_tRefreshTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Disabling the timer is also what makes ExecSync run actions at once instead of queuing
        /// them.
        /// </summary>
        private void StopPeriodicRefresh()
        {
            if (PeriodicRefreshActive)
            {
                m_tRefreshTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Through ExecSync, DoStart runs between refresh reads when refresh is active, and at once
        /// otherwise.
        /// </summary>
        public void Start()
        {
            ExecSync(DoStart);
        }

        /// <summary>
        /// Starts the trace and activates periodic refresh
        /// </summary>
        private void DoStart()
        {
            try
            {
                // Without a data source bOk stays false and refresh is not started; an already
                // running source counts as success.
                bool bOk = m_dataSource != null;
                if (m_dataSource != null && !m_dataSource.IsRunning())
                    bOk = m_dataSource.Start();

                if (bOk && !PeriodicRefreshActive)
                    StartPeriodicRefresh();
            }
            catch (Exception exc)
            {
                // Errors land in the message list at the general input position instead of
                // propagating to the caller.
                Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
            }
        }

        public void Stop()
        {
            // Deferred like Start, so stopping the source does not happen while a tick awaits its
            // read.
            ExecSync(DoStop);
        }

        private void DoStop()
        {
            try
            {
                // Stops only a running source, but the cursor snap and timer stop happen in both
                // cases.
                if (m_dataSource != null && m_dataSource.IsRunning())
                    m_dataSource.Stop();

                // Snaps cursors onto samples once the data no longer changes.
                m_plotter.SnapCursors();
                StopPeriodicRefresh();
            }
            catch (Exception exc)
            {
                Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
            }
        }

        public bool IsRunning()
        {
            // False when Logout has disposed and cleared the data source.
            return m_dataSource != null && m_dataSource.IsRunning();
        }

        /// <summary>
        /// The timer's enabled state is the single flag for periodic refresh; ExecSync, ResetTrace
        /// and DoStart all read it.
        /// </summary>
        private bool PeriodicRefreshActive => m_tRefreshTimer.Enabled;

        /// <summary>
        /// The plotter is the first of the two panes returned by Panes.
        /// </summary>
        private Control ViewControl => m_plotter;

        /// <summary>
        /// May fetch and cache the object through GetObjectToRead, so it can return a modifiable
        /// object cached by GetObjectToModify.
        /// </summary>
        public IMetaObject MetaObject => GetObjectToRead();

        public TraceRec Record => _trRecord;

        /// <summary>
        /// Method form of Record, passed as a delegate to the plotter.
        /// </summary>
        public TraceRec GetRecord() => _trRecord;

        private void SetRecord(TraceRec recNew)
        {
            // Only the editor's copy changes; writing back to the trace object is done separately
            // by callers such as DoUploadTrace.
            _trRecord = recNew;
            
            // Refills signal pane and plot for the new record.
            ConfigChanged();
        }

        /// <summary>
        /// Throws if no record has been loaded yet, since _trRecord is dereferenced without a
        /// check.
        /// </summary>
        public ITraceSettings TraceSettings => _trRecord.Settings;

        public override bool Equals(object obj)
        {
            // Identity is project plus object guid; the plotter, data and state do not take part.
            var rhs = obj as TraceEditor;
            return rhs != null
                   && ProjectHandle == rhs.ProjectHandle
                   && ObjectGuid == rhs.ObjectGuid;
        }

        public override int GetHashCode()
        {
            // XOR of both hash codes keeps it consistent with Equals.
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }
        
        private void Login()
        {
            // Status reset, watch registration and refresh only follow a successful login of the
            // current packet.
            if (m_dataSource.Login(Record.Record))
            {
                ResetStatus();
                RegisterWatches();
                StartPeriodicRefresh();
            }
        }

        /// <summary>
        /// Creates new data source. APEnvironment must be fully initialized to be able to do this.
        /// </summary>
        private void UpdateDataSource()
        {
            // The old source is disposed first; CreateDataSource picks the kind by whether Manager
            // is set, so this must run after UpdateDeviceInfo.
            if (m_dataSource != null)
                m_dataSource.Dispose();
            m_dataSource = CreateDataSource(Manager);
        }

        private void Logout()
        {
            // Refresh stops before watches go. Afterwards m_dataSource is null, which
            // UpdateTraceAsync checks after its await and IsLoggedIn reports as not logged in.
            StopPeriodicRefresh();
            UnRegisterWatches();
            if (m_dataSource != null)
            {
                m_dataSource.Logout();
                if (m_dataSource != null)
                {
                    m_dataSource.Dispose();
                    m_dataSource = null;
                }
            }
        }

        private string GetPacketName()
        {
            // Device traces use the packet name stored in the record; other traces use application
            // name, a dot and the trace name, for example "App" and "Trace" give "App.Trace", or
            // "???" when the application object is not found.
            if (IsDeviceTrace())
                return Record.PacketName;

            var moApplication = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ParentApplicationGuid);
            if(moApplication != null)
                return moApplication.Object.MetaObject.Name + "." + GetObjectToRead().Name;
            return "???";
        }

        /// <summary>
        /// Application name plus a dot, for example "App."; the object lookup is not checked for
        /// null.
        /// </summary>
        public string ApplicationPrefix => APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ParentApplicationGuid).Object.MetaObject.Name + ".";

        /// <summary>
        /// Notify that the device trace was uploaded
        /// </summary>
        public void UploadToDeviceTrace(TraceRec tr)
        {
            // Only acts for device traces that have a trace manager; other calls are ignored.
            if (Manager == null || !IsDeviceTrace())
                return;

            SetRecord(tr);
            // The manager takes handles from the new record before the timer begins reading.
            Manager.UpdateHandles(Record.Record);

            StartPeriodicRefresh();
        }

        public void UploadTrace()
        {
            // Without a trace manager nothing can be uploaded, so the call returns before queuing
            // anything.
            if(Manager == null)
                return;
            ExecSync(DoUploadTrace);
        }

        /// <summary>
        /// Upload the device's trace
        /// </summary>
        private void DoUploadTrace()
        {
            try
            {
                // If the packet is not on the device, the user sees an error message and nothing
                // is changed.
                if (!Manager.IsPacketOnline())
                {
                    string sMessage = string.Format(Strings.NoTraceOnline, Manager.PacketName);
                    APEnvironment.Engine.MessageService.Error(sMessage);
                    return;
                }

                var recNew = Manager.UploadRecord();

                // Asks for a modifiable object, though a device trace is still fetched for reading
                // by GetTraceObject.
                var trObj = GetTraceObject(true);
                if (trObj == null)
                    return;
                
                trObj.Record = recNew;
                // The editor's record pairs the uploaded record with the settings stored in the
                // object.
                SetRecord(new TraceRec((ITraceRecord6)recNew, (ITraceSettings2)trObj.TraceSettings));
                // The uploaded record takes the trace object's name.
                Record.Record.stRecordName = MetaObject.Name;

                trObj.UpdateGuids(trObj.MetaObject.Name, true);

                // A new data source is built so it works on the uploaded record.
                UpdateDataSource();
                StartPeriodicRefresh();
            }
            catch (Exception exc)
            {
                Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
            }
        }

        /// <summary>
        /// Download the application trace
        /// </summary>
        public void DownloadTrace()
        {
            ExecSync(DoDownloadTrace);
        }

        private void DoDownloadTrace()
        {
            // Clears old messages first, so a buffer size error from CheckRTSBufferSize is shown
            // alone.
            Helper.ClearMessages();
            try
            {
                if (!CheckRTSBufferSize())
                    return;

                // A fresh data source for each download, so it starts from the current record.
                UpdateDataSource();

                // Download, login and start run in that order and stop at the first failure; the
                // following reset and refresh steps only run when all three succeed.
                if (m_dataSource.Download() && m_dataSource.Login(Record.Record) && m_dataSource.Start())
                {
                    // Always clear trace samples when downloading the trace (see bug #12144)
                    Record.ClearTraceBuffers();
                    // View settings are reset together with the buffers, so the time axis starts
                    // from the configuration again.
                    ResetViewSettings();
                    ResetStatus();
                    RegisterWatches();
                    StartPeriodicRefresh();
                }
            }
            catch (Exception exc)
            {
                Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
            }
        }

        private bool CheckRTSBufferSize()
        {
            var packet = Record.Record;
            // The check only applies when the settings override the runtime buffer size and the
            // task's cycle time is known.
            if (Record.Settings.bOverrideRTSBufferSize)
            {
                var optMicros = ConfH.TaskIntervalMicros(MetaObject, Record.TaskName);
                if (optMicros.HasValue)
                {
                    // m_refreshRateMillis*1000 gives the refresh period in microseconds, for
                    // example 500 ms becomes 500000. The recommended entry count is computed from
                    // it, the task interval and the cycle divider.
                    uint uiRecommendedSizeEntries = ConfH.MinBufferSize(optMicros.Value, packet.uiEveryNCycles,
                        (ulong)m_refreshRateMillis*1000);
                    // A buffer below the recommended count stops the download with an error placed
                    // at the buffer size input.
                    if (packet.uiBufferEntries < uiRecommendedSizeEntries)
                    {
                        var sMessage = string.Format(Strings.TraceBufferTooSmall_1, uiRecommendedSizeEntries);
                        Helper.AddMessage(MetaObject, sMessage, Helper.Pos(InputPosition.TraceBufferSize), 0, "",
                            Severity.Error);
                        return false;
                    }
                }
            }
            return true;
        }

        private void ResetStatus()
        {
            // Clears trigger history, date and timestamp and sets packet and trigger state to
            // Idle; used before a new login or download so old trigger data is not shown.
            Record.Status.alTriggerTimeStampHistory = null;
            Record.Status.dtTriggerStartDate = DateTime.MinValue;
            Record.Status.psPacketState = PacketState.Idle;
            Record.Status.tsTriggerState = TriggerState.Idle;
            Record.Status.ulTriggerTimeStamp = 0;
        }

        public void ResetTrace()
        {
            if (m_dataSource != null)
            {
                // The refresh timer is off while the trigger reset runs and is restarted only if
                // it was on before.
                bool bWasRunning = PeriodicRefreshActive;
                if (bWasRunning)
                    StopPeriodicRefresh();
                try
                {
                    m_dataSource.ResetTrigger(Record.Record);
                }
                catch (Exception exc)
                {
                    Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
                }
                if (bWasRunning)
                    StartPeriodicRefresh();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The plotter recomputes its height after each resize.
            base.OnResize(e);
            SetPlotterHeight();
        }

        /// <summary>
        /// Resets the FPlot size
        /// </summary>
        private void SetPlotterHeight()
        {
            m_plotter.HeightChanged();
        }

        private void RegisterWatches()
        {
            // Callers must have created the data source first; Login and UpdateWatches do so.
            System.Diagnostics.Debug.Assert(m_dataSource != null);
            m_dataSource.RegisterWatches(Record.Record);
        }

        private void UnRegisterWatches()
        {
            if(m_dataSource != null)
                m_dataSource.UnRegisterWatches();
        }

        /// <summary>
        /// Update watches or stop refresh/unregister watches
        /// </summary>
        private void UpdateWatches()
        {
            // The data source must exist here; Reload creates one just before. A source that is
            // not logged in leaves the editor with refresh stopped and watches removed.
            if (m_dataSource.IsLoggedIn())
                RegisterWatches();
            else
            {
                StopPeriodicRefresh();
                UnRegisterWatches();
            }
        }

        #region Windows.Forms
        protected override void Dispose(bool disposing)
        {
            // Timers and data source are released only on explicit dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                m_tRefreshTimer.Dispose();
                m_tCursorTimer.Dispose();

                // A live data source is disposed without logging out first; OnHandleDestroyed
                // calls Logout earlier when the handle goes.
                if (m_dataSource != null)
                    m_dataSource.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        Panel _panelRight;
        Panel _panelAppearances;
        private ContextMenuStrip _contextMenuSignalPane;
        private ToolStripMenuItem _tsmiDeleteVariable;
        private ToolStripMenuItem _tsmiConfiguration;
        private Splitter _splitter;        
        private ToolStripMenuItem _tsmiShowHideVariable;
        private ToolStripSeparator _toolStripSeparator2;
        private ToolStripMenuItem _tsmiAppearance;
        private ToolStripSeparator _toolStripSeparator1;
        private ToolStripMenuItem _tsmiAddVariable;
        private ToolStripMenuItem _tsmiCutVariable;
        private ToolStripMenuItem _tsmiCopyVariable;
        private ToolStripMenuItem _tsmiPasteVariable;
        /// <summary>
        /// Refresh period in milliseconds, 500 by default or the device monitoring interval. It
        /// sets the timer interval, feeds the buffer size check and is passed to the configuration
        /// dialog.
        /// </summary>
        private int m_refreshRateMillis;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TraceEditor));
            _panelRight = new Panel();
            m_panelAddVar = new Panel();
            m_llConfiguration = new LinkLabel();
            m_llAddVariable = new LinkLabel();
            _panelAppearances = new Panel();
            m_signalPane = new SignalPane();
            _contextMenuSignalPane = new ContextMenuStrip(components);
            _tsmiAddVariable = new ToolStripMenuItem();
            _tsmiCutVariable = new ToolStripMenuItem();
            _tsmiCopyVariable = new ToolStripMenuItem();
            _tsmiPasteVariable = new ToolStripMenuItem();
            _tsmiDeleteVariable = new ToolStripMenuItem();
            _toolStripSeparator2 = new ToolStripSeparator();
            _tsmiShowHideVariable = new ToolStripMenuItem();
            _toolStripSeparator1 = new ToolStripSeparator();
            _tsmiAppearance = new ToolStripMenuItem();
            _tsmiConfiguration = new ToolStripMenuItem();
            _splitter = new Splitter();
            m_plotter = new Plotter();
            _panelRight.SuspendLayout();
            m_panelAddVar.SuspendLayout();
            _panelAppearances.SuspendLayout();
            _contextMenuSignalPane.SuspendLayout();
            SuspendLayout();
            // 
            // _panelRight
            // 
            _panelRight.Controls.Add(m_panelAddVar);
            _panelRight.Controls.Add(_panelAppearances);
            resources.ApplyResources(_panelRight, "_panelRight");
            _panelRight.Name = "_panelRight";
            // 
            // m_panelAddVar
            // 
            m_panelAddVar.Controls.Add(m_llConfiguration);
            m_panelAddVar.Controls.Add(m_llAddVariable);
            resources.ApplyResources(m_panelAddVar, "m_panelAddVar");
            m_panelAddVar.Name = "m_panelAddVar";
            // 
            // m_llConfiguration
            // 
            resources.ApplyResources(m_llConfiguration, "m_llConfiguration");
            m_llConfiguration.Name = "m_llConfiguration";
            m_llConfiguration.TabStop = true;
            m_llConfiguration.LinkClicked += m_llConfiguration_LinkClicked;
            // 
            // m_llAddVariable
            // 
            resources.ApplyResources(m_llAddVariable, "m_llAddVariable");
            m_llAddVariable.Name = "m_llAddVariable";
            m_llAddVariable.TabStop = true;
            m_llAddVariable.LinkClicked += m_llAddVariable_LinkClicked;
            // 
            // _panelAppearances
            // 
            resources.ApplyResources(_panelAppearances, "_panelAppearances");
            _panelAppearances.Controls.Add(m_signalPane);
            _panelAppearances.Name = "_panelAppearances";
            // 
            // m_signalPane
            // 
            m_signalPane.ContextMenuStrip = _contextMenuSignalPane;
            resources.ApplyResources(m_signalPane, "m_signalPane");
            m_signalPane.Name = "m_signalPane";
            m_signalPane.AddSignalVariableRequested += OnSignalPaneAddSignalVariableRequested;
            m_signalPane.AddSignalRequested += OnSignalPaneAddSignalRequested;
            m_signalPane.AddSignalNodeRequested += OnSignalPaneAddSignalNodeRequested;
            m_signalPane.MoveSignalRequested += OnSignalPaneMoveSignalRequested;
            // 
            // _contextMenuSignalPane
            // 
            _contextMenuSignalPane.Items.AddRange(new ToolStripItem[] {
            _tsmiAddVariable,
            _tsmiCutVariable,
            _tsmiCopyVariable,
            _tsmiPasteVariable,
            _tsmiDeleteVariable,
            _toolStripSeparator2,
            _tsmiShowHideVariable,
            _toolStripSeparator1,
            _tsmiAppearance,
            _tsmiConfiguration});
            _contextMenuSignalPane.Name = "contextMenuStripTreeView";
            _contextMenuSignalPane.ShowCheckMargin = true;
            _contextMenuSignalPane.ShowImageMargin = false;
            resources.ApplyResources(_contextMenuSignalPane, "_contextMenuSignalPane");
            _contextMenuSignalPane.Opening += contextMenuSignalPane_Opening;
            // 
            // _tsmiAddVariable
            // 
            _tsmiAddVariable.Name = "_tsmiAddVariable";
            resources.ApplyResources(_tsmiAddVariable, "_tsmiAddVariable");
            _tsmiAddVariable.Click += tsmiAddVariable_Click;
            // 
            // _tsmiCutVariable
            // 
            _tsmiCutVariable.Name = "_tsmiCutVariable";
            resources.ApplyResources(_tsmiCutVariable, "_tsmiCutVariable");
            _tsmiCutVariable.Click += tsmiCutVariable_Click;
            // 
            // _tsmiCopyVariable
            // 
            _tsmiCopyVariable.Name = "_tsmiCopyVariable";
            resources.ApplyResources(_tsmiCopyVariable, "_tsmiCopyVariable");
            _tsmiCopyVariable.Click += tsmiCopyVariable_Click;
            // 
            // _tsmiPasteVariable
            // 
            _tsmiPasteVariable.Name = "_tsmiPasteVariable";
            resources.ApplyResources(_tsmiPasteVariable, "_tsmiPasteVariable");
            _tsmiPasteVariable.Click += tsmiPasteVariable_Click;
            // 
            // _tsmiDeleteVariable
            // 
            _tsmiDeleteVariable.Name = "_tsmiDeleteVariable";
            resources.ApplyResources(_tsmiDeleteVariable, "_tsmiDeleteVariable");
            _tsmiDeleteVariable.Click += tsmiDeleteVariable_Click;
            // 
            // _toolStripSeparator2
            // 
            _toolStripSeparator2.Name = "_toolStripSeparator2";
            resources.ApplyResources(_toolStripSeparator2, "_toolStripSeparator2");
            // 
            // _tsmiShowHideVariable
            // 
            _tsmiShowHideVariable.Checked = true;
            _tsmiShowHideVariable.CheckOnClick = true;
            _tsmiShowHideVariable.CheckState = CheckState.Checked;
            _tsmiShowHideVariable.Name = "_tsmiShowHideVariable";
            resources.ApplyResources(_tsmiShowHideVariable, "_tsmiShowHideVariable");
            _tsmiShowHideVariable.Click += tsmiShowHideVariable_Click;
            // 
            // _toolStripSeparator1
            // 
            _toolStripSeparator1.Name = "_toolStripSeparator1";
            resources.ApplyResources(_toolStripSeparator1, "_toolStripSeparator1");
            // 
            // _tsmiAppearance
            // 
            _tsmiAppearance.Name = "_tsmiAppearance";
            resources.ApplyResources(_tsmiAppearance, "_tsmiAppearance");
            _tsmiAppearance.Click += tsmiAppearance_Click;
            // 
            // _tsmiConfiguration
            // 
            _tsmiConfiguration.Name = "_tsmiConfiguration";
            resources.ApplyResources(_tsmiConfiguration, "_tsmiConfiguration");
            _tsmiConfiguration.Click += tsmiConfiguration_Click;
            // 
            // _splitter
            // 
            _splitter.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(_splitter, "_splitter");
            _splitter.Name = "_splitter";
            _splitter.TabStop = false;
            _splitter.SplitterMoving += OnSplitterMoving;
            _splitter.SplitterMoved += OnSplitterMoved;
            // 
            // m_plotter
            // 
            resources.ApplyResources(m_plotter, "m_plotter");
            m_plotter.InteractionMode = Plotter.EMode.Scroll;
            m_plotter.Name = "m_plotter";
            // 
            // TraceEditor
            // 
            Controls.Add(m_plotter);
            Controls.Add(_splitter);
            Controls.Add(_panelRight);
            DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            Name = "TraceEditor";
            _panelRight.ResumeLayout(false);
            m_panelAddVar.ResumeLayout(false);
            m_panelAddVar.PerformLayout();
            _panelAppearances.ResumeLayout(false);
            _contextMenuSignalPane.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
        #endregion

        #region Decoupling with IMetaObject

        /// <summary>
        /// Forwards a Save command to the object manager
        /// </summary>
        public void Save(bool bCommit)
        {
            // Only a modifiable object with a commit request is written; with bCommit false this
            // method does nothing.
            if (bCommit && m_metaObject != null && m_metaObject.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(m_metaObject, bCommit, this);
                // Dropping the cache makes the next GetObjectToRead fetch the stored object again.
                m_metaObject = null;
            }
        }

        /// <summary>
        /// Gets the ITraceObject for the object we're supposed to show from the MetaObject
        /// </summary>
        /// <returns>Trace object we're supposed to show. Might be null.</returns>
        public ITraceObject7 GetTraceObject(bool bToModify)
        {
            IMetaObject moTrace = null;
            // Device traces are fetched for reading even when a modifiable object is requested.
            if (bToModify && !IsDeviceTrace())
                moTrace = GetObjectToModify();
            else
                moTrace = GetObjectToRead();

            if (moTrace == null)
                return null;
            // Null when the object does not implement ITraceObject7.
            return moTrace.Object as ITraceObject7;
        }

        /// <summary>
        /// Retrieves metaobject for reading and caches it if none is cached yet.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            // The cache may already hold a modifiable object from GetObjectToModify, which is then
            // returned as is.
            if (m_metaObject == null)
                m_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(m_nProj, ObjectGuid);
            return m_metaObject;
        }

        /// <summary>
        /// Retrieves metaobject for modification in a property and caches it until <see cref="Save"/> is called.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try // GetObjectToModify throws an exception instead of returning null on failure
            {
                // A cached object that is already modifiable is reused, so repeated edits before
                // Save share one instance.
                if (m_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(m_metaObject))
                    return m_metaObject;

                // Replaces the cache, so later reads see the modifiable copy until Save commits
                // and clears it.
                m_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                return m_metaObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The setter does not reload; SetObject sets both handle and guid and then reloads.
        /// </summary>
        public int ProjectHandle { get { return m_nProj; } set { m_nProj = value; } }

        #endregion

        #region ITraceEditor Members

        /// <summary>
        /// Modify the metaobject to reflect our current state
        /// </summary>
        private void ModifyObject()
        {
            // Device traces and read-only objects give null here only if the object cannot be
            // fetched; a null result leaves the object unchanged.
            var tObj = GetTraceObject(true);
            if (tObj == null)
                return;

            ITraceRecord3 buf = Record.Record;
            var obj = (ITraceRecord3)tObj.Record;
            
            // log out if the record is outdated or the POU changed, except for device traces
            if ((!TraceRec.IsUpToDate(obj, buf) || buf.guidPOU != obj.guidPOU) && !IsDeviceTrace())
            {
                // The data source was logged in for the old record, so a changed layout or POU
                // ends the online session before the object is overwritten.
                StopPeriodicRefresh();
                Logout();
            }

            // Settings and record of the editor replace those in the object; the commit happens
            // later through Save.
            tObj.TraceSettings = TraceSettings;
            tObj.Record = Record.Record;
            // Guids are updated with the object's name after the record is replaced.
            tObj.UpdateGuids(tObj.MetaObject.Name, true);
            
            ConfigChanged();
        }

        /// <summary>
        /// Reload settings from object. Useful after upload or downloading.
        /// </summary>
        public void ConfigChanged()
        {
            try
            {
                // Layout is suspended so pane refill and plot refill cause one layout pass; the
                // finally block resumes it even when a refill throws.
                SuspendLayout(); // update everything in batch.

                // The boolean arguments tell the pane whether cursor columns are needed and
                // whether a trace manager is present.
                m_signalPane.Refill(
                    m_gdObj,
                    Record,
                    GetCursorsDrawInfo,
                    GetNumFCursors() != 0,
                    Manager != null);

                // Rebuilds the curves and then resizes the plotter.
                RefillFPlot();
                Invalidate();
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        private void RefillFPlot()
        {
            m_plotter.RefillFPlot();
            SetPlotterHeight();
        }

        public string GetTriggerText()
        {
            // Only a triggered trace produces text; otherwise the result is empty.
            if (Record.Status.tsTriggerState != TriggerState.Triggered)
                return "";

            // Trigger time relative to the trace start, for example trigger 5000 and start 1000
            // give 4000.
            var ulTriggerMicros = Record.Status.ulTriggerTimeStamp
                                             - Record.Status.ulTraceStartTimeStamp;

            ulong ulNewestMicros = 0;
            foreach (var ts in Record.Signals)
            {
                // The newest sample over all signals marks the end of the data.
                ulNewestMicros = Math.Max(ulNewestMicros, ts.Buffer.NewestTimeStamp);
            }
            var sb = new StringBuilder();
            // Time from trigger to newest sample; with a trigger at 4000 and newest sample at 6500
            // the gap is 2500.
            var ulDeltaMicros = ulNewestMicros - ulTriggerMicros;

            sb.Append(Strings.TriggerStarted);
            var dtDate = Record.Status.dtTriggerStartDate.ToLocalTime();
            sb.Append(dtDate.ToString());
            sb.Append(", ");
            sb.Append(Strings.DifToMostRecentBefore);
            // Millisecond records are scaled by 1000 before formatting; microsecond records are
            // passed as they are.
            sb.Append(TimeToStr(Record.MicroSeconds ? ulDeltaMicros : ulDeltaMicros * 1000));
            sb.Append(Strings.DifToMostRecentAfter);
            sb.Append("\n");

            // simple tooltip -- one value per signal
            foreach (var ts in Record.Signals)
            {
                TraceBuffer buf = ts.Buffer;

                string sValue = "";
                double d;
                // The value at the trigger time uses round-trip invariant formatting; a signal
                // without a value there is listed by name only.
                if (buf.GetValue(ulTriggerMicros, out d))
                    sValue = string.Format(CultureInfo.InvariantCulture, "{0:R}", d);

                sb.Append("\t");
                sb.Append(ts.DisplayName());
                if (sValue != "")
                {
                    sb.Append(": ");
                    sb.Append(sValue);
                }
                sb.Append("\n");
            }

            return sb.ToString();
        }

        public DateTime GetTriggerStartTime()
        {
            return Record.Status.dtTriggerStartDate;
        }

        /// <summary>
        /// Convert Time to string in micro resp. milliseconds
        /// </summary>
        private string TimeToStr(double dTime)
        {
            // Microsecond records use the long time formatter, others the normal one.
            return _trRecord.MicroSeconds ? CnfH.LTimeToStr(dTime, 1.0) : CnfH.TimeToStr(dTime, 1.0);
        }

        #endregion

        public Guid ObjectGuid { get { return m_gdObj; } }

        public void SetObject(int nProjectHandle, Guid gdObj)
        {
            // Guid and handle must be set before Reload, which fetches the object by them.
            m_gdObj = gdObj;
            m_nProj = nProjectHandle;
            m_plotter.SetObjectGuid(gdObj);
            Reload();
        }

        private IDataSource CreateDataSource(TraceManager tm)
        {
            
            // A trace manager always wins; without one the compiler version check picks between
            // the two IEC code data sources, both reading the trace object through GetTraceObject.
            if (tm != null)
                return new DataSourceTraceManager(tm);
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                return new DataSourceIECCode_v3410(GetTraceObject);
            else 
                return new DataSourceIECCode(GetTraceObject);
        }

        /// <summary>
        /// Reloads device information, data source and trace record from the object.
        /// </summary>
        public void Reload()
        {
            // Clearing the cache forces a fresh read, and the order matters: device info decides
            // Manager and refresh rate, the data source depends on Manager, and watches depend on
            // the new record.
            m_metaObject = null;
            UpdateDeviceInfo();
            UpdateDataSource();
            ReloadFromObject();
            UpdateWatches();
            // Device traces have a fixed variable list here, so the add link is disabled.
            m_llAddVariable.Enabled = !IsDeviceTrace();

            // variables sharing one guid are fixed in the primary thread
            bool bAmbiguousGuids = _trRecord.Signals
                .GroupBy(v => v.guid)
                .Any(g => g.Count() > 1);
            // Duplicate guids are repaired in the primary thread by RedistributeGuids, which saves
            // and reloads.
            if (bAmbiguousGuids)
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(RedistributeGuids), new object[0], true);
        }

        /// <summary>
        /// Gives every variable that shares its guid with a preceding variable a new guid.
        /// </summary>
        private void RedistributeGuids()
        {
            // Scans the variable list in order; for guids A, A, B the second A gets a new guid and
            // an information message at its variable index, and the first A and B stay unchanged.
            var trObj = GetTraceObject(true);
            if (trObj == null)
                return;

            var knownGuids = new HashSet<Guid>();
            for (int i = 0; i < trObj.Record.VariableList.Count; i++)
            {
                var variable = trObj.Record.VariableList[i];
                if (knownGuids.Contains(variable.guid))
                {
                    variable.guid = Guid.NewGuid();
                    string sMsg = string.Format(Strings.FixedAmbigousVariableGuid, variable.stVariableName);
                    Helper.AddMessage(trObj.MetaObject, sMsg, Helper.Pos(InputPosition.Variable, i, 0), 0,
                        string.Empty, Severity.Information);
                }
                knownGuids.Add(variable.guid);
            }

            // The repaired guids are committed and the editor reloads from the stored object.
            Save(true);
            Reload();
        }

        /// <summary>
        /// Determines trace manager and monitoring interval from the owning device.
        /// </summary>
        private void UpdateDeviceInfo()
        {
            // Without an owning device, trace manager and refresh rate keep their previous values.
            var device = DeviceObject;
            if (device == null)
                return;

            // The old manager is disconnected before a new one replaces it.
            if (_tmManager != null)
                _tmManager.SharedDisconnect(this);

            var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            // The device's target setting decides whether a trace manager is used; without it
            // Manager becomes null and the IEC code data sources are used.
            if (LocalTargetSettings.Tracemanager.GetBoolValue(targetSettings))
                _tmManager = new TraceManager(GetObjectToRead(), () => Record, GetPacketName,
                    device.MetaObject.ObjectGuid, ParentApplicationGuid);
            else
                _tmManager = null;

            // Falls back to 500 ms when the device gives no valid interval.
            m_refreshRateMillis = GetMonitoringInterval(device, 500);
        }

        /// <summary>
        /// Returns the monitoring interval of the device if it is valid, else the given default.
        /// </summary>
        private static int GetMonitoringInterval(IDeviceObject device, int iDefaultIntervalMillis)
        {
            System.Diagnostics.Debug.Assert(device != null);
            var commSettings = device.CommunicationSettings as ICommunicationSettings4;
            if (commSettings != null)
            {
                int iIntervalMillis = commSettings.MonitoringIntervalMsec;
                // Only multiples of 10 between 10 and 1000 are accepted: 250 is used, while 5, 255
                // or 2000 give the default.
                if (iIntervalMillis >= 10 && iIntervalMillis <= 1000 && iIntervalMillis % 10 == 0)
                    return iIntervalMillis;
            }
            return iDefaultIntervalMillis;
        }

        /// <summary>
        /// Rebuilds the trace record from the object, keeping the current signals.
        /// </summary>
        private void ReloadFromObject()
        {
            // The trace object is used without a null check, so it must exist when this runs.
            ITraceObject6 tObj = GetTraceObject(false);
            ITraceRecord rec = null;
            if (tObj.Record != null)
                rec = tObj.Record;
            else
            {
                // An object without a record gets a new one named after the object.
                rec = tObj.CreateTraceRecord();
                rec.stRecordName = tObj.MetaObject.Name;
            }

            // Existing signals and the time unit carry over into the new TraceRec; on the first
            // load an empty list is used and the unit starts at milliseconds.
            IList<TraceSignal> oldSignals = _trRecord != null ? _trRecord.Signals : Fun.Tuple<TraceSignal>();
            bool bMicroSeconds = _trRecord != null && _trRecord.MicroSeconds;
            _trRecord = new TraceRec((ITraceRecord6)rec, (ITraceSettings2)tObj.TraceSettings, oldSignals, bMicroSeconds);
            ConfigChanged();
        }

        /// <summary>
        /// Has no effect in this editor.
        /// </summary>
        public void Mark(long n, int m, object o)
        {
        }

        /// <summary>
        /// Has no effect in this editor.
        /// </summary>
        public void UnmarkAll(object o)
        {
        }

        /// <summary>
        /// Splits a message position into variable index, input position and offset.
        /// </summary>
        private static bool DecodePosition(long nPosition, out int nVar, out InputPosition ip, out short nTraceOffset)
        {
            long lPos;
            short sOffset;
            // SplitPosition yields the main position and a separate offset; a negative main
            // position means no variable or input and returns false.
            PositionHelper.SplitPosition(nPosition, out lPos, out sOffset);
            if (lPos < 0)
            {
                nVar = -1;
                ip = InputPosition.General;
                nTraceOffset = 0;
                return false;
            }

            // The low 32 bits hold a code of variable index and input: code 305 gives variable
            // 305/100-1 = 2 and input 305%100 = 5.
            int nCode = (int)(lPos & 0xFFFFFFFFL);
            // When bit 47 is set, the offset comes from SplitPosition; otherwise it is taken from
            // bits 32 to 47 of the position.
            bool bOffsetSeparate = (lPos & 0x800000000000L) != 0;
            nTraceOffset = bOffsetSeparate ? sOffset : (short)((lPos >> 32) & 0xFFFFL);
            nVar = nCode / 100 - 1;

            int nInput = nCode % 100;
            // Inputs that are not defined in InputPosition give General and false.
            if (Enum.IsDefined(typeof(InputPosition), nInput))
            {
                ip = (InputPosition)nInput;
                return true;
            }
            ip = InputPosition.General;
            return false;
        }

        public void Select(long nPosition, int nLength)
        {
            int nVar;
            InputPosition ip;
            short nTraceOffset;
            // Positions that cannot be decoded are ignored.
            if (!DecodePosition(nPosition, out nVar, out ip, out nTraceOffset))
                return;

            var moTrace = GetObjectToRead();
            if (moTrace == null)
                return;
            // The dialog edits a copy; the editor's record only changes when the dialog returns
            // OK.
            var recClone = new TraceRec(Record);
            var appGuid = Guid.Empty;
            var appStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(m_nProj, m_gdObj, typeof(IApplicationObject));
            if (appStub != null)
                appGuid = appStub.ObjectGuid;

            var traceRecord = recClone.Record;
            // The dialog counts variables from one, so the decoded zero-based index is passed plus
            // one, along with the input to focus and the offset.
            using (TraceConfigDialog traceConfigDialog = new TraceConfigDialog(m_nProj, appGuid, moTrace, traceRecord, recClone.Settings, this, m_refreshRateMillis, nVar + 1, ip, nTraceOffset, nLength))
            {
                ShowConfigurationDialogAndApplyChanges(traceConfigDialog, traceRecord, recClone);
            }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            // The editor has no text selection to report, so -1 and 0 are returned.
            nPosition = -1;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            int nVar1;
            InputPosition ip1;
            short nOffset1;
            bool bValid1 = DecodePosition(nPosition1, out nVar1, out ip1, out nOffset1);

            int nVar2;
            InputPosition ip2;
            short nOffset2;
            bool bValid2 = DecodePosition(nPosition2, out nVar2, out ip2, out nOffset2);

            // invalid positions come first
            if (!bValid1 || !bValid2)
            {
                if (bValid1)
                    return 1;
                return bValid2 ? -1 : 0;
            }

            // Valid positions sort by variable, then input, then offset.
            if (nVar1 != nVar2)
                return Comparer<int>.Default.Compare(nVar1, nVar2);
            if (ip1 != ip2)
                return Comparer<int>.Default.Compare((int)ip1, (int)ip2);
            return Comparer<short>.Default.Compare(nOffset1, nOffset2);
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public bool CanExecuteStandardCommand(Guid gdCmd)
        {
            // Only copy, cut, delete and paste are handled; all other commands report false.
            if (gdCmd == CmdGuids.EditCopy)
                return CanCopy;
            if (gdCmd == CmdGuids.EditCut)
                return CanCut;
            if (gdCmd == CmdGuids.EditDelete)
                return CanDelete;
            return gdCmd == CmdGuids.EditPaste && CanPaste;
        }

        private bool CanCopy => m_signalPane.ContainsFocus && m_signalPane.CanCopy;

        private bool CanCut => m_signalPane.ContainsFocus && m_signalPane.CanCut;

        private bool CanDelete
        {
            get
            {
                // With plotter focus, delete works on time cursors and is enabled when at least
                // one exists; otherwise the signal pane decides.
                if (m_plotter.ContainsFocus)
                    return GetNumFCursors() != 0;
                return m_signalPane.ContainsFocus && m_signalPane.CanDelete;
            }
        }

        private bool CanPaste => m_signalPane.ContainsFocus && m_signalPane.CanPaste;

        public void ExecuteStandardCommand(Guid gdCmd)
        {
            // Unknown commands are ignored.
            if (gdCmd == CmdGuids.EditCopy)
                Copy();
            else if (gdCmd == CmdGuids.EditCut)
                Cut();
            else if (gdCmd == CmdGuids.EditDelete)
                Delete();
            else if (gdCmd == CmdGuids.EditPaste)
                Paste();
        }

        private void Copy()
        {
            if (m_signalPane.ContainsFocus)
                m_signalPane.Copy();
        }

        private void Cut()
        {
            if (m_signalPane.ContainsFocus)
            {
                // Cut is copy followed by Delete, which removes the selected variable because the
                // signal pane has focus.
                m_signalPane.Copy();
                Delete();
            }
        }

        private void Delete()
        {
            // Focus decides the target: a cursor in the plotter, or a variable in the signal pane.
            if (m_plotter.ContainsFocus)
                DeleteFCursor();
            else if (m_signalPane.ContainsFocus)
                DeleteVariable();
        }

        private void Paste()
        {
            if (m_signalPane.ContainsFocus)
                m_signalPane.Paste();
        }

        /// <summary>
        /// removes the first selected cursor
        /// </summary>
        private void DeleteFCursor()
        {
            // Only the first selected cursor is removed; the loop returns right after the removal.
            foreach (var fc in m_plotter.FCursors)
            {
                if (fc.Selected)
                {
                    m_plotter.RemoveFCursor(fc);
                    return;
                }
            }
        }

        /// <summary>
        /// Caption and description are read from the object manager on each access.
        /// </summary>
        public string Caption => APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;

        public string Description => APEnvironment.ObjectMgr.GetFullName(ProjectHandle, ObjectGuid);

        public Control Control => this;

        public DockingPosition DefaultDockingPosition => DockingPosition.Tabbed;

        public Icon LargeIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Trace.Resources.TraceLarge.ico");

        /// <summary>
        /// Plot on the one side and the panel with signal pane and links on the other.
        /// </summary>
        public Control[] Panes => new Control[] { ViewControl, _panelRight };

        public DockingPosition PossibleDockingPositions => DockingPosition.Tabbed;

        public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Trace.Resources.TraceSmall.ico");

        /// <summary>
        /// Device traces are online if the device is connected, others if the parent application is logged in.
        /// </summary>
        public bool IsOnline()
        {
            // A device trace depends on the device connection, any other trace on its parent
            // application being logged in.
            if (IsDeviceTrace())
            {
                var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
                return onlineDevice != null && onlineDevice.IsConnected;
            }
            var onlineApp = ParentApplication;
            return onlineApp != null && onlineApp.IsLoggedIn;
        }

        public bool IsLoggedIn()
        {
            // Requires both the online state and a logged-in data source.
            return IsOnline() && m_dataSource != null && m_dataSource.IsLoggedIn();
        }

        /// <summary>
        /// Guid of the nearest device above the trace object, or Guid.Empty.
        /// </summary>
        public Guid DeviceGuid
        {
            get
            {
                // Walks up the parent chain from the trace; the first ancestor whose type
                // implements IDeviceObject is the device, and Guid.Empty means the chain ends
                // without one.
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)
                {
                    var parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(parentStub.ObjectType))
                        return parentStub.ObjectGuid;
                    stub = parentStub;
                }
                return Guid.Empty;
            }
        }

        private IDeviceObject DeviceObject
        {
            get
            {
                var gdDevice = DeviceGuid;
                if (gdDevice == Guid.Empty)
                    return null;
                // Null when no device is found or its object does not implement IDeviceObject.
                return APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, gdDevice).Object as IDeviceObject;
            }
        }

        /// <summary>
        /// For non-device traces the direct parent of the trace object is the application.
        /// </summary>
        private Guid ParentApplicationGuid => MetaObject.ParentObjectGuid;

        private IOnlineApplication ParentApplication
        {
            get
            {
                // Device traces have no parent application.
                if (IsDeviceTrace())
                    return null;
                return APEnvironment.OnlineMgr.GetApplication(ParentApplicationGuid);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Subscriptions are made here and removed in OnHandleDestroyed. This relies on
            // SetObject having run, since m_metaObject, Record and m_dataSource are used without
            // checks.
            base.OnLoad(e);

            APEnvironment.OnlineUIMgr.AfterLogin += OnAfterParentApplicationLogin;
            APEnvironment.OnlineUIMgr.AfterLogout += OnAfterParentApplicationLogout;
            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnBeforeOnlineChange;

            // Download and logout events need IOnlineApplication2; device traces get null here and
            // skip them.
            var onlineApp = ParentApplication as IOnlineApplication2;
            if (onlineApp != null)
            {
                onlineApp.BeforeApplicationDownload += OnBeforeApplicationDownload;
                onlineApp.BeforeApplicationLogout += OnBeforeApplicationLogout;
            }

            // -1 means no splitter position is stored for this object.
            int nSplitterPos = UserProjectOptions.GetSplitterPosition(m_metaObject.ObjectGuid);
            if (nSplitterPos != -1)
                _splitter.SplitPosition = nSplitterPos;

            // Zero start time means the first read after login is compared against zero, so a
            // nonzero start from the device clears the buffers.
            Record.Status.ulTraceStartTimeStamp = 0;
            // Device traces are not logged in at load time.
            if (IsOnline() && !IsDeviceTrace())
                LoginIfUpToDate();

            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
            APEnvironment.LanguageModelMgr.AfterSimulationModeChanged += OnSimulationModeChanged;

            // Only one of the two reset events ends up registered when the application supports
            // it.
            RegisterAfterApplicationResetEvent(onlineApp);
            RegisterBeforeApplicationResetEvent(onlineApp);
        }

        private void RegisterAfterApplicationResetEvent(IOnlineApplication oa)
        {
            // The flag prevents a second subscription; it is only set when the cast to
            // IOnlineApplication9 succeeds.
            if (m_bAfterApplicationResetRegistered)
                return;
            var onlineApp = oa as IOnlineApplication9;
            if (onlineApp != null)
            {
                onlineApp.AfterApplicationReset += OnAfterApplicationReset;
                m_bAfterApplicationResetRegistered = true;
            }
        }

        private void DeregisterAfterApplicationResetEvent(IOnlineApplication oa)
        {
            if (!m_bAfterApplicationResetRegistered)
                return;
            var onlineApp = oa as IOnlineApplication9;
            if (onlineApp != null)
            {
                onlineApp.AfterApplicationReset -= OnAfterApplicationReset;
                m_bAfterApplicationResetRegistered = false;
            }
        }

        private void RegisterBeforeApplicationResetEvent(IOnlineApplication oa)
        {
            // Same scheme as the after-reset event, using IOnlineApplication15.
            if (m_bBeforeApplicationResetRegistered)
                return;
            var onlineApp = oa as IOnlineApplication15;
            if (onlineApp != null)
            {
                onlineApp.BeforeApplicationReset += OnBeforeApplicationReset;
                m_bBeforeApplicationResetRegistered = true;
            }
        }

        private void DeregisterBeforeApplicationResetEvent(IOnlineApplication oa)
        {
            if (!m_bBeforeApplicationResetRegistered)
                return;
            var onlineApp = oa as IOnlineApplication15;
            if (onlineApp != null)
            {
                onlineApp.BeforeApplicationReset -= OnBeforeApplicationReset;
                m_bBeforeApplicationResetRegistered = false;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The cursor timer stops before the handle goes, so it does not repaint a destroyed
            // control.
            m_tCursorTimer.Enabled = false;
            base.OnHandleDestroyed(e);

            // Unsubscribes all global handlers that OnLoad added.
            APEnvironment.OnlineUIMgr.AfterLogin -= OnAfterParentApplicationLogin;
            APEnvironment.OnlineUIMgr.AfterLogout -= OnAfterParentApplicationLogout;
            APEnvironment.OnlineMgr.BeforeApplicationDownload -= OnBeforeOnlineChange;
            APEnvironment.LanguageModelMgr.AfterSimulationModeChanged -= OnSimulationModeChanged;
            APEnvironment.DeviceMgr.DeviceUpdated -= OnDeviceUpdated;

            // Errors during this cleanup are swallowed so destroying the handle does not fail.
            try
            {
                var onlineApp = ParentApplication as IOnlineApplication2;
                if (onlineApp != null)
                {
                    onlineApp.BeforeApplicationLogout -= OnBeforeApplicationLogout;
                    onlineApp.BeforeApplicationDownload -= OnBeforeApplicationDownload;
                    DeregisterAfterApplicationResetEvent(onlineApp);
                    DeregisterBeforeApplicationResetEvent(onlineApp);
                }
                // Logs out and disposes the data source, then releases the shared trace manager
                // connection.
                Logout();
                if (Manager != null)
                    Manager.SharedDisconnect(this);
            }
            catch
            {
            }
        }

        private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            // Only downloads of this trace's parent application count.
            if (e == null || e.ObjectGuid == Guid.Empty || e.ObjectGuid != ParentApplicationGuid)
                return;

            var downloadArgs = e as OnlineCancelDownloadEventArgs;
            // Creating a boot application keeps the trace logged in; any other download logs out.
            if (downloadArgs != null && downloadArgs.KindOf == KindOfDownloadCommand.CreateBootApplication)
                return;

            Logout();
        }

        private void OnAfterParentApplicationLogin(object sender, OnlineUIServicesEventArgs e)
        {
            // The data source is rebuilt for every login event, even one for another application,
            // before the guid filter.
            UpdateDataSource();
            if (e == null || e.OnlineApplicationGuid == Guid.Empty || e.OnlineApplicationGuid != ParentApplicationGuid)
                return;

            // Logs in only when the downloaded record matches the local one.
            LoginIfUpToDate();
            // Without a trace manager the editor reacts after an application reset, with one
            // before the reset; the two handlers below log out in the matching case.
            if (Manager == null)
                RegisterAfterApplicationResetEvent(ParentApplication);
            else
                RegisterBeforeApplicationResetEvent(ParentApplication);
        }

        private void LoginIfUpToDate()
        {
            try
            {
                // An outdated record is left logged out without a message; exceptions go to the
                // message list.
                if (m_dataSource.IsUpToDate(Record.Record))
                    Login();
            }
            catch (Exception exc)
            {
                Helper.AddError(m_metaObject, exc.Message, Helper.Pos(InputPosition.General), 0);
            }
        }

        private void OnAfterApplicationReset(object sender, OnlineResetEventArgs e)
        {
            // Only traces without a trace manager log out after a reset.
            if (Manager == null)
                Logout();
        }

        private void OnBeforeApplicationReset(object sender, OnlineResetEventArgs e)
        {
            // Only traces with a trace manager log out before a reset.
            if (Manager != null)
                Logout();
        }

        private void OnBeforeOnlineChange(object sender, OnlineCancelEventArgs e)
        {
            // Reacts only to online change downloads, and only when a record exists.
            var downloadArgs = e as OnlineCancelDownloadEventArgs;
            if (downloadArgs == null || downloadArgs.KindOf != KindOfDownloadCommand.OnlineChange || _trRecord == null)
                return;

            // Records that support it drop their trace manager instance information.
            var resettable = _trRecord.Record as ITraceRecordSupportsReset;
            if (resettable != null)
                resettable.ResetTraceMgrInfoInstances();
        }

        private void OnAfterParentApplicationLogout(object sender, OnlineUIServicesEventArgs e)
        {
            // Events for other applications are ignored.
            if (e == null || e.OnlineApplicationGuid == Guid.Empty || e.OnlineApplicationGuid != ParentApplicationGuid)
                return;

            if (Manager == null)
            {
                // Without a trace manager the editor also logs out; with one only the reset event
                // is dropped.
                DeregisterAfterApplicationResetEvent(ParentApplication);
                Logout();
            }
            else
                DeregisterBeforeApplicationResetEvent(ParentApplication);
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            // Stops refresh before the parent application logs out, so no tick reads from a
            // closing connection.
            if (e.ObjectGuid == ParentApplicationGuid)
                StopPeriodicRefresh();
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // Reloads when the updated device is an ancestor of this trace.
            ReloadIfAncestorChanged(e.ObjectGuid);
        }

        private void OnSimulationModeChanged(object sender, SimulationModeArgs e)
        {
            // The check runs delayed, so the reload follows the simulation mode change rather than
            // running inside its event.
            TH.ExecuteDelayed(() => ReloadIfAncestorChanged(e.PlCLogicObjectGuid));
        }

        private void ReloadIfAncestorChanged(Guid gdObj)
        {
            // Objects that are not ancestors of the trace are ignored.
            if (!IsAncestor(gdObj, GetObjectToRead()))
                return;

            // Pending modifications are committed first, because Reload clears the cached object.
            if (m_metaObject != null && m_metaObject.IsToModify)
                APEnvironment.ObjectMgr.SetObject(m_metaObject, true, this);
            Reload();
        }

        private static bool IsAncestor(Guid gdObj, IMetaObject mo)
        {
            // Walks the parent chain by stub lookups until Guid.Empty; the object itself is not
            // compared, only its ancestors.
            var gdParent = mo.ParentObjectGuid;
            while (gdParent != Guid.Empty)
            {
                if (gdParent == gdObj)
                    return true;
                gdParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, gdParent).ParentObjectGuid;
            }
            return false;
        }

        private void QueueSyncAction(Proc0 action)
        {
            // Adds to whichever list is currently being filled.
            m_syncActions[m_iCurSyncIdx].Add(action);
        }

        /// <summary>
        /// Executes the action at once, or after the next refresh tick if periodic refresh is active.
        /// </summary>
        private void ExecSync(Proc0 action)
        {
            // While refresh is active, the action waits for the end of the next tick; otherwise it
            // runs at once.
            if (PeriodicRefreshActive)
                QueueSyncAction(action);
            else
                action();
        }

        /// <summary>
        /// Switches to the other sync-actions list and returns the one filled up to now.
        /// </summary>
        private List<Proc0> SwitchSyncLists()
        {
            System.Diagnostics.Debug.Assert(0 <= m_iCurSyncIdx && m_iCurSyncIdx <= 1);
            // Example: with index 0 the method returns list 0 and sets the index to 1, so actions
            // queued while list 0 runs go into list 1 for the next tick.
            int iFilledIdx = m_iCurSyncIdx;
            m_iCurSyncIdx = 1 - m_iCurSyncIdx;
            return m_syncActions[iFilledIdx];
        }

        /// <summary>
        /// Periodically called on the main UI-thread.
        /// Ticks are skipped if the previous tick is not done yet.
        /// Main reason for the periodic read here is to smooth out 
        /// device communication, otherwise every few seconds 
        /// a request for reading the trace has to go through
        /// </summary>
        private async void TimerElapsed(object sender, EventArgs e)
        {
            // An async void tick can overlap the next one while its read is awaited; the flag
            // makes such later ticks return at once.
            if (m_bInTimer)
                return;

            m_bInTimer = true;
            try
            {
                // Layout stays suspended across the await and the queued actions; the inner
                // finally resumes it.
                SuspendLayout();

                // Reads and stores new samples, then updates scales and mouse position text.
                await UpdateTraceAsync();
                m_plotter.UpdatePlotScales();
                m_plotter.UpdateMousePositionString();
            }
            catch (Exception ex)
            {
                // Any exception ends the session: refresh stops, a message is shown and the editor
                // logs out.
                StopPeriodicRefresh();
                string sMessage = string.Format(Strings.ErrUncaughtException_1, ex.Message);
                APEnvironment.MessageService.Error(sMessage, "Strings.ErrUncaughtException_1");
                Logout();
            }
            finally
            {
                // Queued actions run even after a failed read; the list is cleared afterwards and
                // the guard flag released.
                var syncActions = SwitchSyncLists();
                try
                {
                    foreach (var action in syncActions)
                    {
                        action();
                    }
                }
                finally
                {
                    ResumeLayout(true);
                    syncActions.Clear();
                    m_bInTimer = false;
                }
            }
        }

        private void CursorTimerElapsed(object sender, EventArgs e)
        {
            // Repaints the signal pane values shown under the cursors.
            m_signalPane.InvalidateValues();
        }

        private async Task UpdateTraceAsync()
        {
            // Not logged in ends periodic refresh at the next tick without reading.
            if (!IsLoggedIn())
            {
                StopPeriodicRefresh();
                return;
            }

            // The old start time is kept to detect a restart of the trace by the read.
            var ulTraceStartTimeStampOld = Record.Status.ulTraceStartTimeStamp;
            var m = await m_dataSource.PrepareReadDataAsync(Record.Record);
            string sErrorMessage = m.ErrorMessage;
            var res = m.Result;

            // Logout may run while the read is awaited and clear the data source, so nothing is
            // read then.
            if (m_dataSource == null)
            {
                return;
            }

            // A stopped trace is not an error; the counter resets and no samples are read.
            if (res == ReadResult.TraceStopped)
            {
                m_iNumTempErrors = 0;
                return;
            }

            // Temporary errors are skipped until the counter reaches MAX_TEMP_ERRORS.
            if (res == ReadResult.TemporaryError && m_iNumTempErrors < MAX_TEMP_ERRORS)
            {
                m_iNumTempErrors++;
                return;
            }

            // A hard error, or a temporary error once the limit is reached, stops refresh and adds
            // an error naming the trace object.
            if (res == ReadResult.Error || res == ReadResult.TemporaryError)
            {
                StopPeriodicRefresh();
                string sMsg = string.Format(Strings.TraceManagerCommunicationError_3, GetObjectToRead().Name, Strings.UnableToReadTraceRecord, sErrorMessage);
                Helper.AddError(m_metaObject, sMsg, Helper.Pos(InputPosition.General), 0);
                m_iNumTempErrors = 0;
                return;
            }
            
            // A changed start time means old samples cannot be placed in the new timeline, so all
            // buffers are emptied.
            if (Record.Status.ulTraceStartTimeStamp != ulTraceStartTimeStampOld)
            {
                // We have no accurate position old trace to new trace -- clear everything
                foreach (var signal in Record.Signals)
                    signal.ClearBuffer();
            }

            m_iNumTempErrors = 0;
            System.Diagnostics.Debug.Assert(res == ReadResult.OK);
            foreach (var ts in Record.Signals)
            {
                TraceBuffer tb = ts.Buffer;                
                IList<ulong> aulTimestamps = null;
                IList<object> aoValues = null;
                // Each signal is read separately; failed reads add no data and mark the signal as
                // badly monitored.
                var bOk = m_dataSource.ReadVariableData(Record.Record, ts.Variable, out aulTimestamps, out aoValues);
                if (bOk)
                    tb.AddDataPackage(aulTimestamps, aoValues);
                ts.SetMonitoringBad(!bOk);
            }
        }

        #region Serialization
        /// <summary>
        /// Loads a trace from file
        /// </summary>
        /// <param name="stFileName">file to load</param>
        /// <param name="stErrorMsg">error message</param>
        /// <returns>true if loading succeeded</returns>
        public bool LoadTrace(string stFileName, out string stErrorMsg)
        {
            // Loading changes the trace object, so a read-only object returns the read-only error.
            if (GetObjectToModify() == null)
            {
                stErrorMsg = Strings.TraceLoadErrorReadOnly;
                return false;
            }

            // Refresh stops so live reads do not mix with loaded data.
            StopPeriodicRefresh();
            bool bOk = false;
            try
            {
                stErrorMsg = "";
                // The extension test ignores case, so "DATA.CSV" loads as CSV; any other extension
                // loads as XML.
                if (stFileName.ToLower().EndsWith(".csv"))
                    bOk = LoadCSV(stFileName, out stErrorMsg);
                else
                {
                    bOk = LoadXML(stFileName);
                    if (!bOk)
                    {
                        stErrorMsg = Strings.TraceLoadError;
                        return false;
                    }
                }
                // After a successful load the time axis fits the data and the plot is rebuilt.
                if (bOk)
                {
                    AutoFitTimeAxis();
                    RefillFPlot();
                }
            }
            catch (Exception exc)
            {
                stErrorMsg = exc.Message;
                bOk = false;
            }
            return bOk;
        }

        private void AutoFitTimeAxis()
        {
            var rng = Record.GetTimeRange();
            // An empty range leaves the view as is.
            if (rng.Length != 0.0)
            {
                // Adds 5% on both sides: range 100 to 300 gives length 200, padding 10 and an axis
                // of 90 to 310.
                double dExtraLen = rng.Length * 0.05;
                var vTime = Record.ViewSettingsTime;
                vTime.mode = EAxisScaleMode.Shift;
                vTime.dTMin = rng.Min - dExtraLen;
                vTime.dTMax = rng.Max + dExtraLen;
                m_plotter.UpdatePlotScales();
            }
        }

        /// <summary>
        /// Loads a trace from CSV file
        /// </summary>
        /// <param name="stFilename">input file to process</param>
        /// <param name="stErrorMsg">error message</param>
        /// <returns>true if processing was successful</returns>
        private bool LoadCSV(string stFilename, out string stErrorMsg)
        {
            // The file is read as ASCII; CSV.Load fills measurements, settings and record and sets
            // the error text on failure.
            using (EnumFromStream stream = CSV.OpenFile(stFilename, Encoding.ASCII))
            {
                List<Measurements> liMeasurements;
                ITraceSettings info;
                ITraceRecord newInfo;
                if (CSV.Load(stream, m_metaObject.ProjectHandle, m_metaObject.ParentObjectGuid, out liMeasurements,
                    out info, out newInfo, out stErrorMsg))
                {
                    ITraceObject6 tObj = GetTraceObject(true);
                    if (tObj == null)
                        return false;

                    // set new info
                    tObj.TraceSettings = info;
                    // The new record keeps the trace object's record name.
                    newInfo.stRecordName = tObj.Record.stRecordName;
                    tObj.Record = newInfo;
                    // The editor record is rebuilt from the object before filling buffers, so the
                    // signals line up with the measurements by index.
                    ReloadFromObject();
                    tObj.UpdateGuids(tObj.MetaObject.Name, true);

                    System.Diagnostics.Debug.Assert(liMeasurements.Count == Record.Signals.Count);
                    // set trace data
                    for (int i = 0; i != liMeasurements.Count; ++i)
                    {
                        var tb = Record.Signals[i].Buffer;
                        // Each buffer is cleared and refilled with the measurement's timestamp and
                        // value pairs.
                        tb.Clear();
                        var measurement = liMeasurements[i];
                        for (int j = 0; j != measurement.timestamps.Length; ++j)
                        {
                            tb.AddSample(new TraceSample((ulong) measurement.timestamps[j], measurement.values[j]));
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        private bool LoadXML(string stFileName)
        {
            // Only the first top-level element named Trace is used; a file without one fails.
            var xmlDocument = new XmlDocument();
            using (var stream = AuthFile.OpenRead(stFileName))
            {
                xmlDocument.Load(stream);
            }
            XmlNode traceNode = null;
            foreach (XmlNode node in xmlDocument.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    if (node.Name == "Trace")
                    {
                        traceNode = node;
                        break;
                    }
                }
            }
            if (traceNode == null)
                return false;
            // Values are only read when the configuration loaded; afterwards the editor logs out
            // because the loaded record does not come from the device.
            if (LoadTraceConfiguration(traceNode, xmlDocument))
            {
                LoadTraceValues(traceNode);
                Logout();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the configuration from XML
        /// </summary>
        /// <param name="root">Input</param>
        /// <param name="xmlDocument">XML document</param>
        private bool LoadTraceConfiguration(XmlNode root, XmlDocument xmlDocument)
        {
            // See bug #9271: we allow this operation even if the trace is online,
            // because when online, there are local copies of the trace configuration
            // which are independent from the configuration inside the application
            if (GetObjectToModify() == null)
                return false;

            // Only the first TraceConfiguration element is used; its first child is re-serialized
            // into a separate document.
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    if (node.Name == "TraceConfiguration")
                    {
                        //create stream out of inner text
                        MemoryStream ms = new MemoryStream();
                        // The configuration is written as Unicode XML into memory so the archive
                        // reader can load it like a stored object.
                        XmlTextWriter txtWriter = new XmlTextWriter(ms, Encoding.Unicode);
                        var docConfig = new XmlDocument();
                        docConfig.AppendChild(docConfig.ImportNode(node.ChildNodes[0], true));

                        docConfig.Save(txtWriter);
                        ms.Position = 0;

                        //morph ms into archivable object
                        IArchiveReader reader = APEnvironment.CreateXmlArchiveReader();
                        reader.Initialize(ms);
                        // Anything but an ITraceObject6 fails the load.
                        var tobj = reader.Load() as ITraceObject6;
                        if (tobj == null)
                            return false;

                        // Settings and record are copied into the modifiable object, then the
                        // editor record is rebuilt from it.
                        var traceObject = GetTraceObject(true);
                        traceObject.TraceSettings = tobj.TraceSettings;
                        traceObject.Record = tobj.Record;
                        ReloadFromObject();

                        return true;
                    }
                }
            }
            return false;
        }

        private bool LoadTraceValues(XmlNode root)
        {
            XmlNode traceDataNode = null;
            // The last TraceData element wins because the loop does not stop at the first.
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    if (node.Name == "TraceData")
                    {
                        traceDataNode = node;
                    }
                }
            }
            // A file with configuration but no data is still a successful load.
            if (traceDataNode == null)
                return true;

            // version without macro-trace support
            if(traceDataNode.Attributes.GetNamedItem("Version") == null)
                return LoadTraceValuesOld(root);

            // Only the first TraceRecord child is read.
            bool bDone = false;
            for (int i = 0; i < traceDataNode.ChildNodes.Count; i++)
            {
                var nodeTraceRecord = traceDataNode.ChildNodes[i];
                if (nodeTraceRecord.Name != "TraceRecord")
                    continue;
                if (bDone)     // only load one trace-Record
                    break;
                bDone = true;    // for the moment only one trace-Record can be loaded

                // Record is the live record, so status fields and buffers change in place.
                var trClone = Record;

                foreach (XmlNode node in nodeTraceRecord.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "TriggerState":
                            try
                            {
                                // Unparsable values fall back to Idle, zero or a default date; the
                                // other fields are parsed the same way.
                                trClone.Status.tsTriggerState = (TriggerState)int.Parse(node.InnerText);
                            }
                            catch
                            {
                                trClone.Status.tsTriggerState = TriggerState.Idle;
                            }
                            break;
                        case "StartTime":
                            try
                            {
                                trClone.Status.ulTraceStartTimeStamp = ulong.Parse(node.InnerText);
                            }
                            catch
                            {
                                trClone.Status.ulTraceStartTimeStamp = 0;
                            }
                            break;
                        case "TriggerStartDate":
                            try
                            {
                                trClone.Status.dtTriggerStartDate = DateTime.Parse(node.InnerText);
                            }
                            catch
                            {
                                trClone.Status.dtTriggerStartDate = new DateTime();
                            }
                            break;
                        case "TriggerTimeStamp":
                            try
                            {
                                trClone.Status.ulTriggerTimeStamp = ulong.Parse(node.InnerText);
                            }
                            catch
                            {
                                trClone.Status.ulTriggerTimeStamp = 0;
                            }
                            break;
                        case "TriggerHistory":
                            {
                                // Comma-separated trigger timestamps; entries that do not parse
                                // are skipped, so "10,x,30" gives 10 and 30.
                                var sarray = node.InnerText.Split(',');
                                if (sarray.Length == 0)
                                    break;
                                var triggerList = new List<UInt64>();

                                foreach (string sitem in sarray)
                                {
                                    try
                                    {
                                        triggerList.Add(
                                            UInt64.Parse(sitem));
                                    }
                                    catch
                                    {
                                    }
                                }
                                trClone.Status.alTriggerTimeStampHistory = triggerList;
                            }
                            break;

                            case "TraceVariable":
                            {
                                string stName;
                                {
                                    var attrName = (XmlAttribute) node.Attributes.GetNamedItem("VarName");
                                    stName = attrName.InnerText;
                                }

                                // Variables are matched by name ignoring case; names not in the
                                // record are skipped.
                                var idxVar = Fun.FindFirstIdx<TraceSignal>(ts_ => IECNameEq(stName, ts_.VariableName), trClone.Signals);

                                if (idxVar == -1)
                                    break;

                                var tvVar = trClone.Signals[idxVar];
                                string stValues = string.Empty;
                                string stTimestamps = string.Empty;


                                foreach (XmlNode node2 in node.ChildNodes)
                                {
                                    if (node2.Name == "Timestamps")
                                    {
                                        stTimestamps = node2.InnerText;
                                    }
                                    if (node2.Name == "Values")
                                    {
                                        stValues = node2.InnerText;
                                    }
                                }
                                // Missing values or timestamps leave the variable's buffer
                                // untouched.
                                if (stValues == string.Empty || stTimestamps == string.Empty)
                                    break;


                                var tb = tvVar.Buffer;
                                tb.Clear();
                                var as1 = stValues.Split(',');
                                var as2 = stTimestamps.Split(',');
                                // Buffers with mismatched counts stay empty after the clear.
                                if (as1.Length == as2.Length)
                                {
                                    for (int j = 0; j < as2.Length; j++)
                                    {
                                        ulong ul = 0;
                                        try
                                        {
                                            ul = UInt64.Parse(as2[j]);
                                        }
                                        catch
                                        {
                                            // A bad timestamp stops filling this variable but
                                            // keeps the samples before it.
                                            break;
                                        }
                                        var tbItem = TraceSample.CreateTraceBufferItem(ul, as1[j]);
                                        // A value that cannot be converted fails the whole load.
                                        if (!tbItem.HasValue)
                                            return false;
                                        tb.AddSample(tbItem.Value);
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            return true;
        }

        private static bool IECNameEq(string stA, string stB)
        {
            // Compares names ignoring case in the invariant culture.
            return string.Compare(stA, stB, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// The version which is used before the extended trace-recorder (with trace macro support) was introduced
        /// </summary>
        private bool LoadTraceValuesOld(XmlNode root)
        {
            XmlNode traceDataNode = null;
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    if (node.Name == "TraceData")
                    {
                        traceDataNode = node;
                    }
                }
            }
            if (traceDataNode == null)
                return true;
            foreach (XmlNode node2 in traceDataNode.ChildNodes)
            {
                if (node2.Name != "TraceVariable")
                    continue;
                // The draw space number is parsed from the attribute; a missing or bad attribute
                // counts as -1.
                int dsAttrValue = -1;
                {
                    var attrDrawSpaceNumber = (XmlAttribute) node2.Attributes.GetNamedItem("DrawSpaceNumber");
                    try
                    {
                        dsAttrValue = int.Parse(attrDrawSpaceNumber.InnerText);
                    }
                    catch
                    {
                        dsAttrValue = -1;
                    }
                }
                // The first variable not in draw space 0 ends the loop, so all later variables are
                // skipped.
                if (dsAttrValue != 0)
                    break;

                var trClone = Record;

                int idxVar = -1;
                {
                    // The graph number selects the signal by index; out-of-range or unparsable
                    // numbers fail the load.
                    var attrGraphNumber = (XmlAttribute) node2.Attributes.GetNamedItem("GraphNumber");
                    try
                    {
                        idxVar = int.Parse(attrGraphNumber.InnerText);
                    }
                    catch
                    {
                        idxVar = -1;
                    }
                }

                if ((idxVar < 0) || (idxVar >= trClone.Signals.Count))
                    return false;

                var tvVar = trClone.Signals[idxVar];
                var tb = tvVar.Buffer;
                tb.Clear();
                {
                    // The start time attribute, when present, becomes the trigger timestamp.
                    var attrStartTime = (XmlAttribute) node2.Attributes.GetNamedItem("StartTimeStamp");
                    UInt64 ulStartTime;
                    if (attrStartTime != null)
                    {
                        try
                        {
                            ulStartTime = UInt64.Parse(attrStartTime.InnerText);
                        }
                        catch
                        {
                            ulStartTime = 0;
                        }

                        trClone.Status.ulTriggerTimeStamp = ulStartTime;
                    }
                }

                XmlNode nodeValues = null;
                XmlNode nodeTimeStamps = null;
                foreach (XmlNode node3 in node2.ChildNodes)
                {
                    if (node3.Name == "Timestamps")
                    {
                        nodeTimeStamps = node3;
                    }
                    if (node3.Name == "Values")
                    {
                        nodeValues = node3;
                    }
                }
                // A variable without values or timestamps ends the load at once, before later
                // variables and before the plot refill.
                if (nodeValues == null || nodeTimeStamps == null)
                    return true;

                string stValues = nodeValues.InnerText;
                string stTimestamps = nodeTimeStamps.InnerText;
                var as1 = stValues.Split(',');
                var as2 = stTimestamps.Split(',');
                // Mismatched counts fail the load.
                if (as1.Length != as2.Length)
                    return false;
                for (int i = 0; i < as2.Length; i++)
                {
                    ulong ul = 0;
                    try
                    {
                        ul = UInt64.Parse(as2[i]);
                    }
                    catch
                    {
                        break;
                    }
                    var insertOk = TraceSample.CreateTraceBufferItem(ul, as1[i]);
                    if (!insertOk.HasValue)
                        return false;
                    tb.AddSample(insertOk.Value);
                }
            }
            // The plot is rebuilt after all variables are filled.
            RefillFPlot();
            return true;
        }

        private bool SaveASCIITraceValues(Stream output)
        {
            // Writes a header with profile, trace name and project path, then one row per
            // timestamp with one column per non-empty signal.
            using (var writer = new StreamWriter(output))
            {
                // write profile and trace name for project-translation
                writer.Write(APEnvironment.ProfileName);
                writer.Write(" Trace: ");
                writer.Write(GetObjectToRead().Name);
                writer.Write("\r\n");

                // prepare data for export
                writer.Write(APEnvironment.Engine.Projects.PrimaryProject.Path);
                writer.Write("\r\n");

                // The unit in the header follows the record's time resolution.
                var id = Record.MicroSeconds ? "µs" : "ms";

                writer.Write(string.Format(Strings.Timestamp_1, id));
                writer.Write(" ");

                // find out which variables are used in an non-empty
                var enabledVars = new List<TraceBuffer>();

                foreach (var ts in Record.Signals)
                {
                    TraceBuffer tb = ts.Buffer;
                    // Empty buffers get no column.
                    if (tb.SampleCount == 0)                    // exclude empty variables
                        continue;
                    enabledVars.Add(tb);
                    writer.Write(ts.VariableName);
                    writer.Write(" ");
                }
                writer.Write("\r\n");

                // save data from tracebuffers
                var aiIndexes = new int[enabledVars.Count];
                // A merge over all buffers: for A at 10 and 20 and B at 20 and 30, rows are 10 (A,
                // ""), 20 (A, B) and 30 ("", B); the loop ends when all indexes are at the end.
                bool bDone = false;
                while (!bDone)
                {
                    bDone = true;

                    // next timestamp to write
                    ulong ulNextTimestamp = ulong.MaxValue;
                    // Finds the smallest pending timestamp; a buffer that is used up is skipped.
                    for (int i = 0; i != enabledVars.Count; ++i)
                    {
                        var tb = enabledVars[i];
                        int idx = aiIndexes[i];
                        var items = tb.Samples;
                        if (idx == items.Count)
                            continue;
                        if (items[idx].TimeStamp <= ulNextTimestamp)
                        {
                            ulNextTimestamp = items[idx].TimeStamp;
                            bDone = false;
                        }
                    }
                    if (bDone)
                        break;

                    writer.Write(ulNextTimestamp.ToString(NumberFormatInfo.InvariantInfo));
                    writer.Write(" ");

                    // for all variables
                    for (int i = 0; i != enabledVars.Count; ++i)
                    {
                        var tb = enabledVars[i];
                        int idx = aiIndexes[i];
                        var items = tb.Samples;
                        // Each buffer whose next sample has this timestamp writes its value and
                        // moves on; others write an empty quoted cell.
                        if (idx != items.Count)
                        {
                            if (items[idx].TimeStamp == ulNextTimestamp)
                            {
                                // ok
                                writer.Write(FormatASCII(items[idx].Value));
                                aiIndexes[i]++;
                            }
                            else
                            {
                                // nothing at this time
                                writer.Write("\"\"");
                            }
                        }
                        else
                        {
                            // unknown
                            writer.Write("\"\"");
                        }

                        // Cells are separated by a single space, with none after the last.
                        if (i + 1 != enabledVars.Count)
                            writer.Write(" ");
                    }

                    writer.Write("\r\n");
                }
            }
            return true;
        }

        private bool SaveTraceXML(Stream output)
        {
            // Unicode, indented, without XML declaration; the root element Trace holds
            // configuration then values, the layout LoadXML expects.
            var settings = new XmlWriterSettings
            {
                Encoding = Encoding.Unicode,
                Indent = true,
                OmitXmlDeclaration = true
            };

            using (var writer = XmlWriter.Create(output, settings))
            {
                writer.WriteStartElement("Trace");
                SaveTraceConfiguration(writer);
                SaveTraceValues(writer);
                writer.WriteEndElement();
            }
            return true;
        }

        public static string FormatASCII(double d)
        {
            // Round-trip format with invariant culture, so values reload exactly and use a dot,
            // for example 0.1 gives "0.1".
            return string.Format(CultureInfo.InvariantCulture, "{0:R}", d);
        }

        private void SaveTraceValues(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("TraceData");
            // The Version attribute makes LoadTraceValues take the newer format.
            xmlWriter.WriteAttributeString("Version", "1.0.0.0");

            xmlWriter.WriteStartElement("TraceRecord");
            xmlWriter.WriteElementString("TriggerState", ((int)Record.Status.tsTriggerState).ToString());
            xmlWriter.WriteElementString("StartTime", Record.Status.ulTraceStartTimeStamp.ToString());
            xmlWriter.WriteElementString("TriggerStartDate", Record.Status.dtTriggerStartDate.ToString());
            xmlWriter.WriteElementString("TriggerTimeStamp", Record.Status.ulTriggerTimeStamp.ToString());
            if (Record.Status.alTriggerTimeStampHistory != null && Record.Status.alTriggerTimeStampHistory.Count > 0)
            {
                xmlWriter.WriteStartElement("TriggerHistory");
                xmlWriter.WriteValues(Record.Status.alTriggerTimeStampHistory, ",");
                xmlWriter.WriteEndElement();
            }

            foreach (var ts in Record.Signals)
            {
                TraceBuffer tb = ts.Buffer;
                // Signals without samples are not written.
                if (tb == null || tb.SampleCount == 0)
                    continue;

                xmlWriter.WriteStartElement("TraceVariable");
                xmlWriter.WriteAttributeString("VarName", ts.VariableName);
                // Index and type are fixed values; the loaders read only name, values and
                // timestamps.
                xmlWriter.WriteAttributeString("VariableIndex", "0");
                xmlWriter.WriteAttributeString("Type", typeof(double).ToString());

                xmlWriter.WriteStartElement("Values");
                // Values and timestamps are written as comma-separated lists in the same sample
                // order, so entry i of both belongs together.
                var values = tb.Samples.Select(sample => FormatASCII(sample.Value));
                xmlWriter.WriteValues(values, ",");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Timestamps");
                var timestamps = tb.Samples.Select(sample => sample.TimeStamp);
                xmlWriter.WriteValues(timestamps, ",");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
        }

        private void SaveTraceValues(XmlNode node, XmlDocument xmlDocument)
        {
            // Builds the same TraceData structure in a document tree instead of a writer.
            var nodeTraceData = xmlDocument.CreateElement("TraceData");
            nodeTraceData.SetAttribute("Version", "1.0.0.0");
            node.AppendChild(nodeTraceData);

            var nodeTraceRecord = xmlDocument.CreateElement("TraceRecord");
            nodeTraceData.AppendChild(nodeTraceRecord);

            var nodeTriggerState = xmlDocument.CreateElement("TriggerState");
            nodeTriggerState.InnerText = ((int)Record.Status.tsTriggerState).ToString();
            nodeTraceRecord.AppendChild(nodeTriggerState);

            var nodeStartTime = xmlDocument.CreateElement("StartTime");
            nodeStartTime.InnerText = Record.Status.ulTraceStartTimeStamp.ToString();
            nodeTraceRecord.AppendChild(nodeStartTime);

            var nodeTriggerStartDate = xmlDocument.CreateElement("TriggerStartDate");
            nodeTriggerStartDate.InnerText = Record.Status.dtTriggerStartDate.ToString();
            nodeTraceRecord.AppendChild(nodeTriggerStartDate);

            var nodeTriggerTimeStamp = xmlDocument.CreateElement("TriggerTimeStamp");
            nodeTriggerTimeStamp.InnerText = Record.Status.ulTriggerTimeStamp.ToString();
            nodeTraceRecord.AppendChild(nodeTriggerTimeStamp);

            if (Record.Status.alTriggerTimeStampHistory != null && Record.Status.alTriggerTimeStampHistory.Count > 0)
            {
                // Joins the trigger history with commas, for example 10, 20 and 30 give
                // "10,20,30".
                var sbTriggerTimeStampHistory = string.Empty;
                for (int i = 0; i < Record.Status.alTriggerTimeStampHistory.Count; i++)
                {
                    sbTriggerTimeStampHistory += Record.Status.alTriggerTimeStampHistory[i].ToString();
                    if (i != Record.Status.alTriggerTimeStampHistory.Count - 1)
                        sbTriggerTimeStampHistory += ",";
                }
                var nodeTriggerTimeStampHistory = xmlDocument.CreateElement("TriggerHistory");
                nodeTriggerTimeStampHistory.InnerText = sbTriggerTimeStampHistory;
                nodeTraceRecord.AppendChild(nodeTriggerTimeStampHistory);
            }


            foreach (var ts in Record.Signals)
            {
                TraceBuffer tb = ts.Buffer;                
                if (tb == null || tb.SampleCount == 0)
                    continue;
                var nodeTravar = xmlDocument.CreateElement("TraceVariable");
                nodeTravar.SetAttribute("VarName", ts.VariableName);
                nodeTravar.SetAttribute("VariableIndex", "0");
                nodeTravar.SetAttribute("Type", typeof (double).ToString());
                nodeTraceRecord.AppendChild(nodeTravar);

                var swValues = new StringWriter();
                var swTimestamps = new StringWriter();
                var items = tb.Samples;
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    swTimestamps.Write(item.TimeStamp.ToString());
                    swValues.Write(FormatASCII(item.Value));
                    // Commas go between entries, none after the last.
                    if (i != tb.SampleCount - 1)
                    {
                        swTimestamps.Write(",");
                        swValues.Write(",");
                    }
                }

                var nodeValues = xmlDocument.CreateElement("Values");
                nodeValues.InnerText = swValues.ToString();
                var nodeTimestamps = xmlDocument.CreateElement("Timestamps");
                nodeTimestamps.InnerText = swTimestamps.ToString();

                nodeTravar.AppendChild(nodeValues);
                nodeTravar.AppendChild(nodeTimestamps);
            }
        }

        #region Configuration import

        /// <summary>
        /// save trace configuration to archive
        /// </summary>
        private void SaveTraceConfiguration(XmlNode node, XmlDocument xmlDocument)
        {
            // Makes sure the cached object is fetched before it is cast.
            if (m_metaObject == null)
                GetObjectToRead();
            var traceObject = (ITraceObject)m_metaObject.Object;

            var nodeTraceConfiguration = xmlDocument.CreateElement("TraceConfiguration");
            node.AppendChild(nodeTraceConfiguration);

            // save the configuration through an archive writer and import the resulting nodes
            MemoryStream ms = new MemoryStream();
            // The trace object is saved through an archive writer into memory, parsed again and
            // its element nodes imported into the target document.
            IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
            writer.Initialize(ms, Encoding.Unicode);
            writer.Save(traceObject);
            ms.Position = 0;
            StreamReader streamReader = new StreamReader(ms);
            var docConfig = new XmlDocument();
            docConfig.LoadXml(streamReader.ReadToEnd());

            foreach (XmlNode nodeItem in docConfig.ChildNodes)
            {
                if (nodeItem.NodeType == XmlNodeType.Element)
                {
                    nodeTraceConfiguration.AppendChild(xmlDocument.ImportNode(nodeItem, true));
                }
            }
        }

        private void SaveTraceConfiguration(XmlWriter xmlWriter)
        {
            // Writes each archive node of the trace object into a TraceConfiguration element.
            xmlWriter.WriteStartElement("TraceConfiguration");

            var nodes = TraceConfigurationNodes();
            foreach (var xmlNode in nodes)
            {
                xmlNode.WriteTo(xmlWriter);
            }
            
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns all Nodes that belong to the trace configuration.
        /// </summary>
        private IEnumerable<XmlNode> TraceConfigurationNodes()
        {
            // Serializes the trace object read from the object manager.
            var traceObject = (ITraceObject) GetObjectToRead().Object;
            
            var ms = new MemoryStream();
            IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
            writer.Initialize(ms, Encoding.Unicode);
            writer.Save(traceObject);
            ms.Position = 0;
            
            var streamReader = new StreamReader(ms);
            var docConfig = new XmlDocument();
            docConfig.LoadXml(streamReader.ReadToEnd());

            // The query runs lazily, when the caller iterates it.
            return from XmlNode node in docConfig.ChildNodes
                where node.NodeType == XmlNodeType.Element
                select node;
        }

        private bool ContextMenuCallback(Guid gdCmd)
        {
            // Shows only commands in the trace command category; unknown commands are hidden.
            var cmd = APEnvironment.Engine.CommandManager.GetCommand(gdCmd);
            if (cmd == null)
                return false;

            Guid gdCategory;
            // The category comes from ICommandManager3 when available, otherwise from the command.
            if (APEnvironment.Engine.CommandManager is ICommandManager3)
            {
                gdCategory = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandCategory(gdCmd);
            }
            else
            {
                gdCategory = cmd.Category;
            }
            return gdCategory == TraceCommandCategory.TypeGuid;
        }
        #endregion
        #endregion

        #region Manipulating the editor
        /// <summary>
        /// Handles left and right mouse buttons
        /// </summary>
        private void Trace_MouseUp(object sender, MouseEventArgs e)
        {
            // Every mouse release re-attaches cursors to the selected signal, or to the first
            // signal when none is selected.
            var selSignal = GetSelectedSignal() ?? Record?.Signals?.FirstOrDefault();
            foreach(var cursor in FCursors)
            {
                cursor.SelectedSignal = selSignal;
                cursor.Snap();
            }

            var pl = sender as Plotter;
            if(pl != null)
                pl.SelectedSignal = selSignal;

            if(e.Button == MouseButtons.Right)
            {    
                // The click position is kept only while the menu is shown, so AddFCursor can place
                // a cursor there; it is reset to -1 once DisplayContextMenu returns.
                m_currRightMouseClickXCoord = e.X;
                int nAutoScrollPosX = 0;
                int nAutoScrollPosY = 0;

                if (pl != null)
                {
                    // The scroll offset is added so the menu appears at the click in content
                    // coordinates.
                    var point = pl.AutoScrollPosition;
                    nAutoScrollPosX = point.X;
                    nAutoScrollPosY = point.Y;
                }

                // x and y coordinates additionally takes into account the scroll position
                APEnvironment.Engine.Frame.DisplayContextMenu(
                    Guid.Empty,
                    null,
                    ContextMenuCallback,
                    (Control)sender,
                    new Point(e.X + nAutoScrollPosX, e.Y + nAutoScrollPosY));
                m_currRightMouseClickXCoord = -1;
            }
        }

        public void ResetViewSettings()
        {
            // Returns view ranges to those of the configuration.
            m_plotter.ResetViewSettings();
        }

        public bool ViewSettingsEqualToConfig()
        {
            // True when the current view matches the configured one.
            return Record.ViewSettingsEqualToConfig();
        }

        private FCursorsDrawInfo GetCursorsDrawInfo(TraceSignal ts)
        {
            // Gives per-signal text for the cursor columns in the signal pane.
            var buf = ts.Buffer;
            var cursors = GetCursorsSorted();
            // Without a cursor there is nothing to show.
            if (cursors.first == null)
                return null;
            var sa1 = cursors.first?.CalculatePrevSample(ts);
            var sa2 = cursors.second?.CalculatePrevSample(ts);
            // If only the second cursor has a sample, it is shown in the first column.
            if (sa2 != null && sa1 == null)
            {
                sa1 = sa2;
                sa2 = null;
            }

            FCursorDrawInfo fc1 = null;
            FCursorDrawInfo fc2 = null;
            string stDif = null;

            var tc = ts.Variable.tmiVariableInfo.tcTypeClass;

            if (sa1 != null)
            {
                fc1 = new FCursorDrawInfo(GetDisplayValueString(sa1.Value.Value, tc), cursors.first.Selected);
            }

            // The difference is second value minus first, formatted like the values.
            if (sa1 != null && sa2 != null)
            {
                fc2 = new FCursorDrawInfo(GetDisplayValueString(sa2.Value.Value, tc), cursors.second.Selected);
                stDif = GetDiffString(sa2.Value.Value, sa1.Value.Value, tc);
            }

            return new FCursorsDrawInfo(new Pair<FCursorDrawInfo, FCursorDrawInfo>(fc1, fc2), stDif);
        }       

        private Pair<FCursor, FCursor> GetCursorsSorted()
        {
            // Returns at most the first two cursors, ordered by X so that first is the left one.
            FCursor fc1 = null;
            FCursor fc2 = null;
            var fcAll = m_plotter.FCursors;
            if (fcAll.Count > 0)
            {
                fc1 = fcAll[0];
                if (fcAll.Count > 1)
                {
                    fc2 = fcAll[1];
                    // Cursors are swapped when the first lies to the right of the second.
                    if (fc1.GetXCoord() > fc2.GetXCoord())
                    {
                        fc1 = fcAll[1];
                        fc2 = fcAll[0];
                    }
                }
            }
            System.Diagnostics.Debug.Assert(fc2 == null || fc1 != null);
            return Fun.Pair(fc1, fc2);
        }

        /// <summary>
        /// Retrieves a display string for current cursor positions in X.
        /// The string is much like CStatusBar::SetTime from original ElreVia.
        /// </summary>
        public string GetCursorTimeString()
        {
            // Example result: time of the left cursor, then " - " with the right cursor time and "
            // (Δ …)" with their difference.
            var fc = GetCursorsSorted();
            StringBuilder sb = new StringBuilder();
            if (fc.first != null)
                sb.AppendFormat("{0}{1}", Strings.Time, TimeToStr(fc.first.GetXValue()));
            if (fc.first != null && fc.second != null)
                sb.AppendFormat(" - {0} (Δ {1})", 
                                TimeToStr(fc.second.GetXValue()),
                                TimeToStr(fc.second.GetXValue() - fc.first.GetXValue()));

            return sb.ToString();
        }
        #endregion

        #region Help functions
        /// <summary>
        /// Forwards to OpenConfiguration with correct event parameters.
        /// </summary>
        private void Config_Click(object sender, EventArgs e, EditAction ea)
        {
            // Ignores sender and event arguments.
            OpenConfiguration(ea);
        }

        /// <summary>
        /// Forwards to OpenConfiguration with correct event parameters.
        /// </summary>
        public void OpenConfiguration(EditAction ea)
        {
            // No object means no dialog.
            var moTrace = GetObjectToRead();
            if (moTrace == null)
                return;
            // The dialog works on a copy, so Cancel leaves the editor unchanged.
            var recClone = new TraceRec(Record);
            var appGuid = Guid.Empty;
            var appStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(m_nProj, m_gdObj, typeof(IApplicationObject));
            if (appStub != null)
                appGuid = appStub.ObjectGuid;

            var traceRecord = recClone.Record;
            
            using (TraceConfigDialog traceConfigDialog = new TraceConfigDialog(m_nProj, appGuid, moTrace, traceRecord, recClone.Settings, this, m_refreshRateMillis, ea))
            {
                ShowConfigurationDialogAndApplyChanges(traceConfigDialog, traceRecord, recClone);
            }
        }

        private void ShowConfigurationDialogAndApplyChanges(TraceConfigDialog traceConfigDialog, ITraceRecord6 traceRecord, TraceRec trClone)
        {
            // Dialog position is stored; only OK applies the changes.
            if (DialogResult.OK == traceConfigDialog.ShowDialogAndStorePosition(this))
            {
                trClone.UpdateSignalsAndDiagrams(traceRecord);
                ApplyConfigChanges(trClone);
            }
        }

        public void SharedConnectDeviceTrace()
        {
            // Only device traces may share the trace manager connection.
            if (!IsDeviceTrace())
                throw new InvalidOperationException();
            Manager.SharedConnect(this);
        }

        public void Statistics()
        {
            // With two cursors the statistics cover the range between them, otherwise the union of
            // all buffers' ranges.
            var cur = GetCursorsSorted();
            Interval iv;
            if (cur.first != null && cur.second != null)
                iv = new Interval(cur.first.GetXValue(), cur.second.GetXValue());
            else
                iv = GetTimeRange(Record.Signals);

            IList<TraceSignalStats> dStats = null;
            using (var monitory = new LengthyOperation())
            {
                // Statistics are computed under a progress display; a null result shows no dialog.
                dStats = SH.ComputeStats(monitory.ProgressCallback, iv, Record.Signals);
            }
            if (dStats != null)
            {
                using (var d = new StatisticsDialog(iv, dStats))
                {
                    // restore positions if available
                    var optWindowPos = UserProjectOptions.GetStatWindowPos();
                    var optWindowSize = UserProjectOptions.GetStatWindowSize();
                    // A stored position is used only when both coordinates are positive; an empty
                    // stored size keeps the default size.
                    if (optWindowPos.X > 0 && optWindowPos.Y > 0)
                    {
                        d.StartPosition = FormStartPosition.Manual;
                        d.Location = optWindowPos;
                    }
                    if (!optWindowSize.IsEmpty)
                    {
                        d.Size = optWindowSize;
                    }
                    // show dialog
                    d.ShowDialog(this);
                    // save positions
                    UserProjectOptions.SetStatWindowPos(d.Location);
                    UserProjectOptions.SetStatWindowSize(d.Size);
                }
            }
        }

        public void MakeModifiable()
        {
            // Unlike GetObjectToModify, exceptions from the object manager are not caught here.
            if (m_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(m_metaObject))
                return;
            m_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
        }

        private static Interval GetTimeRange(IEnumerable<TraceSignal> signals)
        {
            // Starts from Interval.Identity and joins the time range of every signal's buffer.
            var dRange = Interval.Identity();
            foreach (var sig in signals)
            {
                dRange = Interval.Union(sig.Buffer.GetTimeRange(-1), dRange);
            }

            return dRange;
        }

        private void ApplyConfigChanges(TraceRec trClone)
        {
            // Replaces the record with the edited copy inside the common apply steps.
            ApplyConfigChanges(() =>
            {
                _trRecord = trClone;
            });
        }

        private void ApplyConfigChanges(Proc0 modifyRec)
        {
            // Changes are not applied when the object cannot be modified.
            if (GetTraceObject(true) == null)
                return;

            bool bMicroSecondsBefore = _trRecord.MicroSeconds;

            // A view equal to the configuration before the change is reset afterwards, so it
            // follows the new configuration; a view changed by the user stays.
            bool bEqualToConfig = _trRecord.ViewSettingsEqualToConfig();

            modifyRec();

            bool bMicroSecondsAfter = _trRecord.MicroSeconds;

            if (bEqualToConfig)
            {
                _trRecord.ResetViewSettings();
            }

            _trRecord.RefillDiagramSettings();
            // Time resolution is set from the new record.
            _trRecord.SetTimeResolution(_trRecord.MicroSeconds);

            // on time format switch convert status signals
            if (bMicroSecondsBefore != bMicroSecondsAfter)
            {
                var St = _trRecord.Status;
                if (bMicroSecondsAfter)
                {
                    var htBefore = St.alTriggerTimeStampHistory;
                    var htAfter = new List<ulong>();
                    if (htBefore != null)
                    {
                        foreach (var before in htBefore)
                        {
                            htAfter.Add(MillisToMicros(before));
                        }
                    }
                    St.alTriggerTimeStampHistory = htAfter;
                    St.ulTraceStartTimeStamp = MillisToMicros(St.ulTraceStartTimeStamp);
                    St.ulTriggerTimeStamp = MillisToMicros(St.ulTriggerTimeStamp);
                }
                else
                {
                    var htBefore = St.alTriggerTimeStampHistory;
                    var htAfter = new List<ulong>();
                    if (htBefore != null)
                    {
                        foreach (var before in htBefore)
                        {
                            htAfter.Add(MicrosToMillis(before));
                        }
                    }
                    St.alTriggerTimeStampHistory = htAfter;
                    St.ulTraceStartTimeStamp = MicrosToMillis(St.ulTraceStartTimeStamp);
                    St.ulTriggerTimeStamp = MicrosToMillis(St.ulTriggerTimeStamp);
                }
            }
            // Writes the new state to the object and refreshes the display.
            ModifyObject();
        }

        private static ulong MicrosToMillis(ulong ulMicros)
        {
            // Rounds half up: 1499 gives 1, 1500 gives 2.
            return (ulMicros + 500) / 1000;
        }

        private static ulong MillisToMicros(ulong ulMillis)
        {
            // Multiplies by 1000, so 3 ms gives 3000 µs.
            return ulMillis * 1000;
        }

        public void SaveTrace(string stFileName)
        {
            // Writes to a temporary file first and replaces the target only after a successful
            // save.
            string stTmpFileName = APEnvironment.Engine.TemporaryFileService.GetTempFile(Guid.NewGuid().ToString());

            bool bSaved;
            using (var stream = AuthFile.Open(stTmpFileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                string stExt = Path.GetExtension(stFileName);
                // The extension is compared exactly: ".txt" gives text, ".csv" gives CSV, anything
                // else XML.
                if (stExt == ".txt")
                {
                    bSaved = SaveASCIITraceValues(stream);
                }
                else if (stExt == ".csv")
                {
                    bSaved = SaveTraceCSV(stream);
                }
                else
                {
                    bSaved = SaveTraceXML(stream);
                }

            }

            // Overwrite an existing FileSystem; Otherwise abort!
            if (bSaved)
            {
                // The existing file is deleted before the temporary one is moved into its place.
                AuthFile.Delete(stFileName);
                AuthFile.Move(stTmpFileName, stFileName);
            }
            else
            {
                AuthFile.Delete(stTmpFileName);
            }
        }

        private bool SaveTraceCSV(Stream output)
        {
            // Device traces take the application name from the record, others from the trace
            // object.
            string stAppName = IsDeviceTrace()
                               ? Record.Record.stApplicationName
                               : Helper.GetApplicationName(m_metaObject);

            using (var stream = new StreamWriter(output, Encoding.ASCII))
            {
                string stError = WriteCSV.SaveDummyConfigWithValues(
                    stream,
                    stAppName,
                    GetPacketName(),
                    Record,
                    DetermineType);

                // A non-empty error text from the writer shows a message and reports failure,
                // which keeps the target file unchanged.
                if (stError != "")
                {
                    string sMsg = string.Format(Strings.Err_Creating_TraceCSV_1, stError);
                    APEnvironment.Engine.MessageService.Error(sMsg);
                    return false;
                }
            }

            return true;
        }

        public void ExportSymbolicTraceConfig(string stFileName)
        {
            // Same name rule and temp-file scheme as SaveTraceCSV, writing the symbolic
            // configuration instead.
            string stAppName = IsDeviceTrace()
                               ? Record.Record.stApplicationName
                               : Helper.GetApplicationName(m_metaObject);
            bool bFail = false;
            // The temporary file is deleted on failure; on success it replaces the target.
            var stTmpName = Path.GetTempFileName();
            using (var stream = AuthFile.OpenWrite(stTmpName))
            using (var stream2 = new StreamWriter(stream, Encoding.ASCII))
            {
                string stError = WriteCSV.SaveSymbolicConfig(
                    stream2,
                    stAppName,
                    GetPacketName(),
                    Record,
                    DetermineType);

                if (stError != "")
                {
                    string sMsg = string.Format(Strings.Err_Creating_Symbolic_TraceCfg_1, stError);
                    APEnvironment.Engine.MessageService.Error(sMsg);
                    bFail = true;
                }
            }
            if (bFail)
            {
                // Error already shown in message
                AuthFile.Delete(stTmpName);
            }
            else
            {
                AuthFile.Delete(stFileName);
                AuthFile.Move(stTmpName, stFileName);
            }
        }

        private Pair<IType, string> DetermineType(string stVarName)
        {
            string stError;
            // Pairs the variable's type with an error text, empty on success.
            return Fun.Pair(DetermineTypeS(m_metaObject, stVarName, out stError), stError);
        }

        /// <summary>
        /// Determines the type of a given variable
        /// </summary>
        /// <returns>null if the variable couldn't be found, else variable type</returns>
        private static IType DetermineTypeS(IMetaObject moTrace, string stVarName, out string stError)
        {
            // determine variable with help of given name
            ParamLoc loc = ParamLoc.Parse(stVarName);
            // Names that parse as parameter locations are rejected.
            if (loc != null)
            {
                stError = Strings.Err_Param_In_Symbolic_TraceCfg;
                return null;
            }
            //get variable via name
            IType tTraceVar;
            // Other names must be trace variables of the object; otherwise null with an error text
            // is returned.
            if (!ConfH.IsTraceVariable(moTrace, stVarName,
                    true,
                    out tTraceVar, out stError))
            {
                // Could not determine variable
                return null;
            }
            System.Diagnostics.Debug.Assert(tTraceVar != null);
            stError = "";
            return tTraceVar;
        }

        #endregion

        /// <summary>
        /// Stores the splitter position and re-enables the cursor timer
        /// </summary>
        private void OnSplitterMoved(Object sender, SplitterEventArgs e)
        {
            // The position is stored per trace object and restored by OnLoad.
            UserProjectOptions.SetSplitterPosition(ObjectGuid, _splitter.SplitPosition);

            // Re-enable cursor timer in case the user moves the splitter 
            // into FPlot area (see bug #29874).
            m_tCursorTimer.Enabled = GetNumFCursors() != 0;
        }

        private void OnSplitterMoving(Object sender, SplitterEventArgs e)
        {
            // The cursor timer is paused while the splitter moves.
            m_tCursorTimer.Enabled = false;
        }

        /// <summary>
        /// <see cref="ContextMenuStrip.Opening"/>
        /// </summary>
        private void contextMenuSignalPane_Opening(object sender, CancelEventArgs e)
        {
            // Enables menu entries from the current selection: delete and add are off for device
            // traces, clipboard entries follow the pane's abilities.
            var var = m_signalPane.GetSelectedSignal();
            bool devTrace = IsDeviceTrace();
            _tsmiConfiguration.Enabled = true;
            _tsmiDeleteVariable.Enabled = var != null && !devTrace;
            _tsmiAddVariable.Enabled = !devTrace;
            _tsmiCutVariable.Enabled = CanCut;
            _tsmiCopyVariable.Enabled = CanCopy;
            _tsmiPasteVariable.Enabled = CanPaste;
            _tsmiShowHideVariable.Checked = var != null && var.Visible;
            // A visible signal can be hidden only when more than one signal is visible, so at
            // least one stays visible.
            _tsmiShowHideVariable.Enabled = var != null && (!var.Visible || Record.VisibleVariablesCount > 1);
            _tsmiAppearance.Enabled = var != null;
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiAddVariable_Click(object sender, EventArgs e)
        {
            // Adds a variable through the configuration dialog.
            AddVariable();
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiCutVariable_Click(object sender, EventArgs e)
        {
            Cut();
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiCopyVariable_Click(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiPasteVariable_Click(object sender, EventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// Delete the selected variable from the trace. If the variable is also first in one or more diagrams
        /// then the complete diagram entry is removed and ViewSettings will be refilled.
        /// If the variable is only shown on an second (or higher) position in one or more diagrams then the
        /// variable will be removed from the diagram(s).
        /// </summary>
        /// <param name="sender"></param>
        private void tsmiDeleteVariable_Click(object sender, EventArgs e)
        {
            // Device traces keep their variables.
            if (IsDeviceTrace())
                return;

            DeleteVariable();
        }

        private void DeleteVariable()
        {
            // Nothing happens when no signal is selected.
            var ts = m_signalPane.RemoveSelectedSignal();

            if (ts == null)
                return;

            StopPeriodicRefresh();

            // Removing a variable changes the record, so the online session ends first.
            Logout();
            Record.Signals.Remove(ts);
            // Diagrams are only edited when they mirror the variables.
            if (Record.Record.Diagrams.CompatibilityOption == DiagramCompatibilityOption.DoDiagramsMatchVariables)
            {
                // Delete diagram, if it only contains the given ts
                var primaryDiags =
                    new List<ITraceDiagram>(Record.Record.Diagrams.Where(diag =>
                        diag.Variables.Count == 1 &&
                        diag.Variables[0].RelatedVariableIdentification == ts.guid));
                foreach (var diag in primaryDiags)
                {
                    // Don't delete the last diagram (please view CreateConfigurationFromEmpty)
                    if (Record.Record.Diagrams.Count() > 1)
                        Record.Record.Diagrams.Remove(diag);
                }

                // remove variable references from all other diagrams (not primary diagram)
                foreach (var diag in Record.Record.Diagrams)
                {
                    // Remaining diagrams lose every reference to the removed variable.
                    var secondaryVars =
                        new List<ITraceDiagramVariable>(
                            diag.Variables.Where(var => var.RelatedVariableIdentification == ts.guid));
                    foreach (var var in secondaryVars)
                        diag.Variables.Remove(var);
                }
            }

            // Diagram settings are rebuilt after the removal.
            Record.RefillDiagramSettings();

            // The changed record is written to the object when it can be modified.
            var trObj = GetTraceObject(true);
            if (trObj != null)
            {            
                trObj.Record = Record.Record;
                ConfigChanged();
            }
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiShowHideVariable_Click(object sender, EventArgs e)
        {
            var var = m_signalPane.GetSelectedSignal();
            if (var != null)
            {
                // Visibility changes only when the object can be modified.
                if (GetTraceObject(true) == null)                    
                    return;
                
                var.Visible = !var.Visible;
                // The pane is refilled so the checkmark and curves reflect the change.
                m_signalPane.Refill(
                    m_gdObj,
                    Record,
                    GetCursorsDrawInfo,
                    GetNumFCursors() != 0,
                    Manager != null);

                // Writes visibility to the object.
                ModifyObject();
            }
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiAppearance_Click(object sender, EventArgs e)
        {
            // Appearance editing needs a selected signal.
            if (m_signalPane.GetSelectedSignal() != null)
                OpenConfiguration(EditAction.EditAppearance);
        }

        /// <summary>
        /// <see cref="ToolStripMenuItem.Click"/>
        /// </summary>
        private void tsmiConfiguration_Click(object sender, EventArgs e)
        {
            OpenConfiguration(EditAction.None);
        }

        /// <summary>
        /// returns the number of cursors
        /// </summary>
        public int GetNumFCursors()
        {
            // Number of cursors in the plotter.
            return m_plotter.FCursors.Count;
        }

        /// <summary>
        /// adds a new cursor
        /// </summary>
        public void AddFCursor()
        {
            // Uses the last right-click position when a context menu is open, otherwise the
            // plotter's default position.
            if (m_currRightMouseClickXCoord != -1)
            {
                m_plotter.AddFCursor(m_currRightMouseClickXCoord);
            }
            else
                m_plotter.AddFCursor();
        }

        private void OnFCursorsChanged(Object sender, EventArgsFCursor e)
        {
            // Timer and cursor columns change only when the count goes to zero or up from zero.
            if (e.NumNow == 0)
            {
                m_tCursorTimer.Enabled = false;
                m_signalPane.Refill(
                    m_gdObj,
                    Record,
                    GetCursorsDrawInfo,
                    false,
                    Manager != null);
            }
            else if (e.NumBefore == 0)
            {
                m_tCursorTimer.Enabled = true;
                m_signalPane.Refill(
                    m_gdObj,
                    Record,
                    GetCursorsDrawInfo,
                    true,
                    Manager != null);
            }
        }
        /// <summary>
        /// removes all cursors
        /// </summary>
        public void RemoveFCursors()
        {
            // Removes from a copy, because removing changes the plotter's list.
            var fcsCopy = new List<FCursor>(m_plotter.FCursors);
            foreach (var fc in fcsCopy)
            {
                m_plotter.RemoveFCursor(fc);
            }
        }

        public IList<FCursor> FCursors
        {
            get { return m_plotter.FCursors; }
        }

        public void Stretch()
        {
            m_plotter.StretchTime();
        }

        public void Compress()
        {
            m_plotter.CompressTime();
        }

        public bool CanStretch()
        {
            return m_plotter.CanStretchTime();
        }

        public bool CanCompress()
        {
            return m_plotter.CanCompressTime();
        }
        
        /// <summary>
        /// return value under first cursor TraceVariable is closest item
        /// under first and second cursor
        /// </summary>
        public string GetFCursorValue(ITraceVariable tv)
        {
            // Matches by guid; an unknown variable gives an empty string.
            foreach (var ts in Record.Signals)
            {
                if (ts.guid == tv.guid)
                {
                    return GetFCursorValueString(ts);
                }
            }
            return "";
        }

        private string GetFCursorValueString(TraceSignal ts)
        {
            // Text is the first value, or "first/second/Δdiff" with two cursors and samples.
            var tb = ts.Buffer;
            var cursors = GetCursorsSorted();
            if (cursors.first == null)
                return "";

            TraceSample? sa1 = null;
            TraceSample? sa2 = null;

            // With two cursors both are looked up, else only the first.
            if (cursors.first != null && cursors.second != null)
            {
                sa1 = FindPrevSampleByTime(tb, cursors.first.GetXValue());
                sa2 = FindPrevSampleByTime(tb, cursors.second.GetXValue());
            }
            else
            {
                sa1 = FindPrevSampleByTime(tb, cursors.first.GetXValue());
            }

            // If only the second cursor has a sample, it becomes the single value.
            if (sa2 != null && sa1 == null)
            {
                sa1 = sa2;
                sa2 = null;
            }

            var sb = new StringBuilder();
            var tc = ts.Variable.tmiVariableInfo.tcTypeClass;

            if (sa1 != null)
            {
                sb.Append(GetDisplayValueString(sa1.Value.Value, tc));
            }

            if (sa1 != null && sa2 != null)
            {
                sb.Append('/');
                sb.Append(GetDisplayValueString(sa2.Value.Value, tc));

                // The difference is added only when it is not empty.
                var df = GetDiffString(sa2.Value.Value, sa1.Value.Value, tc);
                if (df != null && df != string.Empty)
                {
                    sb.Append("/Δ");
                    sb.Append(df);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Finds the sample with the highest timespan not greater than the given time. Assume tb was created with fortyp = REAL.
        /// </summary>
        /// <param name="tb">Buffer to search</param>
        /// <param name="dTimeMicros">Search time in us</param>
        /// <returns>The sample that was found</returns>
        private static TraceSample? FindPrevSampleByTime(TraceBuffer tb, double dTimeMicros) =>
            tb.FindItem((ulong)Math.Floor(tb.MicroSeconds ? dTimeMicros : dTimeMicros / 1000),
                false, false);

        /// <summary>
        /// Like FindPrevSampleByTime, times are in microseconds and divided by 1000 for millisecond
        /// buffers, then floored: 2500.7 gives key 2 for milliseconds and 2500 for microseconds.
        /// </summary>
        private static TraceSample? FindClosestSampleByTime(TraceBuffer tb, double dTimeMicros) =>
            tb.FindClosestItem((ulong)Math.Floor(tb.MicroSeconds ? dTimeMicros : dTimeMicros / 1000));

        private static string GetDisplayValueString(double d, TypeClass tc)
        {
            // REAL values are formatted as float, others as double.
            return tc == TypeClass.REAL
                       ? CnfH.ValueToStrFree((float)d, FPTraitsFloat.Inst)
                       : CnfH.ValueToStrFree(d, FPTraitsDouble.Inst);
        }

        private static string GetDiffString(double d1, double d2, TypeClass tc)
        {
            // Difference d1 minus d2 in the same format as the values.
            return GetDisplayValueString(d1 - d2, tc);
        }

        public bool CanAutoFit
        {
            get { return m_plotter.CanAutoFit; }
        }

        public void AutoFit()
        {
            m_plotter.AutoFit();
        }

        private void m_llAddVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same as the menu entry.
            AddVariable();
        }

        private void m_llConfiguration_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenConfiguration(EditAction.None);
        }

        public void AddVariable()
        {
            // Device traces cannot add variables.
            if (!IsDeviceTrace())
                OpenConfiguration(EditAction.AddVariable);
        }

        /// <summary>
        /// Detaches variable-guid from a signal when additional occurance in the record are detected.
        /// (migration-support for variables-guids in a PlcLogicApplication)
        /// </summary>
        /// <param name="tr">TraceRecord which contains the signal (migration)</param>
        /// <param name="ts">Candidate signal which may contain a unambiguously guid.</param>
        private void UniquifyVariableGuid(TraceRec tr, TraceSignal ts)
        {
            // Gives the new signal a fresh guid if the record already holds one with its guid.
            System.Diagnostics.Debug.Assert(tr != null, "tr != null");
            System.Diagnostics.Debug.Assert(ts != null, "ts != null");
            
            // Detach relationships when GUID already exists
            if (tr.Signals.Any(tsInList => tsInList.guid == ts.guid))
                ts.guid = Guid.NewGuid();
        }

        private void OnSignalPaneAddSignalVariableRequested(object sender, EventArgsAddSignalVariable eventArgs)
        {
            int destIndex = eventArgs.Index;
            var variable = eventArgs.Variable;

            // The destination may equal the count, which appends at the end.
            if ((0 <= destIndex && destIndex <= Record.Signals.Count) && variable != null)
            {
                // Works on a copy that ApplyConfigChanges swaps in.
                TraceRec tr = new TraceRec(Record);
                TraceSignal ts = ConfH.CreateNewTraceSignal(variable, tr);

                // Dropped variables get a unique guid before insertion.
                UniquifyVariableGuid(tr, ts);

                tr.Signals.Insert(destIndex, ts);
                // Keeps diagrams in step with the new signal.
                InsertVariableIntoDiagram(tr, ts, destIndex);

                ApplyConfigChanges(tr);
            }
        }

        private void OnSignalPaneAddSignalRequested(object sender, EventArgsAddSignal eventArgs)
        {
            int destIndex = eventArgs.DestIndex;

            if (0 <= destIndex && destIndex <= Record.Signals.Count)
            {
                TraceRec tr = new TraceRec(Record);
                // Creates a signal for the expression, without the guid check used above.
                TraceSignal ts = ConfH.CreateNewTraceSignal(GetTraceObject(false), tr);
                ts.VariableName = eventArgs.Expression;
                
                tr.Signals.Insert(destIndex, ts);
                InsertVariableIntoDiagram(tr, ts, destIndex);

                ApplyConfigChanges(tr);
            }
        }

        private void OnSignalPaneAddSignalNodeRequested(object sender, EventArgsAddSignalNode eventArgs)
        {
            int destIndex = eventArgs.DestIndex;

            if (0 <= destIndex && destIndex <= Record.Signals.Count)
            {
                TraceRec tr = new TraceRec(Record);
                // The dropped signal is copied and gets a unique guid and color.
                TraceSignal ts = new TraceSignal(eventArgs.Signal, false);

                UniquifyVariableGuid(tr, ts);

                // The color is replaced by one not used in the record.
                ts.nGraphColor = ConfH.GetUniqueColor(tr, ts.nGraphColor).ToArgb();
                
                tr.Signals.Insert(destIndex, ts);
                InsertVariableIntoDiagram(tr, ts, destIndex);

                ApplyConfigChanges(tr);
            }
        }

        private void OnSignalPaneMoveSignalRequested(object sender, EventArgsMoveSignal eventArgs)
        {
            int srcIndex = eventArgs.SourceIndex;
            int destIndex = eventArgs.DestIndex;

            // Both indexes must lie in the signal list.
            if((0 <= srcIndex && srcIndex < Record.Signals.Count) && (0 <= destIndex && destIndex < Record.Signals.Count))
            {
                TraceRec tr = new TraceRec(Record);

                var ts = tr.Signals[srcIndex];

                // Moves the signal by removing and reinserting it.
                tr.Signals.RemoveAt(srcIndex);
                tr.Signals.Insert(destIndex, ts);

                // move variable to next diagram if possible and necessary
                if (tr.Record.Diagrams.CompatibilityOption == DiagramCompatibilityOption.DoDiagramsMatchVariables)
                {
                    // Only the first diagram holding the signal is moved.
                    int originDiagramIndex = FindFirstDiagramIndexWithVariable(tr, ts);

                    if (originDiagramIndex >= 0)    // only move the first referenced diagram
                    {
                        // Moving to the start targets index -1, otherwise the diagram of the
                        // previous variable.
                        int newDiagramIndex = (destIndex == 0) ? -1 : FindDiagramIndexOfPreviousVariable(tr.Record, destIndex);
                        // Removing the origin shifts later diagrams left, so the target drops by
                        // one: origin 0 and target 2 become 1, and the diagram is reinserted at 2.
                        if (originDiagramIndex < newDiagramIndex)
                            newDiagramIndex--;

                        // The check keeps the insertion index within the shortened list.
                        if ((newDiagramIndex >= -1) && (newDiagramIndex < tr.Record.Diagrams.Count - 1))     // Don't move the diagram acting after the last variable!
                        {
                            var diag = tr.Record.Diagrams[originDiagramIndex];
                            tr.Record.Diagrams.RemoveAt(originDiagramIndex);
                            tr.Record.Diagrams.Insert(newDiagramIndex + 1, diag);
                        }
                    }
                }

                ApplyConfigChanges(tr);
            }
        }

        private void InsertVariableIntoDiagram(TraceRec tr, TraceSignal ts, int idxDst)
        {
            // Only acts when diagrams mirror variables.
            System.Diagnostics.Debug.Assert(tr != null, "tr != null");
            System.Diagnostics.Debug.Assert(ts != null, "ts != null");
            
            if (tr.Record.Diagrams.CompatibilityOption == DiagramCompatibilityOption.DoDiagramsMatchVariables)
            {
                var record = tr.Record;
                // When every diagram holds one signal, the new signal gets its own diagram at the
                // same index.
                if (ImitatesMultichannel(tr))
                {
                    // insert as new diagram
                    var diag = record.Diagrams.CreateDiagram();
                    diag.Variables.Add(diag.Variables.CreateVar(ts.Variable));
                    
                    record.Diagrams.Insert(idxDst, diag);
                }
                else
                {
                    // Otherwise it joins the diagram of the previous variable, or a new diagram
                    // appended at the end when none is found.
                    int idxDiag = FindDiagramIndexOfPreviousVariable(record, idxDst);
                    // No variable found -> insert as new diagram
                    if (idxDiag < 0)
                    {
                        var diag = record.Diagrams.CreateDiagram();
                        diag.Variables.Add(diag.Variables.CreateVar(ts.Variable));

                        // Insert after neighbour if exist otherwise schedule a new diagram
                        record.Diagrams.Add(diag);
                    }
                    // only insert if it doesn't already exist in this diagram
                    else if(!record.Diagrams[idxDiag].Variables.Any(var => var.RelatedVariableIdentification == ts.Variable.guid))
                        record.Diagrams[idxDiag].Variables.Add(record.Diagrams[idxDiag].Variables.CreateVar(ts.Variable));
                }
                // Diagram settings are rebuilt after the change.
                tr.RefillDiagramSettings();
            }
        }

        private int FindFirstDiagramIndexWithVariable(TraceRec tr, TraceSignal ts)
        {
            // Returns the index of the first diagram whose signals include the signal, or -1.
            System.Diagnostics.Debug.Assert(tr != null, "tr != null");
            System.Diagnostics.Debug.Assert(ts != null, "ts != null");

            int retVal = 0;
            foreach (var diag in tr.Diagrams)
            {
                if (diag.Signals.FirstOrDefault(signal => signal.guid == ts.guid) != null)
                    return retVal;
                retVal++;
            }
            return -1;
        }

        private static int FindDiagramIndexOfPreviousVariable(ITraceRecord6 tr, int insertIndex)
        {
            System.Diagnostics.Debug.Assert(tr != null, "tr != null");

            // For index 0 the first diagram is used when any exists.
            if (insertIndex == 0)   // First variable was inserted -> all other vars have to be shifted.
            {
                if (tr.Diagrams.Any())
                    return 0;
                return -1;
            }

            // Uses the variable before the insertion point to find its diagram, or -1 if none
            // contains it.
            var previousVar = tr.VariableList[insertIndex - 1];

            var diag = tr.Diagrams.FirstOrDefault(d => d.Variables.Any(var => var.RelatedVariableIdentification == previousVar.guid));
            if (diag != null)
                return tr.Diagrams.IndexOf(diag);

            return -1;
        }

        private static bool ImitatesMultichannel(TraceRec tr)
        {
            // True only with more than one diagram, each holding at most one signal.
            System.Diagnostics.Debug.Assert(tr != null, "tr != null");

            if (tr.Diagrams.Count() <= 1)
                return false;
            foreach (var diag in tr.Diagrams)
            {
                if (diag.Signals.Count() > 1)
                    return false;
            }
            return true;
        }
    }
}
