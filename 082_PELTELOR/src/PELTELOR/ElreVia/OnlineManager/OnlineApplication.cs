/*
 * Represents one application on a device for the online layer. It holds the device connection, the
 * login and session state, the debug position and call stack, and it writes boot-project download
 * streams. Login gets a device, using a shared connect when the device supports it and otherwise a
 * newly created and connected one, then runs the target login. On any exception, Login drops the
 * device and clears the login flags before rethrowing. ReadApplicationContent and
 * ReadApplicationInfo connect only when the device is not yet connected, and disconnect afterwards
 * only in that case. Login, the two read methods and the stream-download methods throw
 * ObjectDisposedException once the instance is disposed.
 */
using System;
using System.Threading;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TaskConfig;

using System.Reflection;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PInvoke;
using System.IO;
using System.Threading.Tasks;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.CodeMeter;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineApplication :
        IOnlineApplication22 // ELREVIA v3.5 SP12
        , IOnlineApplication21 // ELREVIA v3.5 SP7
        , IOnlineApplication20
        , IOnlineApplication19
        , IOnlineApplication18
        , IOnlineApplication17
        , IOnlineApplication16
        , IOnlineApplication15
        , IOnlineApplication14
        , IOnlineApplication13
        , IOnlineApplication12
        , IOnlineApplication11
        , IOnlineApplication10
        , IOnlineApplication9
        , IOnlineApplication8
        , IOnlineApplication7
        , IOnlineApplication6
        , IOnlineApplication5
        , IOnlineApplication4
        , IOnlineApplication3
        , IOnlineApplication2
        , IOnlineApplication
        , IOnlineInstrumentationProvider
        , IDisposable
    {
        #region Private Fields

        private bool _triggerStartOnNextStatusUpdate;

        //Symbol encryption
        private const uint FEATURECODE_ENCRYPT = 0x10000;//Decryption is only a specialized case of symbol encryption

        private bool _bFlowValuesDefined;
        private bool _bFlowValuesRedefine;
        private bool _bFlowReentranceBreak;
        private System.UInt16 _flowvarid;
        private LDictionary<ushort, IMonitoringExpression> _dicflows = new LDictionary<ushort, IMonitoringExpression>();
        private LDictionary<ushort, bool> _dicdoreached = new LDictionary<ushort, bool>();
        private MonitoringHelper _monitoringHelper;
        private MonitoringHelper _flowHelper;
        private DateTime _monitoringTimeStamp;
        private DateTime _flowTimeStamp;
        private IAsyncResult _monitoringAsyncResult;
        private IAsyncResult _flowAsyncResult;
        /// <summary>
        /// Holds monitoring expressions that have not yet been handed to the monitoring helper.
        /// </summary>
        private LList<IMonitoringExpression> _pendingMonitoringExpressions = new LList<IMonitoringExpression>();
        private bool _bCycleIndependentMonitoringSupported;
        private bool _bIsCycleIndependentMonitoringInProgress;
        private bool _bBufferException;
        private bool _bInTimerElapsed;
        /// <summary>
        /// Together with _bInTimerElapsed, this tracks the monitoring timer callback.
        /// _nMonitoringIntervalTicks is only filled during Login, and only when the device
        /// implements IOnlineDevice15; otherwise it keeps its previous value, which is zero on a
        /// new instance.
        /// </summary>
        private long _nLastTimerElapsed;
        private long _nMonitoringIntervalTicks;
        private IAsyncResult _readStatusAsyncResult;
        private bool _bDisposed;

        #endregion Private Fields

        #region IOnlineApplication Implementation

        #region IOnlineApplication Properties

        /// <summary>
        /// Set lazily by Login and by the read methods, and reset to null in their exception
        /// handlers. OnlineDevice returns it without any check, while GetDevice refuses to return
        /// it when the application is not logged in.
        /// </summary>
        private IOnlineDevice _device = null;

        private bool _bLoggedIn;

        private bool _bLoginInProgress;

        private Guid _onlapplobjectguid = Guid.Empty;

        /// <summary>
        /// Zero means no session. Login rejects a call only when IsLoggedIn is true and this value
        /// is non-zero. The stream-download methods temporarily replace a zero with a fixed
        /// non-zero value and restore the saved value afterwards.
        /// </summary>
        private uint _dwSessionId;

        private Guid _guidCode;
        private Guid _guidData;
        private uint _dwPersistentCRC;
        private uint _dwPersistentLen;
        /// <summary>是由 CallbackHandler 用於儲存最後一次更變時 OnlineApplicationState 的標籤</summary>
        private uint _uiLastChangeOfAppState;
        private DateTime _dtLastStatusCallback;
        /// <summary>
        /// Created on the first Login with a 1000 ms interval and then reused. Login stops it when
        /// it is running, so a delayed logout that is still pending cannot tick during the new
        /// login.
        /// </summary>
        private System.Windows.Forms.Timer _delayedLogoutTimer;

        // logischer Applikationszustand
        private ApplicationState _appState = ApplicationState.None;
        // Operationszustand bei polling
        private OperatingState _opState = OperatingState.Idle;
        private DataLocation _dlCurrentPosition;
        private bool _bDoUpdateCurrentPositionAtRunState;
        private DataLocation _dlCurrentInstance;

        // Task Nr auf Ziele welchen sich die Breakpoints beziehen und
        // die Task Nr. auf die beim Polling zugegriffen wird.
        private int _nDebugTaskIndex;
        private int _nStatusTaskIndex;

        private int _nCurrentHitCount;

        private bool _bCallstackChanged;
        /// <summary>
        /// Login resets this to null. The CallStack getter copies it rather than exposing the list
        /// itself.
        /// </summary>
        private LList<ICallStackEntry> _alCallStack;
        private IVarRef _varrefInstance;
        private string _stInstancePath;

        private ICompiledPOU _cpouCurrent;
        private IBreakpoint _bpCurrent;

        private bool _bExecutionpointsRemainActive;
        #endregion IOnlineApplication Properties
        #region IOnlineApplication Methods

        public IOnlineVarRef CreateWatch(IVarRef varRef)
        {
            throw new NotImplementedException("CreateWatch: Will be implemented soon...");
        }

        #endregion IOnlineApplication Methods
        #endregion IOnlineApplication Implementation
        #region IOnlineApplication2 Implementation

        #region IOnlineApplication2 Properties

        public Guid ApplicationGuid
        {
            get { return _onlapplobjectguid; }
        }

        public IOnlineDevice OnlineDevice
        {
            get { return _device; }
        }

        public ApplicationState ApplicationState
        {
            get { return _appState; }
        }

        public OperatingState OperatingState
        {
            get { return _opState; }
        }

        public IDataLocation CurrentPosition
        {
            get { return _dlCurrentPosition; }
        }

        /// <summary>
        /// Returns a fresh array on every call, so callers can neither change nor observe later
        /// changes of the internal list. When no call stack is stored, or it is empty, an empty
        /// array is returned instead of null.
        /// </summary>
        public ICallStackEntry[] CallStack
        {
            get
            {
                if (_alCallStack == null || _alCallStack.Count == 0)
                {
                    return new ICallStackEntry[0];
                }
                else
                {
                    ICallStackEntry[] res = new ICallStackEntry[_alCallStack.Count];
                    _alCallStack.CopyTo(res);
                    return res;
                }
            }
        }

        public string CurrentInstancePath
        {
            get { return _stInstancePath; }
        }

        public IVarRef CurrentInstanceVarRef
        {
            get { return _varrefInstance; }
        }

        public int CurrentHitCount
        {
            get { return _nCurrentHitCount; }
        }

        public int StatusTaskIndex
        {
            get
            {
                return _nStatusTaskIndex;
            }
            set
            {
                _nStatusTaskIndex = value;
            }
        }

        /// <summary>Der Anwendung hat sich am Target angemeldet</summary>
        public bool IsLoggedIn
        {
            get { return _bLoggedIn; }
            set { _bLoggedIn = value; }
        }

        /// <summary>wird auf true gesetzt, wenn StartAsync, StopAsync oder SingleCycleAync ausgeführt wird.
        /// RefreshAsync setzt es wieder auf false. Der Default ist false.</summary>
        public bool ExecutionpointsRemainActive
        {
            get { return _bExecutionpointsRemainActive; }
            set { _bExecutionpointsRemainActive = value; }
        }

        #endregion IOnlineApplication2 Properties
        #region IOnlineApplication2 Methods

        /// <summary>
        /// Unlike the OnlineDevice property, this enforces that the application is logged in and
        /// throws ApplicationNotLoggedInException otherwise.
        /// </summary>
        public IOnlineDevice GetDevice()
        {
            if (IsLoggedIn == false)
            {
                throw new ApplicationNotLoggedInException("GetDevice is not allowed if application is not logged in");
            }
            return _device;
        }

        public IOnlineVarRef[] PreparedVarRefs
        {
            get { return APEnvironment.OnlineMgr.GetPreparedOnlineVarRefs(ApplicationGuid); }
        }

        #endregion IOnlineApplication2 Methods
        #endregion IOnlineApplication2 Implementation

        #region Other stuff

        /// <summary>
        /// Prefers the ApplicationName of an IOnlineApplicationObject2 over the plain object Name,
        /// and cuts the result to at most 59 characters. For example, a 70-character name yields
        /// its first 59 characters and a 20-character name is returned unchanged. This value is
        /// also written into the CRC file entries.
        /// </summary>
        internal string ApplicationName
        {
            get
            {
                string stName = string.Empty;
                if (OnlApplObject is IOnlineApplicationObject2)
                    stName = ((IOnlineApplicationObject2)OnlApplObject).ApplicationName;
                else
                    stName = OnlApplObject.Name;
                if (stName.Length > 59)
                    return stName.Substring(0, 59);
                else
                    return stName;
            }
        }

        /// <summary>
        /// Resolved anew from ApplicationGuid on every access, so callers that use it repeatedly
        /// repeat the lookup each time.
        /// </summary>
        internal IOnlineApplicationObject OnlApplObject
        {
            get
            {
                return GetOnlApplObjectFromGuid(ApplicationGuid);
            }
        }

        /// <summary>
        /// Returns null when the application object has no parent guid. Otherwise it reads the
        /// parent from the primary project and returns null if that object is not an
        /// IOnlineApplicationObject.
        /// </summary>
        internal IOnlineApplicationObject ParentApplication
        {
            get
            {
                if (OnlApplObject.ParentApplicationGuid == Guid.Empty) return null;
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, OnlApplObject.ParentApplicationGuid);
                return mo.Object as IOnlineApplicationObject;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no parent application, and otherwise applies the
        /// same name preference as ApplicationName but without truncation.
        /// </summary>
        internal string ParentApplicationName
        {
            get
            {
                string stName = string.Empty;
                if (ParentApplication != null)
                {
                    if (ParentApplication is IOnlineApplicationObject2)
                        stName = ((IOnlineApplicationObject2)ParentApplication).ApplicationName;
                    else
                        stName = ParentApplication.Name;
                }
                return stName;
            }
        }

        internal Guid DeviceGuid
        {
            get { return OnlApplObject.DeviceGuid; }
        }

        internal bool IsCycleIndependentMonitoringSupported
        {
            get { return _bCycleIndependentMonitoringSupported; }
        }

        internal bool IsCycleIndependentMonitoringInProgress
        {
            get { return _bIsCycleIndependentMonitoringInProgress; }
        }

        public Guid CodeId
        {
            get { return _guidCode; }
        }

        public Guid DataId
        {
            get { return _guidData; }
        }

        public void GetPersistentInfo(out uint uiCRC, out uint uiLength)
        {
            uiCRC = _dwPersistentCRC;
            uiLength = _dwPersistentLen;
        }

        /// <summary>
        /// Reinterprets the unsigned session id as a signed int without an overflow check, so for
        /// example 0x80000000 is returned as -2147483648.
        /// </summary>
        public int ApplicationSessionId
        {
            get { return unchecked((int)_dwSessionId); }
        }

        //  Bei Stacked Libraries kann es vorkommen, daß eine "Führungs-Applikation" existiert.
        //  Mit diesesr Eigenschaft wird überprüft, ob es sich bei der aktuellen Applikation
        //  um den Device-Object Applikation handelt.
        internal bool IsDeviceApplication
        {
            // Returns false when there is no primary project or the application guid is not an
            // object in it. Otherwise it tests only the stub's object type against
            // IDeviceApplication, without loading the full object.
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null) return false;
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, ApplicationGuid) == false) { return false; }
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, ApplicationGuid);
                return typeof(IDeviceApplication).IsAssignableFrom(mos.ObjectType);
            }
        }

        /// <summary>
        /// Returns false when there is no project, no such object, or an object that does not
        /// implement IApplicationObject9; only that interface carries the setting.
        /// </summary>
        internal bool StopParentAppsOnException
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null) return false;
                if (!APEnvironment.ObjectMgr.ExistsObject(project.Handle, ApplicationGuid)) { return false; }
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, ApplicationGuid);
                if (mo != null && mo.Object is IApplicationObject9)
                {
                    IApplicationObject9 appobj = (IApplicationObject9)mo.Object;
                    return appobj.StopParentAppsOnException;
                }
                return false;
            }
        }

        #endregion Other stuff

        /// <summary>
        /// Interface-Implementierung
        /// Anmelden an die Applikation
        /// </summary>
        /// <returns>true <=> erfolg, false <=> keine Verbindung</returns>
        public bool Login(bool bTest)
        {
            // The disposal and already-logged-in checks run before _bLoginInProgress is set, so a
            // rejected call leaves that flag untouched.
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            if (IsLoggedIn &&
                _dwSessionId != 0)
                throw new InvalidOperationException("Already logged in");

            //Avoid recursion                                
            _bLoginInProgress = true;
            if (_delayedLogoutTimer == null)
            {
                _delayedLogoutTimer = new System.Windows.Forms.Timer();
                _delayedLogoutTimer.Interval = 1000;
                _delayedLogoutTimer.Tick += new EventHandler(delayedLogoutTimer_Tick);
            }
            if (_delayedLogoutTimer.Enabled)
            {
                _delayedLogoutTimer.Stop();
            }

            // The application timer is started before any connection attempt, and the catch block
            // below does not stop it again.
            MonitoringTimerController.StartApplicationTimer(this);

            try
            {
                // A subscriber can veto the login by setting an exception on the event arguments;
                // it is thrown here and therefore goes through the cleanup in the catch block.
                if (BeforeApplicationLogin != null)
                {
                    OnlineCancelEventArgs be = new OnlineCancelEventArgs(ApplicationGuid);
                    BeforeApplicationLogin(this, be);
                    if (be.Exception != null)
                        throw be.Exception;
                }

                // A device that is already present is reused as it is. Otherwise a device that
                // supports shared connections is shared with this application, and any other
                // device is replaced by a freshly created instance that this application connects
                // itself.
                if (_device == null)
                {
                    _device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
                    if (_device is IOnlineDevice3)
                        ((IOnlineDevice3)_device).SharedConnect(this);
                    else
                    {
                        _device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
                        _device.Connect();
                    }
                }
                if (_device is IOnlineDevice15)
                {
                    _nMonitoringIntervalTicks = ((IOnlineDevice15)_device).MonitoringIntervalTicks;
                }
                // Cycle-independent monitoring support is determined once per login and cached for
                // the IsCycleIndependentMonitoringSupported property.
                _bCycleIndependentMonitoringSupported = ((OnlineDeviceFeatureSupportProvider.OnlineApplicationFeatureSupported(OnlineFeatureEnum.SendCycleIndependentMonitoringRequest, this)));

                ERROR ret = TryLogin();
                Debug.WriteLine(string.Format("Application logged in: {0}", System.Environment.TickCount));
                // NotSupported turns into an exception, which triggers the disconnect cleanup. Any
                // other non-success code returns false directly, so the catch block does not run,
                // the device stays assigned, and only the finally block resets _bLoginInProgress.
                switch (ret)
                {
                    case ERROR.NotSupported:
                        {
                            throw new NotSupportedException(Strings.ApplicationNotLoggedIn + " " + Strings.ErrNotSupported + "\r\n\r\n" + Strings.SeePlcLogPage);
                        }
                    case ERROR.SUCCESS:
                        break;
                    default:
                        return false;
                }

                IsLoggedIn = true;
                // The device logout handler is attached only after a successful login, so every
                // later path that drops the device must detach it again.
                _device.AfterDeviceLogout += OnAfterDeviceLogout;

                if (this.AfterApplicationLogin != null)
                {
                    OnlineEventArgs oea = new OnlineEventArgs(ApplicationGuid);
                    this.AfterApplicationLogin(this, oea);
                }

                // After a successful login the force list is reset and the old debug position and
                // call stack are discarded, so no values from a previous session remain visible.
                ResetForceList();

                _dlCurrentPosition = null;
                _alCallStack = null;
            }
            catch (Exception)
            {
                // Exception is bubbled up to caller, but we will no clean up so nothing eventually needs tp be disposed
                IOnlineDevice od = _device;
                _device = null;
                IsLoggedIn = false;
                FlowControlEnabled = false;
                if (od != null)
                {
                    od.AfterDeviceLogout -= OnAfterDeviceLogout;
                    if (od is IOnlineDevice3)
                        ((IOnlineDevice3)od).SharedDisconnect(this);
                    else
                        od.Disconnect();
                }
                throw;
            }
            finally
            {
                _bLoginInProgress = false;
            }
            return true;
        }

        public IAsyncResult BeginLogin(AsyncCallback callback, object state)
        {
            return null;
        }

        public void EndLogin(IAsyncResult asyncResult)
        {
        }

        public void Logout()
        {
            // Delegates to the overload with false as its argument.
            Logout(false);
        }

        public IAsyncResult BeginLogout(AsyncCallback callback, object state)
        {
            throw new NotImplementedException("Will be implemented soon...");
        }

        public void EndLogout(IAsyncResult asyncResult)
        {
        }

        #region Application Query/Download

        public IApplicationContent ReadApplicationContent()
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Records whether this call opened the connection, so that the disconnect after the
            // read affects only a connection this call created.
            bool bConnect = false;
            byte[] arrbytDevContent = null;

            IDeviceObject device = GetDeviceObjectFromGuid(DeviceGuid);
            if (device == null) return null;
            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            if (ts == null) return null;

            // Feature check is done my caller
            Version dv = GetRuntimeVersion();
            // Returns null for runtimes older than 3.5.0.0. Together with the missing device
            // object or missing target settings above, these are the three cases that end with
            // null before any connection is made.
            if (dv < new Version(3, 5, 0, 0)) return null; // Version 3.0 and 3.5 do not support the query

            try
            {
                if (this._device == null)
                {
                    _device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
                }

                if (_device.IsConnected == false)
                {
                    bConnect = true;
                    if (_device is IOnlineDevice3)
                        ((IOnlineDevice3)_device).SharedConnect(this);
                    else
                    {
                        _device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
                        _device.Connect();
                    }
                }
                // Any exception while connecting or reading falls into the catch block, which
                // drops the device and also clears IsLoggedIn, even if the application had been
                // logged in before this call.
                GetApplicationContent(out arrbytDevContent);
            }
            catch (Exception)
            {
                // Exception is bubbled up to caller, but we will no clean up so nothing eventually needs tp be disposed
                IOnlineDevice od = _device;
                _device = null;
                IsLoggedIn = false;
                FlowControlEnabled = false;
                if (od != null)
                {
                    od.AfterDeviceLogout -= OnAfterDeviceLogout;
                    if (od is IOnlineDevice3)
                        ((IOnlineDevice3)od).SharedDisconnect(this);
                    else
                        od.Disconnect();
                }
                throw;
            }

            // Disconnect only if we have connect
            if (bConnect == true)
            {
                if (_device is IOnlineDevice3)
                    ((IOnlineDevice3)_device).SharedDisconnect(this);
                else
                {
                    _device.Disconnect();
                }
            }

            // If there is no rcv buffer from device return null, if there is a buffer Construct the app content
            if (arrbytDevContent == null) return null;

            bool bMotorola = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(ts);
            bool bByteSupport = LocalTargetSettings.ByteSupport.GetBoolValue(ts);

            return APEnvironment.LanguageModelMgr.BuildApplicationContentFromUpload(arrbytDevContent, bMotorola, bByteSupport);
        }

        public IOnlineApplicationInfo ReadApplicationInfo()
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Works like ReadApplicationContent but needs no target settings or runtime-version
            // check, and returns the info object directly.
            bool bConnect = false;
            OnlineApplicationInfo appInfo = null;
            try
            {
                if (this._device == null)
                {
                    _device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
                }

                if (_device.IsConnected == false)
                {
                    bConnect = true;
                    if (_device is IOnlineDevice3)
                        ((IOnlineDevice3)_device).SharedConnect(this);
                    else
                    {
                        _device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
                        _device.Connect();
                    }
                }
                // appInfo is filled as an out parameter and may be null when the device reports
                // nothing.
                GetApplicationInfo(out appInfo);
            }
            catch (Exception)
            {
                // Exception is bubbled up to caller, but we will no clean up so nothing eventually needs tp be disposed
                IOnlineDevice od = _device;
                _device = null;
                IsLoggedIn = false;
                FlowControlEnabled = false;
                if (od != null)
                {
                    od.AfterDeviceLogout -= OnAfterDeviceLogout;
                    if (od is IOnlineDevice3)
                        ((IOnlineDevice3)od).SharedDisconnect(this);
                    else
                        od.Disconnect();
                }
                throw;
            }

            // Disconnect only if we have connect
            if (bConnect == true)
            {
                if (_device is IOnlineDevice3)
                    ((IOnlineDevice3)_device).SharedDisconnect(this);
                else
                {
                    _device.Disconnect();
                }
            }

            return appInfo;
        }

        public void StreamDownloadCommand(BinaryWriter writer)
        {
            StreamDownloadCommand(writer, false);
        }
        /// <summary>
        /// Fügt dem StreamWriter den aktuellen DownloadCommand für die Applikation
        /// hinzu.
        /// </summary>
        /// <param name="bSkipEvents">if true does not send Before/AfterOfflineBootapplication
        /// (used when order must be DLSsource, DLSapp, DLSenvelope)</param>
        /// <param name="writer"></param>
        internal void StreamDownloadCommand(BinaryWriter writer, bool bSkipEvents)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // When bSkipEvents is true, neither the before nor the after offline-boot event is
            // raised. Otherwise a before-event subscriber can cancel by supplying an exception.
            if (BeforeOfflineBootapplication != null && !bSkipEvents)
            {
                OnlineCancelEventArgs be = new OnlineCancelEventArgs(ApplicationGuid);
                BeforeOfflineBootapplication(this, be);
                if (be.Exception != null)
                    throw be.Exception;
            }

            IDeviceObject dev = GetDeviceObjectFromGuid(DeviceGuid);
            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);

            // A missing target settings entry means compact download is off, so the classic
            // boot-project path is taken.
            bool bCompactCode = false;
            if (ts != null)
                bCompactCode = LocalTargetSettings.CompactDownload.GetBoolValue(ts);

            string stFileName = null;

            if (bCompactCode)
            {
                // CompactCode Support
                bool bMotorola = (TargetByteOrder == TargetByteOrder.MotorolaByteOrder);
                IOnlineApplicationObject5 ioa5 = GetOnlApplObjectFromGuid(ApplicationGuid) as IOnlineApplicationObject5;
                CompactDownloadStream cs = new CompactDownloadStream(writer);

                try
                {
                    // The compact path always uses the full offline boot project info. If
                    // generation fails, the stream is marked as failed and a plain Exception
                    // carrying only the original message is thrown, so the original exception type
                    // is lost.
                    IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetOfflineBootProjectInfo(ApplicationGuid); // For CompactCode always create full info

                    cs.Generate(ioa5, dev.DeviceIdentification, bMotorola, dli);
                }
                catch (Exception e)
                {
                    cs.Error();
                    throw new Exception(e.Message);
                }
                cs = null;
            }
            else
            {
                // fs is non-null only when the writer's base stream is a FileStream. Only then is
                // a CRC file written, with the same path but a .crc extension; for example,
                // boot.app produces boot.crc.
                FileStream fs = writer.BaseStream as FileStream;
                // old non compact code
                DownloadCommand dlCmd = new DownloadCommand(this, false);

                uint dwSessionIdSave = _dwSessionId;
                // bug 2856: stream download works only session oriented
                if (_dwSessionId == 0)
                    _dwSessionId = 0x4711;

                // CreateBootProject is called with false here, while the hex-file variant passes
                // true.
                dlCmd.CreateBootProject(writer, false);

                // Restores the previous session id, including zero, so the temporary value never
                // outlives this call. An exception in CreateBootProject skips this restore.
                this._dwSessionId = dwSessionIdSave;

                // Ticket #359: generate crc file when by offline boot project
                if (fs != null)
                {
                    stFileName = fs.Name;
                    string stCrcFile = Path.ChangeExtension(fs.Name, ".crc");
                    GenerateCRCFile(stCrcFile, fs);
                }
                //fs.Flush(), fs.Close() done by the caller
            }

            // stFileName is still null when the compact path ran or the base stream was not a
            // file.
            if (AfterOfflineBootapplication != null && !bSkipEvents)
            {
                // filename field in OnlineEventArgs set only because it is needed in PackexitHandler!
                // file name argument cannot be null, when name is not available use empty string
                AfterOfflineBootapplication(this, new OnlineEventArgs2(ApplicationGuid,
                    OnlineEventCause.OfflineDownloadToFile, stFileName));
            }
        }

        /// <summary>
        /// Writes the boot project for a hex file with the same temporary session id handling as
        /// the classic stream path. It raises no events and writes no CRC file.
        /// </summary>
        public void StreamDownloadCommandForHexFile(BinaryWriter writer)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            DownloadCommand dlCmd = new DownloadCommand(this, false);

            uint dwSessionIdSave = _dwSessionId;

            if (_dwSessionId == 0)
                _dwSessionId = 0x4711;

            dlCmd.CreateBootProject(writer, true);

            this._dwSessionId = dwSessionIdSave;
        }

        //GEN CRC FILE
        internal void GenerateCRCStream(Stream input, Stream output)
        {
            // Reads the whole input from the start into memory, then computes a CRC32 in 256-byte
            // blocks and finishes with the remainder. For example, 600 bytes give two full blocks
            // of 512 bytes and an 88-byte remainder passed to CRC32Finish; a length that is a
            // multiple of 256 finishes with zero bytes.
            input.Position = 0;

            byte[] pMem = new byte[input.Length];
            input.Read(pMem, 0, (int)input.Length);

            byte[] arr = new byte[256];
            CRCSum pSum = new CRCSum();

            int precrc_OK = pMem.Length / 256;
            int rem_OK = pMem.Length - precrc_OK * 256;
            for (int i = 0; i < precrc_OK; i++)
            {
                System.Array.Copy(pMem, i * 256, arr, 0, 256);
                pSum.CRC32Update(arr, 256);
            }
            System.Array.Copy(pMem, precrc_OK * 256, arr, 0, rem_OK);
            uint ui_CrcSum = pSum.CRC32Finish(arr, rem_OK);

            // hier kommen die CRC-Datei Entries rein.
            BinaryWriter wr = new BinaryWriter(output);

            ComplexNodeWriter csw = new TaggedServiceWriter(
                10000,
                52565,
                TargetByteOrder
                , 0
                , 0
                , 0);

            // The first tag carries the checksum followed by the application name in ASCII, padded
            // with zero bytes to the alignment. The second tag carries the format version 1. Both
            // tags use the target byte order.
            DataTagWriter cdt = new DataTagWriter(3377, csw, TargetByteOrder, ContentAlignment.Align40);
            cdt.Write(ui_CrcSum);
            // bug 3877: file name with more than 32 chars truncated by the target
            cdt.Write(this.ApplicationName, System.Text.Encoding.ASCII);

            cdt.AlignWithFillByte((byte)0);
            cdt.WriteTo(wr);

            cdt = new DataTagWriter(3378, csw, TargetByteOrder, ContentAlignment.Align40);
            uint s_Crc_Version = 1;
            cdt.Write(s_Crc_Version);
            cdt.WriteTo(wr);

            wr.Flush();
            wr.BaseStream.Flush();
        }

        /// <summary>
        /// Uses the same CRC computation and entry layout as GenerateCRCStream, but reads from the
        /// given file stream and writes into a newly created file at stFilePath, which it closes at
        /// the end. The position of fs is left at the end of the read data.
        /// </summary>
        internal void GenerateCRCFile(string stFilePath, FileStream fs)
        {
            fs.Position = 0;

            byte[] pMem = new byte[fs.Length];
            fs.Read(pMem, 0, (int)fs.Length);

            byte[] arr = new byte[256];
            CRCSum pSum = new CRCSum();
            int precrc_OK = pMem.Length / 256;
            int rem_OK = pMem.Length - precrc_OK * 256;
            for (int i = 0; i < precrc_OK; i++)
            {
                System.Array.Copy(pMem, i * 256, arr, 0, 256);
                pSum.CRC32Update(arr, 256);
            }
            System.Array.Copy(pMem, precrc_OK * 256, arr, 0, rem_OK);
            uint ui_CrcSum = pSum.CRC32Finish(arr, rem_OK);

            Stream fOut = new AuthFileStream(stFilePath, System.IO.FileMode.Create);

            // hier kommen die CRC-Datei Entries rein.
            BinaryWriter wr = new BinaryWriter(fOut);

            ComplexNodeWriter csw = new TaggedServiceWriter(
                10000,
                52565,
                TargetByteOrder
                , 0
                , 0
                , 0);

            DataTagWriter dt = new DataTagWriter(3377, csw, TargetByteOrder, ContentAlignment.Align40);
            dt.Write(ui_CrcSum);

            // bug 3877: file name with more than 32 chars truncated by the target
            dt.Write(this.ApplicationName, System.Text.Encoding.ASCII);
            dt.AlignWithFillByte((byte)0);
            dt.WriteTo(wr);

            dt = new DataTagWriter(3378, csw, TargetByteOrder, ContentAlignment.Align40);
            uint s_Crc_Version = 1;
            dt.Write(s_Crc_Version);
            dt.WriteTo(wr);

            wr.Flush();
            wr.BaseStream.Flush();
            fOut.Close();
        }

        /// <summary>
        /// Defaults to little endian and reports Motorola byte order only when a compile context
        /// with a code generator exists and that generator says so. Before any code generation, it
        /// therefore reports little endian.
        /// </summary>
        internal TargetByteOrder TargetByteOrder
        {
            get
            {
                ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);
                TargetByteOrder b = TargetByteOrder.LittleEndian;
                if ((cc != null) && (cc.Codegenerator != null) && (cc.Codegenerator.MotorolaByteOrder == true))
                    b = TargetByteOrder.MotorolaByteOrder;
                return b;
            }
        }

        /// <summary>Generate Code&Boot of the System Application, simulates the commands Generate Code + Download.
        /// Throws GenerateCodeFailedException where caller must show open errors if failed.</summary>
        public void DownloadSystemApplication(string stLibraryId)
        {
            //Generate Code of the System Application
            if (APEnvironment.LanguageModelMgr.GenerateCodeForSystemApp(ApplicationGuid, stLibraryId) == false)
                throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);

            IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetDownloadInfo(ApplicationGuid, false, false);
            if (dli == null)
                throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);

            // Downloads using the precomputed download info as a full download, not an online
            // change.
            Download(false, dli, BootProjectTransferMode.BestTransferWithSHOnly);
        }

        /// <summary>
        /// Downloads the Application, does NOT generate code.
        /// Caller *must* check state of code generation and eventually cancel downloading!
        /// Used to perform obligatory generate only when file not generated yet (ST 24141).
        /// </summary>
        public void DownloadNoGenerateCode(bool bOnlineChange)
        {
            // Same as Download(bool) but with code generation disabled, so the caller is
            // responsible for having generated code.
            Download(bOnlineChange, false, BootProjectTransferMode.BestTransferWithSHOnly);
        }

        /// <summary>
        /// Downloads the Application, generates code and works for software- and hardwareobjects.
        /// </summary>
        /// <param name="bOnlineChange">True: DoOnlineChange, False: Download</param>
        public void Download(bool bOnlineChange)
        {
            // Both public Download overloads delegate to the three-argument variant with code
            // generation enabled. This one uses the default transfer mode, and the next one lets
            // the caller choose the mode.
            Download(bOnlineChange, true, BootProjectTransferMode.BestTransferWithSHOnly);
        }

        /// <summary>
        /// Downloads the Application, generates code and sets the user's selected boot project transfer mode.
        /// </summary>
        /// <param name="bOnlineChange">True: DoOnlineChange, False: Download</param>
        public void Download(bool bOnlineChange, BootProjectTransferMode transferMode)
        {
            Download(bOnlineChange, true, transferMode);
        }

        /// <summary>
        /// Downloads the Application, generates code if requested.
        /// </summary>
        /// <param name="bOnlineChange">True: DoOnlineChange, False: Download</param>
        public void DownloadEncrypted(bool bOnlineChange, bool bGenerateCode, uint uiFirmCode, uint uiProductCode)
        {
            Download(bOnlineChange, bGenerateCode, BootProjectTransferMode.BestTransferWithSHOnly);
        }


        internal static EncryptionInfo EncryptDownloadCode(IDownloadInfo dli, uint uiFirmCode, uint uiProductCode)
        {
            //Check for existence of symbol encryption key
            using (CodeMeterDongle dcm = CodeMeterDongle.FindByFeatureCode(99, uiFirmCode, FEATURECODE_ENCRYPT, false, false))
            {
                //Generate a random function key            
                RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                byte[] arrRandomHashKey = new byte[16];
                byte[] arrRandomCodeKey = new byte[16];
                rnd.GetBytes(arrRandomHashKey);
                rnd.GetBytes(arrRandomCodeKey);
                byte[] arrOldestKey = new byte[4];
                rnd.GetBytes(arrOldestKey);
                // Masks the random value to 31 bits so it is always non-negative as a signed int;
                // for example, 0xFFFFFFFF becomes 0x7FFFFFFF.
                uint uiOldestKey = BitConverter.ToUInt32(arrOldestKey, 0) & 0x7FFFFFFF;

                uint uiUnitCounter;
                // Only the random hash key is encrypted by the dongle. The code key is passed on
                // unencrypted together with the resulting unit counter.
                byte[] hash_chksum_text1 = dcm.EncryptSim(arrRandomHashKey, uiFirmCode, uiProductCode, uiOldestKey, out uiUnitCounter);

                return new EncryptionInfo(uiFirmCode, uiProductCode, uiUnitCounter, uiOldestKey, hash_chksum_text1, arrRandomHashKey, arrRandomCodeKey);
            }
        }

        #endregion Application Query/Download

        /// <summary>Return the DeviceObject of the given guid.</summary>
        /// <param name="guidDeviceObject">Guid of the DeviceObject</param>
        /// <returns>DeviceObject</returns>
        internal static IDeviceObject GetDeviceObjectFromGuid(Guid guidDeviceObject)
        {
            // Reads from the primary project. It throws ArgumentException both when no object
            // exists for the guid and when the object is not an IDeviceObject, and the second
            // message names the actual type.
            int iProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(iProjHandle, guidDeviceObject);
            // metaobj is read-only, but guaranteed to be not null
            if (metaobj == null)
            { throw new ArgumentException("Not a valid object id", "DeviceId"); }   // should never happen
            IDeviceObject were = metaobj.Object as IDeviceObject;
            if (were == null)
            { throw new ArgumentException(string.Format(
                "DeviceId must be a valid id for an IDeviceObject (instead of a {0})!",
                    metaobj.Object.GetType().FullName)); }
            return were;
        }

        private bool _bFlowControlEnabled;
    }

}
