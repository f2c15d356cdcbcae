/*
 * Keeps an online application's state in step with its device. A shared monitoring timer drives
 * TimerElapsed, which is throttled to the monitoring interval. Each pass reads the force list when
 * it is unknown, starts an asynchronous status read, reads monitoring values and, outside
 * breakpoints, flow values. ReadStatusCallback decodes the reply into application state, operating
 * state, execution position and breakpoint data, and may call ReadCallStack, whose result
 * CompareCallstack checks against the previous stack. Events are raised only in the callback's
 * finally block, by comparing against values captured before parsing. Force list replies fill the
 * monitoring helper's ForceList, and that list then sets the watch list's Forced flags.
 */
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.OnlineManager {
	public partial class OnlineApplication :
		IDisposable,
		IOnlineApplication22,
		IOnlineApplication21,
		IOnlineApplication20,
		IOnlineApplication19,
		IOnlineApplication18,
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
		IOnlineApplication,
		IOnlineInstrumentationProvider {
		/// <summary>
		/// Reads top-level reply tags until tag 65407 is met. Each tag 129 goes to
		/// ReadForceListItems, whose return value decides whether the watch-list flags are
		/// recomputed. The flag defaults to true, so the flags are still recomputed when no tag 129
		/// arrives.
		/// </summary>
		private void ReadForceList(IServiceReader reader) {
			bool bResetWatchListFlags = true;
			try {
				foreach(IServiceTagReader tr in reader) {
					if(tr.TagId == 65407)
						break;
					if(tr.TagId == 129)
						bResetWatchListFlags = ReadForceListItems(tr);
				}
			}
			catch(Exception e) {
				Debug.WriteLine(e);
			}
			// Runs even after a parsing exception. Each watch expression is marked forced exactly
			// when the force list holds an item at its address.
			if(bResetWatchListFlags) {
				foreach(IMonitoringExpression elem in _monitoringHelper.WatchList.GetExpressions()) {
					if(_monitoringHelper.ForceList.GetForceItem(elem.VarRef.AddressInfo) != null)
						elem.Forced = true;
					else
						elem.Forced = false;
				}
			}
		}
		/// <summary>
		/// Completion handler for an asynchronous force-list service. The reader is closed in
		/// finally even when parsing fails. Only NullReferenceException and OnlineManagerException
		/// are caught here.
		/// </summary>
		private void ReadForceListCallback(IAsyncResult asyncres) {
			IServiceReader sr = null;
			try {
				sr = OnlineDevice.EndExecuteService(asyncres);
				ReadForceList(sr);
			}
			catch(System.NullReferenceException nrex) {
				Debug.WriteLine(nrex);
			}
			catch(OnlineManagerException e) {
				Debug.WriteLine(e);
			}
			finally {
				if(sr != null)
					sr.Close();
			}
		}
		/// <summary>
		/// Parses the children of one tag 129. Tag 1 holds a result code, tag 17 a plain addressed
		/// item, tag 24 a property-addressed item and tag 32 a named property item. Returns true
		/// when the last result code read was Ok. Otherwise it issues another ReadForceList call
		/// with the list's Counter and returns false, so the caller leaves the watch flags alone.
		/// </summary>
		private bool ReadForceListItems(IServiceTagReader tagResult) {
			ERROR res = ERROR.Ok;
			// Set by a tag 24 entry whose first field is nonzero. The next tag 17 entry is then
			// read but not added, so that item exists only as the tag 24 entry.
			bool bPropAddressInfoIndicator = false;
			foreach(IServiceTagReader tr in tagResult) {
				if(tr.TagId == 1) {
					res = (ERROR)tr.ReadUShort();
					// Only Failed and Parameter end parsing at once with true. Any other code is
					// kept in res and decides the result after the loop.
					if(res != ERROR.Failed && res != ERROR.Parameter)
						continue;
					return true;
				}
				if(tr.TagId == 17) {
					int area = tr.ReadUShort();
					int offset = tr.ReadInt();
					int size = tr.ReadUShort();
					byte[] b = tr.ReadBytes(size);
					if(bPropAddressInfoIndicator) {
						bPropAddressInfoIndicator = false;
						continue;
					}
					AbsoluteAddressInfo adressInfo;
					// A size of 0 means a bit address whose offset counts bits. For example,
					// offset 19 gives byte 2, bit 3, size 0. Any other size keeps the byte offset
					// with bit field 255.
					if(size == 0)
						adressInfo = new AbsoluteAddressInfo(area, (int)(offset / 8), (byte)(offset % 8), 0);
					else
						adressInfo = new AbsoluteAddressInfo(area, offset, 255, size);
					ForceItem newForceItem = new ForceItem(adressInfo, null, b);
					_monitoringHelper.ForceList.AddForceItem(newForceItem);
				}
				else if(tr.TagId == 24) {
					// Must be read first: it arms the skip of the following tag 17 entry.
					bPropAddressInfoIndicator = tr.ReadUShort() != 0;
					int area = tr.ReadUShort();
					int offset = tr.ReadInt();
					int sizeAbs = tr.ReadUShort();
					byte sizeProp = tr.ReadByte();
					// This byte is read only to advance past it. Just one byte of force data
					// follows.
					tr.ReadByte();
					byte[] b = tr.ReadBytes(1);
					ForceItem newForceItem = new ForceItem(new AbsoluteAddressInfo(area, offset, sizeProp, sizeAbs), null, b);
					_monitoringHelper.ForceList.AddForceItem(newForceItem);
				}
				else if(tr.TagId == 32) {
					int namelength = tr.ReadUShort();
					int area = tr.ReadUShort();
					int index = tr.ReadUShort();
					int offset = tr.ReadInt();
					int type = tr.ReadInt();
					int datasize = tr.ReadInt();
					// The name length serves as both the data length and the absolute size of the
					// item.
					byte[] data = tr.ReadBytes(namelength);
					PropertyAddressInfo propAddressInfo = new PropertyAddressInfo(namelength, index, type, datasize, area, offset);
					ForceItem newForceItem = new ForceItem(new AbsoluteAddressInfo(area, offset, 255, namelength), propAddressInfo, data);
					_monitoringHelper.ForceList.AddForceItem(newForceItem);
				}
			}
			if(res == ERROR.Ok)
				return true;
			ReadForceList(_monitoringHelper.ForceList.Counter, false);
			return false;
		}
		/// <summary>
		/// Maps the download command: 35 gives BootProjectChanges, 6 gives BootProject, and any
		/// other value gives ProjectInformation.
		/// </summary>
		internal KindOfDownloadCommand GetKindof(ushort usCmd) {
			if(usCmd == 35)
				return KindOfDownloadCommand.BootProjectChanges;
			else if(usCmd == 6)
				return KindOfDownloadCommand.BootProject;
			else
				return KindOfDownloadCommand.ProjectInformation;
		}
		/// <summary>
		/// All subscribed handlers run first. If an exception is then left in the args, it is
		/// rethrown to the caller of this method.
		/// </summary>
		internal void OnBeforeDownload(ushort usCmd) {
			if(BeforeApplicationDownload != null) {
				OnlineCancelDownloadEventArgs args = new OnlineCancelDownloadEventArgs(ApplicationGuid, GetKindof(usCmd));
				BeforeApplicationDownload(this, args);
				if(args.Exception != null)
					throw args.Exception;
			}
		}
		/// <summary>
		/// Raised only when someone subscribes. The exception passed in travels to handlers inside
		/// the args and is not thrown.
		/// </summary>
		internal void OnDuringDownload(ushort usCmd, Exception ex) {
			if(DuringApplicationDownload == null)
				return;
			OnlineDownloadEventArgs2 args = new OnlineDownloadEventArgs2(ApplicationGuid, GetKindof(usCmd), ex);
			DuringApplicationDownload(this, args);
		}
		/// <summary>
		/// Like OnDuringDownload, but the args also carry the boot project transfer mode and the
		/// fast online change flag.
		/// </summary>
		internal void OnAfterDownload(ushort usCmd, Exception ex, BootProjectTransferMode transferMode, bool bFastOnlineChage) {
			if(AfterApplicationDownload == null)
				return;
			OnlineDownloadEventArgs4 args = new OnlineDownloadEventArgs4(ApplicationGuid, GetKindof(usCmd), ex, transferMode, bFastOnlineChage);
			AfterApplicationDownload(this, args);
		}
		internal void OnAfterDownload2(ushort usCmd) {
			if(AfterApplicationDownload2 == null)
				return;
			OnlineDownloadEventArgs args = new OnlineDownloadEventArgs(ApplicationGuid, GetKindof(usCmd));
			AfterApplicationDownload2(this, args);
		}

		/// <summary>
		/// Returns null in each of these cases: no primary project, an empty guid, a lookup that
		/// throws, a missing object, or an object that is not an IOnlineApplicationObject.
		/// </summary>
		internal static IOnlineApplicationObject GetOnlApplObjectFromGuid(Guid guidOnlApplObj) {
			IMetaObject mo;
			try {
				if(APEnvironment.Engine.Projects.PrimaryProject == null || Guid.Empty.Equals(guidOnlApplObj))
					return null;
				mo = (IMetaObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidOnlApplObj);
			}
			catch {
				return null;
			}
			if(mo == null)
				return null;
			IOnlineApplicationObject onlApplObj = mo.Object as IOnlineApplicationObject;
			if(onlApplObj == null)
				return null;
			return onlApplObj;
		}
		/// <summary>
		/// Sets up the monitoring caches and timestamps, then checks that the guid names an
		/// IOnlineApplicationObject stub in the primary project. When it does not, an
		/// ArgumentException is thrown. The watch/force helper and the flow helper are created only
		/// after the check passes.
		/// </summary>
		internal OnlineApplication(Guid onlapplobjectguid) {
			_dicflows = new LDictionary<UInt16, IMonitoringExpression>();
			_dicdoreached = new LDictionary<UInt16, bool>();
			_monitoringTimeStamp = System.DateTime.Now;
			_flowTimeStamp = System.DateTime.Now;
			_pendingMonitoringExpressions = new LList<IMonitoringExpression>();
			_nLastTimerElapsed = DateTime.Now.Ticks;
			_nMonitoringIntervalTicks = 2000000; // = 200 ms
			_guidCode = Guid.Empty;
			_guidData = Guid.Empty;
			_dtLastStatusCallback = DateTime.MinValue;
			_bDoUpdateCurrentPositionAtRunState = true;
			// -1 means no task index is known. ReadStatus and ReadCallStack send tag 26 only when
			// the status index differs from -1.
			_nDebugTaskIndex = -1;
			_nStatusTaskIndex = -1;
			_nCurrentHitCount = -1;

			bool bValidGuid = false;
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if(proj != null) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, onlapplobjectguid);
				if(mos != null) {
					Type onlApplType = mos.ObjectType;
					Debug.Assert(onlApplType != null);
					if(typeof(IOnlineApplicationObject).IsAssignableFrom(onlApplType)) {
						_onlapplobjectguid = onlapplobjectguid;
						bValidGuid = true;
					}
				}
			}
			MonitoringTimerController.ApplicationMonitoringTimer.Tick += new EventHandler(TimerElapsed);
			if(!bValidGuid)
				throw new ArgumentException("applicationGuid must be a valid id for an IOnlineApplicationObject object!");
			// Both helpers get the same target byte order. _monitoringHelper holds the watch and
			// force lists, and _flowHelper holds the flow watch list.
			TargetByteOrder tbo = TargetByteOrder;
			_monitoringHelper = new MonitoringHelper(tbo);
			_flowHelper = new MonitoringHelper(tbo);
		}

		/// <summary>
		/// Detaches the timer handlers, ignoring any failure, and then marks the object disposed.
		/// </summary>
		public void Dispose() {
			try {
				MonitoringTimerController.ApplicationMonitoringTimer.Tick -= new EventHandler(TimerElapsed);
				if(_delayedLogoutTimer != null)
					_delayedLogoutTimer.Tick -= new EventHandler(delayedLogoutTimer_Tick);
			}
			catch {; }
			_bDisposed = true;
		}
		/// <summary>
		/// Proceeds only while logged in and when one of three holds: the application is at a
		/// Breakpoint, the operating state has BreakpointTriggered, or it is running with a valid
		/// current position. It sends service 2/22 with an optional task index and the session id,
		/// then collects one entry per POU/instance location pair. On any exception the previous
		/// _alCallStack is kept.
		/// </summary>
		public void ReadCallStack() {
			if(!IsLoggedIn)
				return;
			bool bIgnoreTriggerReload = UpdateCurrentPositionInRunState();
			if(!bIgnoreTriggerReload && _appState != ApplicationState.Breakpoint && (OperatingState & OperatingState.BreakpointTriggered) == 0)
				return;
			// Passed on to CompareCallstack for the location lookup. It is true for a triggered
			// breakpoint or for a run-state position update.
			bool bNoBPLocation = (OperatingState & OperatingState.BreakpointTriggered) != 0;
			bNoBPLocation |= bIgnoreTriggerReload;
			LList<ICallStackEntry> eventcallstack = new LList<ICallStackEntry>();
			try {
				ITaggedServiceWriter service = _device.CreateService(2, 22);

				IComplexNodeWriter cwService = service.AddComplexTag(129);
				if(_nStatusTaskIndex != -1) {
					IDataNodeWriter d1w = cwService.AddDataTag(26, ContentAlignment.Align40);
					d1w.Write(_nStatusTaskIndex);
				}
				IDataNodeWriter d2w = cwService.AddDataTag(17, ContentAlignment.Align40);
				d2w.Write(_dwSessionId);
				foreach(IServiceTagReader tr in _device.ExecuteService(service)) {
					if(tr.TagId == 130) {
						DataLocation dlvarPOU = null;
						DataLocation dlvarInstance = null;
						UInt64 ulInfoOffset = 0;
						foreach(IServiceTagReader tr2 in tr) {
							if(tr2.TagId == 20) {
								UInt16 uiArea = tr2.ReadUShort();
								Int32 iOffset = tr2.ReadInt();
								dlvarPOU = new DataLocation(uiArea, iOffset);
							}
							else if(tr2.TagId == 22) {
								UInt16 uiArea = tr2.ReadUShort();
								Int32 iOffset = tr2.ReadInt();
								dlvarInstance = new DataLocation(uiArea, iOffset);
							}
							else if(tr2.TagId == 33) {
								// The field width follows the tag's content size of 2, 4 or 8
								// bytes. Any other size leaves 0.
								if(tr2.ContentSize == 2)
									ulInfoOffset = tr2.ReadUShort();
								else if(tr2.ContentSize == 4)
									ulInfoOffset = tr2.ReadUInt();
								else if(tr2.ContentSize == 8)
									ulInfoOffset = tr2.ReadULong();
							}
							// An entry is emitted once both locations are seen. ulInfoOffset is
							// not cleared, so it carries over to later entries until another tag
							// 33 arrives.
							if(dlvarPOU != null && dlvarInstance != null) {
								eventcallstack.Add(new CallStackEntry(dlvarPOU, dlvarInstance, ulInfoOffset));
								dlvarPOU = null;
								dlvarInstance = null;
							}
						}
					}
				}
				bool b = CompareCallstack(eventcallstack, bNoBPLocation);
				// Set only when the stack differs and the read came from the run-state path.
				// ReadStatusCallback uses it to raise CurrentPositionChanged.
				_bCallstackChanged = b && bIgnoreTriggerReload;
				_alCallStack = eventcallstack;
				return;
			}
			catch {; }
		}
		/// <summary>
		/// Switching this off while a position is held clears the position and raises
		/// CurrentPositionChanged once.
		/// </summary>
		public bool DoUpDateCurrentPositionInRunState {
			get { return _bDoUpdateCurrentPositionAtRunState; }
			set {
				if(_bDoUpdateCurrentPositionAtRunState && value == false && _dlCurrentPosition != null) {
					_dlCurrentPosition = null;
					if(CurrentPositionChanged != null)
						CurrentPositionChanged(this, new OnlineEventArgs(ApplicationGuid));
				}
				_bDoUpdateCurrentPositionAtRunState = value;
			}
		}
		/// <summary>
		/// True only in the Run state with a valid current position.
		/// </summary>
		private bool UpdateCurrentPositionInRunState() {
			if(_appState == ApplicationState.Run && _dlCurrentPosition != null && _dlCurrentPosition.IsValid())
				return true;
			return false;
		}
		/// <summary>
		/// Compares entries by index with the previous stack. Once a difference appears, bChanged
		/// stays true, so every later entry has its location recomputed. Matching leading entries
		/// reuse the old information. Old [A,B,C] and new [A,X,C] reuse A, recompute X and C, and
		/// return true. Old [A,B] and new [A] return false.
		/// </summary>
		private bool CompareCallstack(LList<ICallStackEntry> newCs, bool bNoBPLocation) {
			ICompileUtilities4 comTils = APEnvironment.LanguageModelUtilities.CompileUtils as ICompileUtilities4;
			bool bChanged = false;
			for(int i = 0; i < newCs.Count; i++) {
				CallStackEntry css = newCs[i] as CallStackEntry;
				CallStackEntry csOldEntry = null;
				if(_alCallStack != null && i < _alCallStack.Count) {
					csOldEntry = _alCallStack[i] as CallStackEntry;
					if(!css.Equals(csOldEntry))
						bChanged = true;
					else
						css.LocationInformation = csOldEntry.LocationInformation;
				}
				else
					bChanged = true;

				if(bChanged && comTils != null) {
					css.LocationInformation = comTils.GetInformationForDataLocation(ApplicationGuid, css.LocationPOU, css.LocationInstance, csOldEntry, bNoBPLocation);
				}
			}
			return bChanged;
		}
		/// <summary>
		/// Sends service 2/23 with the session id and the address. Returns the last tag 20 location
		/// in the reply, or null when there is none.
		/// </summary>
		internal IDataLocation GetAreaOffset(UInt32 uiAddress) {
			ITaggedServiceWriter service = OnlineDevice.CreateService(2, 23);
			IComplexNodeWriter cwService = service.AddComplexTag(129);
			IDataNodeWriter d1w = cwService.AddDataTag(17, ContentAlignment.Align40);
			d1w.Write((UInt32)ApplicationSessionId);
			d1w.Write(uiAddress);
			DataLocation dl = null;
			foreach(IServiceTagReader tr in _device.ExecuteService(service)) {
				if(tr.TagId == 130) {
					foreach(IServiceTagReader tr2 in tr) {
						if(tr2.TagId == 20) {
							UInt16 uiArea = tr2.ReadUShort();
							Int32 iOffset = tr2.ReadInt();
							dl = new DataLocation(uiArea, iOffset);
						}
					}
				}
			}
			return dl;
		}
		/// <summary>
		/// Decides whether stInstancePath belongs to the caller frame at nIndex+1. For each
		/// instance path of the first declaring signature that prefixes it, an absolute address
		/// equal to that frame's instance location gives true. A stack-relative address recurses
		/// one frame further using that path's signatures. Out-of-range input or any exception
		/// gives false.
		/// </summary>
		private static bool CheckStackInstance(ICallStackEntry[] callstack, int nIndex, string stInstancePath, ISignature[] declaringSignatures, ICompileContext comcon) {
			try {
				if(callstack.Length <= nIndex + 1 || declaringSignatures.Length < 1)
					return false;
				IVariable[] varStackPath;
				ISignature[] declaringSignaturesPath;
				IDataLocation dlLocInstance = callstack[nIndex + 1].LocationInstance;
				foreach(string curStackPath in comcon.InstancePaths(declaringSignatures[0], out varStackPath, out declaringSignaturesPath)) {
					if(stInstancePath.StartsWith(curStackPath)) { // check if the instance path from the variable with absolue address information matches a stack instance path
						IVarRef varLocation = APEnvironment.LanguageModelMgr.GetVarReference(comcon.ApplicationGuid, curStackPath);
						if(varLocation.AddressInfo is IAbsoluteAddressInfo && (varLocation.AddressInfo as IAbsoluteAddressInfo).Area == dlLocInstance.Area &&
							(varLocation.AddressInfo as IAbsoluteAddressInfo).Offset == dlLocInstance.Offset)
							return true;
						else if(varLocation.AddressInfo is IStackRelativeAddressInfo)
							return CheckStackInstance(callstack, nIndex + 1, curStackPath, declaringSignaturesPath, comcon);
					}
				}
				return false;
			}
			catch {
				return false;
			}
		}
		/// <summary>
		/// Treats two nulls as equal and a single null as unequal. Otherwise it defers to IsEqual.
		/// </summary>
		private static bool IDataLocationEquals(IDataLocation loc1, IDataLocation loc2) {
			if(loc1 == null && loc2 == null)
				return true;
			if(loc1 == null && loc2 != null || loc1 != null && loc2 == null)
				return false;
			return loc1.IsEqual(loc2);
		}

		/// <summary>
		/// The reentrancy guard prevents overlapping passes, and a device with session id 0 is
		/// skipped. Flow values are defined again whenever the flow watch list changes or the
		/// previous attempt failed. A failed attempt is retried on the next pass.
		/// </summary>
		private void TimerElapsed(object sender, EventArgs e) {
			if(_bInTimerElapsed || this.OnlineDevice != null && this.OnlineDevice.SessionId == 0)
				return;
			// Stored ticks in the future mean the clock went back, and zeroing them lets this pass
			// run at once.
			if(_nLastTimerElapsed > DateTime.Now.Ticks) // time overrun!
				_nLastTimerElapsed = 0;
			if(DateTime.Now.Ticks - _nLastTimerElapsed < _nMonitoringIntervalTicks)
				return;

			try {
				_bInTimerElapsed = true;
				if(_monitoringHelper.ForceList.IsUnknown)
					ReadForceList(false, false);
				ReadStatus();
				ReadMonitoringValues();
				if(_appState != ApplicationState.Breakpoint) {
					if(_flowHelper.UpdateWatchList() || _bFlowValuesRedefine) {
						if(DefineFlowValues()) {
							_bFlowValuesDefined = true;
							_bFlowValuesRedefine = false;
						}
						else {
							_bFlowValuesDefined = false;
							_bFlowValuesRedefine = true;
						}
					}
					if(_bFlowValuesDefined)
						ReadFlowValues();
				}
			}
			catch(Exception ex) {
				Debug.WriteLine(ex);
			}
			finally {
				_bInTimerElapsed = false;
				_nLastTimerElapsed = DateTime.Now.Ticks;
			}
		}

		/// <summary>
		/// Allows only one pending request: it skips while _readStatusAsyncResult is set, which the
		/// callback's finally block or the catch here clears. The request carries tag 26 (optional
		/// task index), tag 17 (session id), tag 24 and tag 25.
		/// </summary>
		internal void ReadStatus() {
			if(!IsLoggedIn)
				return;
			if(this.OnlineDevice is IOnlineDevice15 && ((IOnlineDevice15)this.OnlineDevice).AreStatusAndMonitoringUpdatesSuspended)
				return;
			if(_readStatusAsyncResult != null)
				return;
			try {
				ITaggedServiceWriter service = _device.CreateService(2, 20);
				IComplexNodeWriter cwService = service.AddComplexTag(129);
				if(_nStatusTaskIndex != -1) {
					IDataNodeWriter d1w = cwService.AddDataTag(26, ContentAlignment.Align40);
					d1w.Write(_nStatusTaskIndex);
				}
				IDataNodeWriter d2w = cwService.AddDataTag(17, ContentAlignment.Align40);
				d2w.Write(_dwSessionId);
				IDataNodeWriter d3w = cwService.AddDataTag(24, ContentAlignment.Align40);
				d3w.Write((UInt32)0x10001);
				IDataNodeWriter d4w = cwService.AddDataTag(25, ContentAlignment.Align42);
				d4w.Write((Int16) 1);
				_readStatusAsyncResult = _device.BeginExecuteService(service, new AsyncCallback(ReadStatusCallback), null);
				// _readStatusAsyncResult is already assigned at this point, so the callback's
				// identity check accepts this direct call.
				if(_readStatusAsyncResult.CompletedSynchronously)
					ReadStatusCallback(_readStatusAsyncResult);
			}
			catch(Exception ex) {
				Debug.WriteLine(ex);
				_readStatusAsyncResult = null;
			}
		}
		/// <summary>
		/// Ends and discards any result that is not the pending request. Otherwise it resets the
		/// state, parses the reply, then updates the position, breakpoint, POU and call stack when
		/// an execution position arrived. The finally block raises the change events.
		/// </summary>
		private void ReadStatusCallback(System.IAsyncResult asyncResult) {
			if(_device == null) {
				_readStatusAsyncResult = null;
				return;
			}
			if(asyncResult != _readStatusAsyncResult) {
				try {
					IServiceReader sr = _device.EndExecuteService(asyncResult);
					sr.Close();
				}
				catch {; }
				return;
			}
			ApplicationState formerAppState = _appState;
			OperatingState formerOpState = _opState;
			{
				IDataLocation old_dlCurrentPosition = _dlCurrentPosition;
				IDataLocation old_dlCurrentInstance = _dlCurrentInstance;
				int oldDebugTaskIndex = _nDebugTaskIndex;
				// These values mean "not received". Only the area values are checked later.
				UInt16 uibpArea = 0xffff;
				int uibpOffset = 0x7fffffff;
				UInt16 uibpType = 0xffff;
				IServiceReader sr = null;
				try {
					sr = _device.EndExecuteService(asyncResult);
					UInt16 uiArea = 0xffff;
					int iOffset = 0x7fffffff;
					ushort uinstanceArea = 0xffff;
					int uinstanceOffset = 0x7fffffff;
					// Reset before parsing, so a reply without a successful Result tag leaves
					// NotLinked and None. _dlCurrentInstance is not reset here.
					_dlCurrentPosition = null;
					_nCurrentHitCount = -1;
					_appState = ApplicationState.NotLinked;
					_opState = OperatingState.None;
					_bCallstackChanged = false;
					foreach(IServiceTagReader trout in sr) {
						if(trout.TagId == 130) {
							foreach(IServiceTagReader tr in trout) {
								AppReadStatusTags t = (AppReadStatusTags)tr.TagId;
								switch(t) {
									case AppReadStatusTags.Result: {
											UInt16 usRes = tr.ReadUShort();
											// The state fields follow only when the result code is
											// 0.
											if(usRes == 0) {
												_appState = (ApplicationState)tr.ReadUInt();
												_opState = (OperatingState)tr.ReadUInt();
												_dtLastStatusCallback = System.DateTime.Now;
											}
											break;
										}
									case AppReadStatusTags.ExecutionPosition: {
											uiArea = tr.ReadUShort();
											iOffset = tr.ReadInt();
											break;
										}
									case AppReadStatusTags.DataBPPosition: {
											uibpArea = tr.ReadUShort();
											uibpType = tr.ReadUShort();
											uibpOffset = tr.ReadInt();
											break;
										}
									case AppReadStatusTags.BPHitCount: {
											_nCurrentHitCount = (int)tr.ReadUInt();
											break;
										}
									case AppReadStatusTags.BPHitCountEx: {
											UInt16 uiAppl = tr.ReadUShort();
											UInt16 uiFlags = tr.ReadUShort();
											UInt32 uiAdr = tr.ReadUInt();
											Int32 iPart = tr.ReadInt();
											// Bit 0 selects byte and bit 1 selects single, so
											// flags 3 set both.
											bool bByte = (uiFlags & 0x01) == 0x01;
											bool bSingle = (uiFlags & 0x02) == 0x02;
											APEnvironment.BPMgr.UpdateBreakpointHitCount(this.ApplicationGuid, uiAppl, uiAdr, bByte, bSingle, iPart);
											break;
										}
									case AppReadStatusTags.InstancePosition: {
											uinstanceArea = tr.ReadUShort();
											uinstanceOffset = tr.ReadInt();
											break;
										}
									case AppReadStatusTags.DebugTaskIndex: {
											_nDebugTaskIndex = tr.ReadShort();
											break;
										}
									case AppReadStatusTags.UserNotify: {
											uint seconds = tr.ReadUInt();
											int milliseconds1 = tr.ReadInt();
											int milliseconds2 = tr.ReadInt();
											int infotext_size = tr.ReadInt();
											// The text is split on '|': the first part is the
											// message and the second the current task.
											string[] notify = tr.ReadString(System.Text.Encoding.ASCII).Split(new char[] { '|' });
											string text = notify[0];
											string currtask = notify[1];
											APEnvironment.OnlineMgr.SendUserNotification(_device, text, seconds, milliseconds1, milliseconds2, infotext_size, currtask);
											break;
										}
									case AppReadStatusTags.LastChangeOfStatus: {
											_uiLastChangeOfAppState = tr.ReadUInt();
											break;
										}
									// The content of any unknown tag is read so that parsing can
									// move on.
									default: {
											tr.ReadBytes();
											break;
										}
								}
							}
						}
					}
				

					// Runs only when tag ExecutionPosition arrived. Returning early for a missing
					// compile context still runs the finally block.
					if(uiArea != 0xffffu) {
						_dlCurrentPosition = new DataLocation(uiArea, iOffset);
						_dlCurrentInstance = new DataLocation(uinstanceArea, uinstanceOffset);
						ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid);
						ICompiledPOU func = null;
						if(comcon == null)
							return;
						IBreakpoint bp = null;
						bool funcChanged = false;
						bool bInstanceChanged, bPouChanged;
						// With a triggered breakpoint, the ICompileContext2 lookup is used when
						// available. A breakpoint offset that differs from the current one counts
						// as a change.
						if((_opState & OperatingState.BreakpointTriggered) != 0) {
							ICompileContext2 comcon2 = comcon as ICompileContext2;
							if(comcon2 != null)
								bp = comcon2.FindBreakpointByCodePosition(uiArea, (uint)iOffset, true, ref func);
							if(bp != null && _bpCurrent != null && bp.Offset != _bpCurrent.Offset)
								funcChanged = true;
						}
						else
							bp = comcon.GetBreakpointByCodePosition(uiArea, (uint)iOffset, ref func);
						if(!IDataLocationEquals(old_dlCurrentPosition, _dlCurrentPosition) || UpdateCurrentPositionInRunState())
							funcChanged = true;
						_bpCurrent = bp;
						bInstanceChanged = !IDataLocationEquals(old_dlCurrentInstance, _dlCurrentInstance);
						bPouChanged = func != _cpouCurrent;
						// Reloads the call stack when a breakpoint lies in a different POU, the
						// position changed or running with a valid position, the instance changed,
						// or the debug task changed. The instance path is taken from the top entry
						// only when the instance or POU changed, and empty is stored as null.
						if(bp != null && func != _cpouCurrent || funcChanged || bInstanceChanged || oldDebugTaskIndex != _nDebugTaskIndex) {
							_cpouCurrent = func;
							_bpCurrent = bp;
							_varrefInstance = null;
							ReadCallStack();
							if(CallStack.Length == 0)
								_stInstancePath = null;
							else if(bInstanceChanged | bPouChanged) {
								if(((ICallStackEntry2)CallStack[0]).LocationInformation != null) {
									string stIns = ((ICallStackEntry2)CallStack[0]).LocationInformation.InstancePath;
									_stInstancePath = !string.IsNullOrEmpty(stIns) ? stIns : null;
								}
								else
									_stInstancePath = null;
							}
						}
					}
				}
				catch(Exception exc) {
					Debug.Write("ReadStatusCallback:" + exc.Message);
				}
				finally {
					// Clearing this lets ReadStatus send its next request.
					_readStatusAsyncResult = null;
					if(sr != null) {
						try {
							sr.Close();
						}
						catch {; }
					}
					if(formerAppState != _appState) {
						if(ApplicationStateChanged != null) {
							ApplicationStateChanged(this, new OnlineEventArgs(this.ApplicationGuid));
						}
					}
					if(formerOpState != _opState) {
						if(OperatingStateChanged != null)
							OperatingStateChanged(this, new OnlineEventArgs(this.ApplicationGuid));
					}
					// Raised when the position moved or the call stack changed. While running, it
					// is held back if position updates are switched off. A data breakpoint
					// position sends BreakpointEventArgs, and a Message set by a handler is then
					// shown.
					if(!IDataLocationEquals(old_dlCurrentPosition, _dlCurrentPosition) || _bCallstackChanged) {
						if(CurrentPositionChanged != null) {
							if(_appState != ApplicationState.Run || _bDoUpdateCurrentPositionAtRunState) {
								if(uibpArea != 0xffff)
								{
									BreakpointEventArgs e = new BreakpointEventArgs(this.ApplicationGuid, uibpArea, uibpOffset, uibpType); // inform all handler
									CurrentPositionChanged(this, e);
									if(!string.IsNullOrEmpty(e.Message))
										APEnvironment.MessageService.Information(e.Message, "BreakpointMessage");
								}
								else
									CurrentPositionChanged(this, new OnlineEventArgs(this.ApplicationGuid));
							}
						}
					}
					// A pending automatic start runs once the application reports Stop. The flag
					// is cleared only on success, so a failure retries on the next status.
					if(_triggerStartOnNextStatusUpdate && _appState == ApplicationState.Stop) {
						try {
							Start();
							_triggerStartOnNextStatusUpdate = false;
						}
						catch(Exception exc) {
							System.Diagnostics.Debug.Write("Automatic start failed: " + exc.Message);
						}
					}
				} // finally

			}
		}
		
		/// <summary>
		/// Logs out only for this application's own device.
		/// </summary>
		internal void OnAfterDeviceLogout(object sender, OnlineEventArgs e) {
			if(_device != null && sender == _device)
				Logout(true);
		}
	} // class OnlineApplication
} // namespace PELTELOR.ElreVia.OnlineManager
