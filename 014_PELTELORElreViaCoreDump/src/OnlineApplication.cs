/*
 * Presents a saved core dump file as an online application, so monitoring and call-stack views
 * read values from the file instead of a live device. Login opens the dump through CoreDumpReader
 * and sets application and operating state from the dump header. It then resolves the instance of
 * the top call stack entry, starts a 200 ms timer and raises the login and position events. Each
 * timer tick refreshes every registered monitoring expression from the dump. Commands that would
 * change or run the application throw CommandNotsupportedException or do nothing, and
 * CloseCoreDump ends the session.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CoreDump
{
	public class OnlineApplication :
		IOnlineApplication17,
		IOnlineApplication16,
		IOnlineApplication15,
		IOnlineApplication14,
		IOnlineApplication13,
		IOnlineApplication12,
		IOnlineApplication11,
		IOnlineApplication10,
		IOnlineApplication9,
		IOnlineApplication8,
		IOnlineApplication7,
		IOnlineApplication6,
		IOnlineApplication5,
		IOnlineApplication4,
		IOnlineApplication3,
		IOnlineApplication2,
		ICustomOnlineApplication,
		IOnlineApplication
	{
		/// <summary>
		/// Created by Login; members that read the dump (CallStack, CurrentPosition, the timer
		/// handler) expect Login to have run first.
		/// </summary>
		CoreDumpReader _coreDumpReader = null;
		IOnlineApplicationObject _oapplobj = null;
		/// <summary>
		/// Set at the start of Login even if opening the dump then fails; only CloseCoreDump clears
		/// it.
		/// </summary>
		bool _bLoggedIn = false;
		string _coreDumpFilePath = string.Empty;
		FakeOnlineDevice _onlineDevice = new FakeOnlineDevice();
		/// <summary>
		/// Filled in by Initialize from the language model manager's download ids for this
		/// application.
		/// </summary>
		Guid _guidCode = Guid.Empty;
		Guid _guidData = Guid.Empty;
		/// <summary>
		/// Remains Stop unless the dump header says the dump was taken while halted on a
		/// breakpoint.
		/// </summary>
		ApplicationState _appState = ApplicationState.Stop;
		/// <summary>
		/// Login adds the Exception flag to this when the dump was not taken at a breakpoint.
		/// </summary>
		OperatingState _opState = OperatingState.CoreDumpProject;
		/// <summary>
		/// Expressions polled on every timer tick; changed through AddMonitoringExpression and
		/// RemoveMonitoringExpression.
		/// </summary>
		LList<IMonitoringExpression> _monExpressions = new LList<IMonitoringExpression>();
		/// <summary>
		/// This is the Windows Forms timer, so Tick is raised on the thread running the message
		/// loop, not on a worker thread.
		/// </summary>
		Timer _timer = new Timer();
		/// <summary>
		/// Set together with the var ref by InitCurrentInstancePath; both stay at their initial
		/// values when there is no call stack or no location information.
		/// </summary>
		String _stInstancePath = string.Empty;
		IVarRef _varrefCurrentInstance = null;

		/// <summary>
		/// Only stores the path; the file is not opened until Login.
		/// </summary>
		internal OnlineApplication(string coreDumpFile)
		{
			this._coreDumpFilePath = coreDumpFile;
		}

		#region IOnlineApplication Members
		/// <summary>
		/// Must run before Login, because ApplicationGuid reads the application object stored here.
		/// The timer is configured here but only started by Login.
		/// </summary>
		public void Initialize(IOnlineApplicationObject oapplobj)
		{
			this._oapplobj = oapplobj;
			SystemInstances.LanguageModelMgr.GetDownloadIds(this._oapplobj.ApplicationGuid, out this._guidCode, out this._guidData);

			this._timer.Tick += new EventHandler(this.MonitoringSimulationThread);
			this._timer.Interval = 200; //200 milisec -> 5 calls per second
		}

		/// <summary>
		/// Runs once per tick, at 200 ms intervals, and copies a value from the dump into each
		/// usable expression.
		/// </summary>
		private void MonitoringSimulationThread(object sender, EventArgs e)
		{
			try
			{
				bool success;

				foreach (IMonitoringExpression monexp in _monExpressions)
				{
					// Expressions already in an error state are skipped, including those set to
					// UnknownInstance below, so such an expression is not read again unless its
					// state is changed elsewhere.
					if (monexp.State != VarRefState.BasedOnUnknownDataType && monexp.State != VarRefState.DoesNotExist
						&& monexp.State != VarRefState.UnknownInstance)
					{
						success = true;
						// Stack-relative references need the current stack frame set on them
						// before their value can be located in the dump.
						if (monexp.VarRef is IVarRef3)
						{
							success = (SystemInstances.OnlineMgr as IOnlineManager11).SetStackFrameInStackRelativeVarRef(this, monexp.VarRef as IVarRef3);
						}
						if (success)
						{
							monexp.RawValue = this._coreDumpReader.GetValueForMonitoringExpression(monexp);
						}
						else
						{
							// The frame could not be set, so the expression is flagged rather than
							// given a value.
							monexp.State = VarRefState.UnknownInstance;
						}
					}
				}
			}
			catch (Exception exp)
			{
				// An exception ends this tick's loop for the remaining expressions; the next tick
				// starts again from the first.
				String stMsg = exp.Message;
			}
		}

		/// <summary>
		/// The bTest argument is not used. On success the order is: set states, resolve instance
		/// path, start polling, then raise events, so handlers already see the final state.
		/// </summary>
		public bool Login(bool bTest)
		{
			bool success = false;

			this._bLoggedIn = true;
			try
			{
				// The reader is keyed by ApplicationGuid, which requires Initialize to have been
				// called.
				this._coreDumpReader = new CoreDumpReader(this._coreDumpFilePath, this.ApplicationGuid);
				success = this._coreDumpReader.LoadAllSections();
			}
			catch (Exception ex)
			{
				// Open or load errors are reported to the user and turned into a false result
				// rather than rethrown.
				SystemInstances.MessageService.Error(ex.Message, "OpenCoreDumpEx");
				success = false;
			}

			if (success)
			{
				ICoreDumpHeader header = this._coreDumpReader.GetHeader();
				// Example: a dump taken at a breakpoint gives BreakpointReached with
				// OperatingState CoreDumpProject; any other dump keeps Stop and gives
				// CoreDumpProject with the Exception flag.
				if (header.CreatedHaltingOnBreakpoint)
				{
					this._appState = ApplicationState.BreakpointReached;
				}
				else
				{
					this._opState |= OperatingState.Exception;
				}

				// Done before the events so that handlers can read CurrentInstancePath and
				// CurrentInstanceVarRef.
				InitCurrentInstancePath();

				this._timer.Start();
				if (this.AfterApplicationLogin != null)
				{
					OnlineEventArgs args = new OnlineEventArgs(this.ApplicationGuid);
					this.AfterApplicationLogin(this, args);
				}
				// The position event is raised only when the dump has a call stack, since
				// CurrentPosition is null otherwise.
				if (this.CurrentPositionChanged != null && this._coreDumpReader.HasCallstack())
				{
					this.CurrentPositionChanged(this, new OnlineEventArgs(this.ApplicationGuid));
				}
			}

			return success;
		}

		/// <summary>
		/// Looks up the data location of the top call stack entry (index 0) and keeps its instance
		/// path and var ref as the current instance.
		/// </summary>
		private void InitCurrentInstancePath()
		{
			LanguageModelUtilities.ILanguageModelUtilities2 luUtils = (LanguageModelUtilities.ILanguageModelUtilities2)Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(LanguageModelUtilities.ILanguageModelUtilities).FullName);

			// Without the utilities service the current instance stays unset.
			if (luUtils == null)
			{
				return;
			}

			if (!this._coreDumpReader.HasCallstack())
			{
				return;
			}

			if (this.CallStack.Length > 0)
			{
				ICallStackEntry entry = this.CallStack[0];
				IDataLocationInformation info = (luUtils.CompileUtils as LanguageModelUtilities.ICompileUtilities2).GetInformationForDataLocation(
					this.ApplicationGuid,
					entry.LocationPOU,
					entry.LocationInstance,
					true);


				if (info != null)
				{
					// An empty instance path leaves the current instance unchanged.
					if (info.InstancePath != string.Empty)
					{
						this._stInstancePath = info.InstancePath;
						this._varrefCurrentInstance = info.VarRef;
					}
				}

			}
		}

		/// <summary>
		/// Sessions end through CloseCoreDump rather than through Logout.
		/// </summary>
		public void Logout()
		{
			throw new CommandNotsupportedException();
		}

		/// <summary>
		/// Stops polling before closing the reader, so no tick reads a closed dump, then raises the
		/// logout event.
		/// </summary>
		internal void CloseCoreDump()
		{
			this._bLoggedIn = false;
			this._timer.Stop();
			if (this._coreDumpReader != null)
			{
				this._coreDumpReader.Close();
			}
			if (this.AfterApplicationLogout != null)
			{
				this.AfterApplicationLogout(this, new OnlineEventArgs(this.ApplicationGuid));
			}
		}

		public PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice
		{
			get
			{
				return this._onlineDevice;
			}
		}

		public void CreateAppOnDevice(string stParentObjectName)
		{
			return;
		}

		public Guid CodeId
		{
			get
			{
				return this._guidCode;
			}
		}

		public Guid DataId
		{
			get
			{
				return this._guidData;
			}
		}

		/// <summary>
		/// A fixed session id of 1 is reported.
		/// </summary>
		public int ApplicationSessionId
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// The callback argument is never passed on by this code; the returned result is already
		/// completed.
		/// </summary>
		public IAsyncResult BeginLogin(AsyncCallback callback, object state)
		{
			return new AlwaysCompletedAsyncResult(state);
		}

		public void EndLogin(IAsyncResult asyncResult) { }

		public IAsyncResult BeginLogout(AsyncCallback callback, object state)
		{
			return new AlwaysCompletedAsyncResult(state);
		}

		public void EndLogout(IAsyncResult asyncResult) { }

		public bool IsLoggedIn
		{
			get
			{
				return this._bLoggedIn;
			}
		}

		public void Download(bool bOnlineChange)
		{
			return;
		}

		public void StreamDownloadCommand(BinaryWriter writer)
		{
			return;
		}

		public IAsyncResult BeginDownload(AsyncCallback callback, object state, bool bOnlineChange)
		{
			return new AlwaysCompletedAsyncResult(state);
		}

		public void EndDownload(IAsyncResult asyncResult)
		{
			return;
		}

		/// <summary>
		/// Returns a new empty array on every call.
		/// </summary>
		public IOnlineVarRef[] PreparedVarRefs
		{
			get
			{
				IOnlineVarRef[] prepVarRef = new IOnlineVarRef[0];
				return prepVarRef;
			}
		}

		public void WriteVariables(IOnlineVarRef[] variables)
		{
			throw new CommandNotsupportedException();
		}

		public void ForceVariables(IOnlineVarRef[] variables)
		{
			throw new CommandNotsupportedException();
		}

		/// <summary>
		/// Nothing can be forced on a dump, so releasing always reports success.
		/// </summary>
		public bool ReleaseForceValues()
		{
			return true;
		}

		public void Start()
		{
			throw new CommandNotsupportedException();
		}

		public void Stop()
		{
			throw new CommandNotsupportedException();
		}

		public void SingleCycle()
		{
			throw new CommandNotsupportedException();
		}

		public void Reset(ResetOption option)
		{
			throw new CommandNotsupportedException();
		}

		public void SetPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
		{
			throw new CommandNotsupportedException();
		}

		public void ClearPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint)
		{
			throw new CommandNotsupportedException();
		}

		public void SetTemporaryBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks)
		{
			throw new CommandNotsupportedException();
		}

		public void SetNextStatement(IBreakpoint breakpoint, ICompiledPOU compiledPOU)
		{
			throw new CommandNotsupportedException();
		}

		public ApplicationState ApplicationState
		{
			get
			{
				return this._appState;
			}
		}

		public OperatingState OperatingState
		{
			get
			{
				return this._opState;
			}
		}

		/// <summary>
		/// Returns the POU location of the top call stack entry, or null when the dump has no call
		/// stack.
		/// </summary>
		public IDataLocation CurrentPosition
		{
			get
			{
				IDataLocation pos = null;
				if (this._coreDumpReader.HasCallstack())
				{
					ICallStackEntry entry = this.CallStack[0];
					pos = entry.LocationPOU;
				}
				return pos;
			}
		}

		public int CurrentHitCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Reads the callstack section from the reader on each call; returns an empty array when
		/// the dump has none.
		/// </summary>
		public ICallStackEntry[] CallStack
		{
			get
			{
				CallstackSection callstackSection = this._coreDumpReader.GetSection(TOC_TAGS.CALLSTACK) as CallstackSection;
				if (callstackSection != null)
				{
					return callstackSection.CallStackList;
				}
				return new ICallStackEntry[0];
			}
		}

		public string CurrentInstancePath
		{
			get
			{
				return this._stInstancePath;
			}
		}

		public IVarRef CurrentInstanceVarRef
		{
			get
			{
				return this._varrefCurrentInstance;
			}
		}

		/// <summary>
		/// Reads from the application object passed to Initialize.
		/// </summary>
		public Guid ApplicationGuid
		{
			get
			{
				return this._oapplobj.ApplicationGuid;
			}
		}

		internal Guid DeviceGuid
		{
			get
			{
				return this._oapplobj.DeviceGuid;
			}
		}

		public void AddMonitoringExpression(IMonitoringExpression monexp)
		{
			this._monExpressions.Add(monexp);
		}

		/// <summary>
		/// Also asks the reader, if one exists, to discard the stack data it holds for this
		/// expression.
		/// </summary>
		public void RemoveMonitoringExpression(IMonitoringExpression monexp)
		{
			this._monExpressions.Remove(monexp);
			if (this._coreDumpReader != null)
			{
				this._coreDumpReader.RemoveStackMonExp(monexp);
			}
		}

		public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath,
											 string[] tasks, HitCountCondition hitCountCondition, int nHitCount,
											 bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
		{
			throw new CommandNotsupportedException();
		}

		public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint,
													string stInstancePath,
													string[] tasks,
													HitCountCondition hitCountCondition, int nHitCount,
													string stCondition)
		{
			throw new CommandNotsupportedException();
		}

		public string FindIoVariableForDirectAddress(IAddressInfo addressInfo)
		{
			throw new CommandNotsupportedException();
		}

		public IApplicationContent ReadApplicationContent()
		{
			throw new CommandNotsupportedException();
		}

		public void AddFlowExpression(IMonitoringExpression monexp) { }

		public void RemoveFlowExpression(IMonitoringExpression monexp) { }

		public void SuspendFlowExpression(IMonitoringExpression monexp) { }

		public void ResumeFlowExpression(IMonitoringExpression monexp) { }

		/// <summary>
		/// Flow control is always reported as off, and the setter ignores the value.
		/// </summary>
		public bool FlowControlEnabled
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		#endregion
		#region IOnlineApplication2 Members

		public void StreamDownloadCommandForHexFile(BinaryWriter writer)
		{
			throw new CommandNotsupportedException();
		}

		public void DownloadNoGenerateCode(bool bOnlineChange)
		{ }
		#endregion
		#region IOnlineApplication3 Members

		public PELTELOR.ElreVia.Core.Online.IOnlineApplicationInfo ReadApplicationInfo()
		{
			throw new CommandNotsupportedException();
		}

		/// <summary>
		/// Both checks always report up to date.
		/// </summary>
		public void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate)
		{
			bBootProjectUpToDate = true;
			bArchiveUpToDate = true;
		}
		#endregion
		#region IOnlineApplication4 Members

		public void DownloadSystemApplication(string stLibraryId)
		{ }
		#endregion
		#region IOnlineApplication5 Members

		public IOnlineVarRef[] GetForcedVarRefs()
		{
			return new IOnlineVarRef[] { };
		}

		/// <summary>
		/// Reports a zero CRC and a zero length.
		/// </summary>
		public void GetPersistentInfo(out uint uiCRC, out uint uiLength)
		{
			uiCRC = 0;
			uiLength = 0;
		}
		#endregion
		#region IOnlineApplication6 Members

		public void ReinitAppOnDevice(string stParentAppName, bool bForceCreate)
		{ }
		#endregion
		#region IOnlineApplication9 Members

		public void CreateBootProject()
		{
			throw new CommandNotsupportedException();
		}
		#endregion
		#region events

		/// <summary>
		/// Of these events, only CurrentPositionChanged, AfterApplicationLogin and
		/// AfterApplicationLogout are raised in this class.
		/// </summary>
		public event CurrentPositionChangedEventHandler CurrentPositionChanged;
		public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;
		public event AfterApplicationLoginEventHandler AfterApplicationLogin;
		public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;
		public event AfterApplicationLogoutEventHandler AfterApplicationLogout;
		public event ApplicationStateChangedEventHandler ApplicationStateChanged;
		public event OperatingStateChangedEventHandler OperatingStateChanged;
		public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;
		public event DuringApplicationDownloadEventHandler DuringApplicationDownload;
		public event AfterApplicationDownloadEventHandler AfterApplicationDownload;
		public event EventHandler FlowControlEnabledChanged;
		public event BeforeMonitoringCycleStartingEventHandler BeforeMonitoringCycleStarting;
		public event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;
		public event BeforeApplicationResetEventHandler BeforeApplicationReset;
		public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;
		public event AfterApplicationResetEventHandler AfterApplicationReset;
		public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;
		public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;
		public event OnForcingVariablesEventHandler OnForcingVariables;
		public event OnWritingVariablesEventHandler OnWritingVariables;
		#endregion

		/// <summary>
		/// Gives internal callers the reader; it is null until Login has run.
		/// </summary>
		internal CoreDumpReader CoreDumpReader
		{
			get
			{
				return this._coreDumpReader;
			}
		}
	}
}
