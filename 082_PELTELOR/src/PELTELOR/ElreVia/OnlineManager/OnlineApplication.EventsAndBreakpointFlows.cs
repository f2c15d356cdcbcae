namespace PELTELOR.ElreVia.OnlineManager
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Logging;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// OnlineApplication
	/// </summary>
	
	public partial class OnlineApplication : IOnlineApplication22, IOnlineInstrumentationProvider, IDisposable
	{
		/// <summary>
		/// BeforeApplicationLogin
		/// </summary>

		public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;


		/// <summary>
		/// AfterApplicationLogin
		/// </summary>

		public event AfterApplicationLoginEventHandler AfterApplicationLogin;


		/// <summary>
		/// BeforeApplicationLogout
		/// </summary>

		public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;


		/// <summary>
		/// AfterApplicationLogout
		/// </summary>

		public event AfterApplicationLogoutEventHandler AfterApplicationLogout;


		/// <summary>
		/// ApplicationStateChanged
		/// </summary>

		public event ApplicationStateChangedEventHandler ApplicationStateChanged;


		/// <summary>
		/// OperatingStateChanged
		/// </summary>

		public event OperatingStateChangedEventHandler OperatingStateChanged;


		/// <summary>
		/// CurrentPositionChanged
		/// </summary>

		public event CurrentPositionChangedEventHandler CurrentPositionChanged;


		/// <summary>
		/// BeforeApplicationDownload
		/// </summary>

		public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;


		/// <summary>
		/// DuringApplicationDownload
		/// </summary>

		public event DuringApplicationDownloadEventHandler DuringApplicationDownload;


		/// <summary>
		/// AfterApplicationDownload
		/// </summary>

		public event AfterApplicationDownloadEventHandler AfterApplicationDownload;


		/// <summary>
		/// AfterApplicationDownload2
		/// </summary>

		public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;


		/// <summary>
		/// OnForcingVariables
		/// </summary>

		public event OnForcingVariablesEventHandler OnForcingVariables;

		/// <summary>
		/// OnWritingVariables
		/// </summary>

		public event OnWritingVariablesEventHandler OnWritingVariables;


		/// <summary>
		/// BeforeOfflineBootapplication
		/// </summary>

		public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;


		/// <summary>
		/// AfterOfflineBootapplication
		/// </summary>

		public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;
		

		/// <summary>
		/// AfterApplicationReset
		/// </summary>

		public event AfterApplicationResetEventHandler AfterApplicationReset;

		/// <summary>
		/// BeforeMonitoringCycleStarting
		/// </summary>
		
		public event BeforeMonitoringCycleStartingEventHandler BeforeMonitoringCycleStarting;

		/// <summary>
		/// AfterMonitoringCycleFinished
		/// </summary>
		
		public event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;

		/// <summary>
		/// BeforeApplicationReset
		/// </summary>
		
		public event BeforeApplicationResetEventHandler BeforeApplicationReset;

		/// <summary>
		/// Release all force values. After this call it is guaranteed that the
		/// application is running with the values in the homeplaces.
		/// Fires a OnForcingVariables event. 
		/// </summary>
		/// <returns>True, if some values were released</returns>
		/// <exception cref="InvalidOperationException">Thrown, if not logged in</exception>
		
		public bool ReleaseForceValues()
		{
			if (!IsLoggedIn)
			{
				throw new InvalidOperationException("Not logged in");
			}

			ITaggedServiceWriter res = _device.CreateService(2L, 32);
			IComplexNodeWriter reg = res.AddComplexTag(129);

			reg.AddDataTag(17, ContentAlignment.Align40).Write((uint)this.ApplicationSessionId);
			IServiceReader reader = _device.ExecuteService(res);

			bool bSomethingForced = false;
			// The release counts as successful only if the reply carries tag 0. Local force and
			// prepared state is cleared only in that case.
			foreach (IServiceTagReader str in reader)
			{
				switch (str.TagId)
				{
					case 0:
						foreach (IMonitoringExpression monexp in _monitoringHelper.WatchList.AllExpressions)
						{
							// A prepared value counts as "something forced" as well, so the event
							// also fires when only prepared values were discarded.
							if (monexp.Forced || monexp.PreparedValue != null)
							{
								bSomethingForced = true;
							}
							monexp.Forced = false;
							monexp.PreparedValue = null;
						}
						foreach (IMonitoringExpression monexp in _flowHelper.WatchList.AllExpressions)
						{
							if (monexp.Forced || monexp.PreparedValue != null)
							{
								bSomethingForced = true;
							}
							monexp.Forced = false;
							monexp.PreparedValue = null;
						}

						// The event is raised once, after both watch lists have been cleared, and
						// only if at least one expression changed.
						if (bSomethingForced && OnForcingVariables != null)
						{
							OnForcingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.AllForcesReleased, null));
						}

						return true;
				}
			}

			// A reply without tag 0 leaves the local force state untouched.
			return false;
		}

		/// <summary>
		/// Stop the application.
		/// </summary>

		public void Stop()
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		
			if (!IsLoggedIn)
			{
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			}
		
			ITaggedServiceWriter res = _device.CreateService(2L, 17);
			IComplexNodeWriter reg = res.AddComplexTag(129);

			reg.AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);

			foreach (IServiceTagReader str in _device.ExecuteService(res))
			{
				switch (str.TagId)
				{
					// Tag 117 carries the runtime result code. Any value other than OK becomes an
					// exception.
					case 117:
						ERROR err = (ERROR)str.ReadUShort();
						if (err != ERROR.OK)
						{
							OnlineUtility.ThrowResultException(err);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Executes all code to get from PLC to PLC
		/// </summary>

		public void SingleCycle()
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		
			if (!IsLoggedIn)
			{
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			}

			ITaggedServiceWriter res = _device.CreateService(2L, 34);
			IComplexNodeWriter reg = res.AddComplexTag(129);

			reg.AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);
			// The reply is not inspected, so errors reported by the runtime for a single cycle are
			// not raised here.
			_device.ExecuteService(res);
		}

		/// <summary>
		/// Reset the application
		/// Option 0 ... Warm reset
		/// Option 1 ... Cold reset
		/// Option 2 ... Origin reset
		/// Resets the forcelist
		/// </summary>
		/// <param name="option">Reset option</param>

		public void Reset(ResetOption option)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			// Unlike the other commands, reset does not check the login state here, and it gets
			// its device through GetDevice.
			if (BeforeApplicationReset != null)
			{
				OnlineResetEventArgs args = new OnlineResetEventArgs(ApplicationGuid, option);
				BeforeApplicationReset(this, args);
			}

			IOnlineDevice device = GetDevice();

			ITaggedServiceWriter res = device.CreateService(2L, 18);
			IComplexNodeWriter reg = res.AddComplexTag(129);

			reg.AddDataTag(16, ContentAlignment.Align42).Write((short)option);
			reg.AddDataTag(17, ContentAlignment.Align40).Write((uint)(ApplicationSessionId));
			IServiceReader reader = device.ExecuteService(res);

			foreach (IServiceTagReader str in reader)
			{
				switch (str.TagId)
				{
					case 117:
						ERROR err = (ERROR)str.ReadUShort();
						if (err != ERROR.OK)
						{
							OnlineUtility.ThrowResultException(err);
						}
						break;
				}
			}

			if (this.AfterApplicationReset != null)
			{
				OnlineResetEventArgs args = new OnlineResetEventArgs(ApplicationGuid, option);
				AfterApplicationReset(this, args);
			}

			// Forces are dropped locally only after the runtime accepted the reset and the
			// after-reset handlers have run.
			ResetForceList();

			// start defining after login/reset
			_bFlowValuesDefined = false;
			// but only if it one is defined
			_bFlowValuesRedefine = this._flowHelper.WatchList.Length > 0;
			// An origin reset also clears the code and data identities and the session id, so the
			// application state no longer matches the one held by the runtime.
			if (option == ResetOption.Original)
			{
				_guidCode = Guid.Empty;
				_guidData = Guid.Empty;
				_dwSessionId = 0;
			}
		}



		
		/// <summary>
		/// Encodes all breakpoint condition and action information
		/// </summary>
		/// <param name="cpou">compiled POU to build condition and action byte code</param>
		/// <param name="breakpoint">The breakpoint to handle, including condition and action</param>
		/// <param name="stInstancePath">Relative instance path for conditional breakpoints in instances</param>
		/// <param name="stTasks">task IDs to restricting valid evaluation to running tasks</param>
		/// <param name="hitCountCondition">hit count relation</param>
		/// <param name="nHitCount">hit count;only meaningful with a hitcount condition</param>
		/// <param name="bTemporary">whether the breakpoint is temporary or not</param>
		/// <param name="bExecutionpoint">whether to add as (possibly conditional/logging) execution point</param>
		/// <param name="condition">breakpoint condition; null if not present</param>
		/// <param name="stCodeToExecute">code to execute; null if not present</param>
		/// <param name="stLogMessageFormat">log message format placeholders; null if not present</param>
		/// <param name="bDataBreakpoint">whether it is a data breakpoint or not</param>
		/// <param name="stData">data expression; null if not present</param>
		private void SetBreakpoint(ICompiledPOU cpou, IBreakpoint breakpoint, string stInstancePath, string[] stTasks, HitCountCondition hitCountCondition, int nHitCount, bool bTemporary, bool bExecutionpoint, IExpression condition, string stCodeToExecute, string stLogMessageFormat, bool bDataBreakpoint, string stData)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		
			if (!IsLoggedIn)
			{
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			}

			ITaggedServiceWriter res = _device.CreateService(2L, 19);
			IComplexNodeWriter reg = res.AddComplexTag(129);

			// ApplicationSessionId
			//
			reg.AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);

			if (!bDataBreakpoint) // code breakpoint
			{
				IDataNodeWriter bp = reg.AddDataTag(18, ContentAlignment.Align40);
				ushort uArea = cpou.CompiledCode.Location.Area;
				// The breakpoint offset is relative to the start of the compiled POU. For example,
				// a POU at offset 0x1000 with a breakpoint offset of 0x24 is sent as 0x1024.
				// Successor addresses are made absolute the same way.
				uint dwAddress = (uint)(cpou.CompiledCode.Location.Offset + breakpoint.Offset);
				ushort uSuccessors = (ushort)breakpoint.AssemblySuccessors.Length;

				bp.Write(uArea);
				bp.Write(uSuccessors);
				
				if (bTemporary)
				{
					// This is written as an integer instead of a bool to keep the field width the
					// runtime expects.
					bp.Write(1);	// Bool did not work
				}
				else
				{
					bp.Write(0);
				}

				bp.Write(dwAddress);

				// write successors
				//
				foreach (int p in breakpoint.AssemblySuccessors)
				{
					dwAddress = (uint)(cpou.CompiledCode.Location.Offset + p);

					bp.Write(dwAddress);
				}
			}
			else // data breakpoint
			{
				IDataNodeWriter watchpoint = reg.AddDataTag(26, ContentAlignment.Align40);

				IVarRef variable = APEnvironment.LanguageModelMgr.GetVarReference(ApplicationGuid, stData);

				// If the data expression does not resolve to an absolute address, tag 26 is sent
				// with no payload.
				if (variable != null && variable.AddressInfo is IAbsoluteAddressInfo)
				{
					IAbsoluteAddressInfo address = variable.AddressInfo as IAbsoluteAddressInfo;
					ushort uArea = (ushort)address.Area;
					int dwAddress = address.Offset;
					ushort uSize = (ushort)address.Size;

					watchpoint.Write(uArea);
					watchpoint.Write(uSize);
					watchpoint.Write(dwAddress);
				}
			}

			// Max 32 tasks
			// start with instancepath and condition to calculate the StackFrameIdentifier
			// only necessary if a condition is necessary
			//
			if (!string.IsNullOrEmpty(stInstancePath) || hitCountCondition != HitCountCondition.None || (stTasks != null && stTasks.Length > 0) || condition != null)
			{
				try
				{
					// These values mean "no instance context": area 0xFFFF, address -1 and offset
					// -1. They go out unchanged when no instance path is given or it cannot be
					// resolved to an absolute address with an instance pointer parameter.
					ushort uIPArea = 0xFFFF;
					int dwIPAddress = -1;
					int nOBPPOffs = -1;
					uint dwTaskMask = 0;

					// get address for the __INSTANCEPOINTER for expressions executed in the context of an instance
					// according to compiled pou we read the instance
					//
					if (!string.IsNullOrEmpty(stInstancePath))
					{
						IVarRef varOBPP = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);

						if (varOBPP != null && varOBPP.AddressInfo is IAbsoluteAddressInfo)
						{
							IAbsoluteAddressInfo ada = varOBPP.AddressInfo as IAbsoluteAddressInfo;

							ICompileContext comp = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid);
							ISignature sig = null;
							IVariable parameterInstancepointer = null;
							if (comp != null)
							{
								sig = comp.GetSignatureById(cpou.SignatureId);
							}
							if (sig != null)
							{
								parameterInstancepointer = sig["__INSTANCEPOINTER"];
							}
							if (parameterInstancepointer != null)
							{
								// area and address from reference of entered instance
								//
								uIPArea = (ushort)ada.Area;
								dwIPAddress = ada.Offset;

								// offset of __INSTANCEPOINTER from compiked pou
								//
								nOBPPOffs = parameterInstancepointer.DataLocation.Offset;

								bool bStackAdressesReal = false;

								ICodegenerator3 cg = comp.Codegenerator as ICodegenerator3;
								if (cg != null)
								{
									bStackAdressesReal = cg.GetProperty(CodegeneratorProperties.RealStackAddresses);
								}
								// The offset of the instance pointer is moved by the code
								// generator's stack displacement only when its sign disagrees with
								// whether stack addresses are real. So a non-negative offset with
								// relative stack addresses gets shifted, and a negative offset
								// with real stack addresses gets shifted too.
								if ((nOBPPOffs >= 0 && !bStackAdressesReal) || (nOBPPOffs < 0 && bStackAdressesReal))
								{
									nOBPPOffs += comp.Codegenerator.StackDisplacement;
								}
							}
						}
					}

					// Each named task sets the bit of its position in the task configuration, so
					// only the first 32 tasks can be matched. For example, a task at index 3 sets
					// 1 << 3 = 0x8. Names that match no task add no bit, and a duplicate name sets
					// the same bit again.
					if (stTasks != null && stTasks.Length > 0)
					{
						TaskConfig.ITaskConfigObject tco = null;

						IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
					
						Guid[] guids = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, ApplicationGuid).SubObjectGuids;
						foreach (Guid guid in guids)
						{
							IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
							if (stub != null)
							{
								Type k = stub.ObjectType;
								if (k != null && typeof(ITaskConfigObject).IsAssignableFrom(k))
								{
									IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guid).Object;

									tco = obj as ITaskConfigObject;

									break;
								}
							}
						}
						if (tco != null)
						{
							ITaskObject[] tasks = tco.Tasks;

							foreach (string stTask in stTasks)
							{
								for (int nTask = 0; nTask < tasks.Length && nTask < 32; nTask++)
								{
									if (tasks[nTask].Name == stTask)
									{
										dwTaskMask |= (((uint)1) << nTask);
										break;
									}
								}
							}
						}
					}
					// The hit count tag is written last, after everything that can throw, so an
					// error in the lookups skips the whole tag instead of sending it half written.
					IDataNodeWriter hitcount = reg.AddDataTag(19, ContentAlignment.Align40);
					hitcount.Write(nHitCount);
					hitcount.Write((ushort)hitCountCondition);
					hitcount.Write(uIPArea);
					hitcount.Write(dwIPAddress);
					hitcount.Write(nOBPPOffs);
					hitcount.Write(dwTaskMask);

				}
				catch
				{
					// wenn ein Fehler auftritt, dann ist die Instanzangabe nicht gültig
					// und wir senden daraufhin keinen StackFrameIdentifier
				}
			}

			// Condition
			// if present write condition
			//
			if (condition != null)
			{
				IExpressionTypifier6 tcSimilar = null;
				IScope scope = null;

				ILanguageModelBuilder4 gen = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
				ICompileContext20 cwc = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid) as ICompileContext20;

				if (!bDataBreakpoint)
				{
					scope = cwc.CreateOnlineExpressionScope(cpou.SignatureId);
					tcSimilar = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, scope, true, true) as IExpressionTypifier6;
				}
				else
				{
					scope = cwc.CreateGlobalIScope();
					tcSimilar = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;
				}

				string stError;

				byte[] bytes = ByteCode.CreateConditionByteCode(MonH.DetermineTargetProps(this.OnlineDevice), ApplicationGuid, gen.CreateExpressionStatement(condition), scope, tcSimilar, out stError);

				// Condition compilation must yield both bytes and an empty error, otherwise the
				// whole breakpoint is rejected before the service is sent.
				if (bytes != null && string.IsNullOrEmpty(stError))
				{
					IDataNodeWriter cond = reg.AddDataTag(21, ContentAlignment.Align40);
					cond.Write(bytes);
					cond.AlignWithFillByte(0);
				}
				else
				{
					throw new OnlineManagerException(stError);
				}
			}

			// Execution point
			//
			if (bExecutionpoint)
			{
				// The checksum over all execution points of the application is sent with each
				// execution point.
				uint dwCRC = ((IBPManager4)APEnvironment.BPMgr).GetExecutionpointsCRC(ApplicationGuid);

				IDataNodeWriter execPoint = reg.AddDataTag(25, ContentAlignment.Align40);
				execPoint.Write(dwCRC);

				// Code to execute
				//
				if (!string.IsNullOrEmpty(stCodeToExecute) || !string.IsNullOrEmpty(stLogMessageFormat))
				{
					ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);

					IExpressionTypifier6 tcSimilar = null;
					IStatement code = null;
					IScope execCodeScope = null;

					IEnumerable<IMessage> messages = null;

					if (!bDataBreakpoint)
					{
						tcSimilar = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, cpou.SignatureId, true, true) as IExpressionTypifier6;
						ISignature sig = context.GetSignatureById(cpou.SignatureId);
						execCodeScope = context.CreateIScope(sig.Id);

						InterpretedBreakpointCode interpreter = new InterpretedBreakpointCode(context, tcSimilar, execCodeScope);

						code = interpreter.GetParseTree(stCodeToExecute, stLogMessageFormat);

						tcSimilar.TypifyAndCheckStatement(code, ref messages);
					}
					else
					{
						tcSimilar = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;
						execCodeScope = context.CreateGlobalIScope();

						InterpretedBreakpointCode interpreter = new InterpretedBreakpointCode(context, tcSimilar, execCodeScope);

						code = interpreter.GetParseTree(stCodeToExecute, stLogMessageFormat);

						ILanguageModelBuilder4 gen = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
						IStatement implicitOn = gen.CreatePragmaStatement2(null, "implicit on");
						IStatement implicitOff = gen.CreatePragmaStatement2(null, "implicit off");
						ISequenceStatement2 sequence = gen.CreateSequenceStatement(null);
						sequence.AddStatement(implicitOn);
						sequence.AddStatement(code);
						sequence.AddStatement(implicitOff);

						tcSimilar.TypifyAndCheckStatement(sequence, ref messages);
					}

					// The first typifier message aborts the call, so later messages are never
					// reported.
					foreach (IMessage message in messages)
					{
						string stFinalError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecCompileErrors");
						stFinalError = stFinalError + Environment.NewLine + message.Text;
						throw new OnlineManagerException(stFinalError);
					}
					string stError;

					byte[] bytes = ByteCode.CreateAnyByteCode(MonH.DetermineTargetProps(this.OnlineDevice), ApplicationGuid, code, execCodeScope, tcSimilar, out stError);

					if (bytes != null && string.IsNullOrEmpty(stError))
					{
						IDataNodeWriter exec = reg.AddDataTag(22, ContentAlignment.Align40);
						exec.Write(bytes);
						exec.AlignWithFillByte(0);
					}
					else
					{
						throw new OnlineManagerException(stError);
					}
				}
			}

			// Only three breakpoint errors from tag 65407 are turned into exceptions. Any other
			// result code is ignored here.
			IServiceReader tagreaders = _device.ExecuteService(res);
			foreach (IServiceTagReader atag in tagreaders)
			{
				if (atag.TagId == 65407)
				{
					ERROR bpExecutionResult = (ERROR)atag.ReadUShort();
			
					if (bpExecutionResult == ERROR.AppBPConditionTooComplex)
					{
						OnlineUtility.ThrowResultException(bpExecutionResult);
					}
					if (bpExecutionResult == ERROR.AppBPInterpCodeTooComplex)
					{
						OnlineUtility.ThrowResultException(bpExecutionResult);
					}
					if (bpExecutionResult == ERROR.AppBPBreakpointNotSet)
					{
						OnlineUtility.ThrowResultException(bpExecutionResult);
					}
				}
			}
		}
		
		/// <summary>
		/// Adds a monitoring expression to an online application for monitoring.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>

		public void AddMonitoringExpression(IMonitoringExpression monexp)
		{
			_monitoringHelper.AddMonitoringExpression(monexp);
		}
		
		/// <summary>
		/// Removes a monitoring expression from an online application.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>

		public void RemoveMonitoringExpression(IMonitoringExpression monexp)
		{
			_monitoringHelper.RemoveMonitoringExpression(monexp);
		}

		/// <summary>
		/// This returns whatever the monitoring helper reports for the update.
		/// </summary>
		private bool UpdateWatchList()
		{
			return _monitoringHelper.UpdateWatchList();
		}

		private void ResetForceList()
		{
			_monitoringHelper.ForceList.Reset();
			_flowHelper.ForceList.Reset();
		}

		/// <summary>
		/// Add a flow monitoring expression to an online application for monitoring.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>
		public void AddFlowExpression(IMonitoringExpression monexp)
		{
			_flowHelper.AddMonitoringExpression(monexp);
		}

		/// <summary>
		/// Removes a flow monitoring expression from an online application.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>
		public void RemoveFlowExpression(IMonitoringExpression monexp)
		{
			_flowHelper.RemoveMonitoringExpression(monexp);
		}

		/// <summary>
		/// Suspend a flow monitoring expression from an online application.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>
		public void SuspendFlowExpression(IMonitoringExpression monexp)
		{
			_flowHelper.SuspendFlowExpression(monexp);
		}

		/// <summary>
		/// Resume a flow monitoring expression from an online application.
		/// </summary>
		/// <param name="monexp">The monitoring expression.</param>
		public void ResumeFlowExpression(IMonitoringExpression monexp)
		{
			_flowHelper.ResumeFlowExpression(monexp);
		}

		/// <summary>
		/// Update the application internal flow list.
		/// </summary>
		private void UpdateFlowList()
		{
			_flowHelper.UpdateWatchList();
		}

		/// <summary>
		/// Create a list of breakpoints and according flows. For each breakpoint, there may be several flows.
		/// </summary>
		/// <param name="watchlist">The WatchList to analyze.</param>
		/// <returns>List of BreakpointFlows containing the breakpoints and flows.</returns>
		private LList<BreakpointFlows> SortByBreakpoints(WatchList watchlist)
		{
			int iBpCount;
			return SortByBreakpoints(watchlist, null, out iBpCount);
		}

		/// <summary>
		/// Create a list of breakpoints and according flows, and find the entry of the breakpoint
		/// the application halts on.
		/// </summary>
		/// <param name="watchlist">The WatchList to analyze.</param>
		/// <param name="context">The compile context to look the POUs up in; the reference context when null.</param>
		/// <param name="nBreakpointPouIndex">The index of the entry of the current breakpoint, or -1.</param>
		/// <returns>List of BreakpointFlows containing the breakpoints and flows.</returns>
		private LList<BreakpointFlows> SortByBreakpoints(WatchList watchlist, ICompileContext context, out int nBreakpointPouIndex)
		{
			nBreakpointPouIndex = -1;
			LList<BreakpointFlows> lbps = new LList<BreakpointFlows>();
			if (context == null)
				context = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(ApplicationGuid);
			if (context == null)
				return lbps;
			foreach (IMonitoringExpression exp in watchlist.GetExpressions())
			{
				IFlowVarRef fvr = exp.VarRef as IFlowVarRef;
				IVarRef2 vr2 = exp.VarRef as IVarRef2;
				if (fvr == null || vr2 == null || fvr.Breakpoint == null)
					continue;
				ICompiledPOU cpou = context.GetCompiledPOUById(vr2.SignatureId);
				if (cpou == null)
					continue;
				IVarRef3 vr3 = exp.VarRef as IVarRef3;
				string stInstancePath = vr3 != null && vr3.InstancePathExpression != null ? vr3.InstancePathExpression.ToString() : null;
				InsertBreakpointInfo(fvr.Breakpoint, lbps, cpou, stInstancePath, exp, fvr);
			}
			for (int i = 0; i < lbps.Count && _bpCurrent != null && _cpouCurrent != null; i++)
			{
				if (lbps[i]._bp.Offset == _bpCurrent.Offset && lbps[i]._cpou.SignatureId == _cpouCurrent.SignatureId)
				{
					nBreakpointPouIndex = i;
					break;
				}
			}
			return lbps;
		}

		/// <summary>
		/// This splits a path of the form "device.application.access" at its first two dots. With
		/// one dot, the whole input stays in stAccess and only stDevice is set. A leading dot
		/// (position 0) is not treated as a separator.
		/// </summary>
		static internal void Splitpath(string stIn, out string stDevice, out string stApplication, out string stAccess)
		{
			stDevice = null;
			stApplication = null;
			stAccess = stIn;
			// A null input makes IndexOf throw. The exception is swallowed, leaving all three
			// outputs null.
			try
			{
				int nDivPos = stIn.IndexOf('.');
				if (nDivPos > 0)
				{
					stDevice = stIn.Substring(0, nDivPos);
					stIn = stIn.Substring(nDivPos + 1);
				}
				nDivPos = stIn.IndexOf('.');
				if (nDivPos > 0)
				{
					stApplication = stIn.Substring(0, nDivPos);
					stAccess = stIn.Substring(nDivPos + 1);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Insert breakpoint and according flow information into the given list.
		/// If there is combination already, only a pair of monitoringexpressions and breakpoint flags is added.
		/// Otherwise, the full item is added.
		/// </summary>
		/// <param name="bp">Breakpoint to add</param>
		/// <param name="lbps">List of breakpoints to add to</param>
		/// <param name="cpou">compiled pou to find breakpoint in</param>
		/// <param name="stInstancePath">instance path to find breakpoint in</param>
		/// <param name="exp">flow monitoring expression the breakpoint belong to</param>
		/// <param name="fvr">vatiable reference  including expression's breakpoint</param>
		private void InsertBreakpointInfo(IBreakpoint bp, LList<BreakpointFlows> lbps, ICompiledPOU cpou, string stInstancePath, IMonitoringExpression exp, IFlowVarRef fvr)
		{
			if (bp == null)
			{
				return;
			}
			bool bFound = false;
			foreach (BreakpointFlows bpf in lbps)
			{
				// Entries are unique per breakpoint offset, POU code location and instance path.
				// Flows for the same spot are merged into one entry.
				if (bpf._bp.Offset == bp.Offset 
					&& bpf._cpou.CompiledCode.Location.Area == cpou.CompiledCode.Location.Area 
					&& bpf._cpou.CompiledCode.Location.Offset == cpou.CompiledCode.Location.Offset 
					&& bpf._stInstancePath == stInstancePath) // same line and compiled file
				{
					bFound = true;
					// A match without an expression only confirms that the entry exists and adds
					// no flow.
					if (exp == null || fvr == null)
					{
						break;
					}
					// The flag records whether this breakpoint is the flow reference's own
					// breakpoint or one shared with another reference.
					bpf._lflows.Add(new KeyValuePair<IMonitoringExpression, bool>(exp, fvr.Breakpoint==bp));
					break;
				}
			}
			if (!bFound)
			{
				BreakpointFlows bpfnew;
				bpfnew._bp = bp;
				bpfnew._cpou = cpou;
				bpfnew._stInstancePath = stInstancePath;
				bpfnew._lflows = new LList<KeyValuePair<IMonitoringExpression, bool>>();
				if (exp != null && fvr != null)
				{
					bpfnew._lflows.Add(new KeyValuePair<IMonitoringExpression, bool>(exp, fvr.Breakpoint==bp));
				}
				lbps.Add(bpfnew);
			}
		}
	}
}
