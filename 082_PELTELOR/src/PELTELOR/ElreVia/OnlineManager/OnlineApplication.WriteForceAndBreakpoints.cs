/*
 * Sends online commands for one application to its connected device: writing and forcing variable
 * values, starting the application, and setting or removing breakpoints, execution points and data
 * breakpoints. Each operation refuses a disposed object and a missing login, either directly or
 * through the overload it calls, and then builds a tagged service request that carries the session
 * id and executes it on the device. Writing and forcing collect the monitoring expressions that
 * have prepared values, let a Before handler cancel by setting an exception on the event args,
 * execute the request, clear the prepared values and raise a notification event. The
 * Set*Breakpoint overloads parse and type-check an optional condition string, then hand everything
 * to SetBreakpoint with flags for temporary, execution point and data breakpoints. Defining DEBUG
 * here keeps the Debug.Assert and Debug.WriteLine calls compiled in, whatever the build
 * configuration.
 */
#define DEBUG

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IDisposable, 
										IOnlineApplication22,
										IOnlineInstrumentationProvider
	{
		/// <summary>
		/// writes a single or multiple variables
		/// </summary>
		/// <access>
		/// public
		/// </access>
		public void WriteVariables(IOnlineVarRef[] ovrs)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Holds only the expressions the writer accepted, and decides whether the service runs
			// at all; the cancel args and the clearing of prepared values both use this list.
			LList<IMonitoringExpression> writtenChildren = new LList<IMonitoringExpression>();
			// Set when a flow variable has a prepared value; flow values are never put into the
			// write request and are applied by DefineFlowValues after it.
			bool bFlowValues = false;

			if (!IsLoggedIn) throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

			// Only the "before" download id goes into the application header, next to the session
			// id.
			Guid guidIdAfter = Guid.Empty, guidIdBefore = Guid.Empty;
			((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetDownloadIds(ApplicationGuid, out guidIdAfter, out guidIdBefore);

			// A new writer is made for each call, and the calls must run in order: CreateService
			// with the write command, the header, BeginExpressions, then the expressions and
			// finally EndExpressions.
			IMonitoringServiceWriter monServiceWriter = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
			monServiceWriter.CreateService(EMonitoringServiceCmd.EWrite);

			monServiceWriter.WriteAppHeader(ApplicationSessionId, guidIdBefore);
			monServiceWriter.BeginExpressions();

			// Maps each variable reference to its monitoring expression, whose PreparedValue holds
			// the value waiting to be sent.
			IMonitoringExpression[] amoniexps = APEnvironment.OnlineMgr.GetMonitoringExpressions(ovrs);
			Debug.Assert(amoniexps != null);

			// implicit retain variables are looked up in the global scope
			IScope globalScope = null;
			ISignature retainSignature = null;
			// Implicit retain lookup is enabled only when the compile context exists and has the
			// retain definitions signature; the global scope is created only in that case and is
			// reused for every expression.
			ICompileContext compileContext = ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetCompileContext(ApplicationGuid);
			if (compileContext != null)
			{
				retainSignature = ((ICompileContextCommon)compileContext).GetSignature("__var__retain__definitions");
				if (retainSignature != null)
				{
					globalScope = compileContext.CreateGlobalIScope();
				}
			}

			try
			{
				foreach (IMonitoringExpression moniexp in amoniexps)
				{
					// Expressions without a prepared value are skipped, and so are forced ones, so
					// a plain write never changes a forced variable.
					if (moniexp.PreparedValue != null && !moniexp.Forced)
					{
						if (moniexp.VarRef is IFlowVarRef)
						{
							bFlowValues = true;
						}
						else
						{
							string stWarning = null;

							if (retainSignature != null)
							{
								// The implicit retain counterpart is added before the variable
								// itself, so it comes first in the request; when no counterpart is
								// found the warning stays null and nothing is traced.
								IMonitoringExpression retainExp = LookForImplicitRetainVariables(retainSignature, moniexp, compileContext, globalScope);
								if (retainExp != null && monServiceWriter.AddWriteExpression(retainExp, out stWarning))
								{
									writtenChildren.Add(retainExp);
								}
								else if (!String.IsNullOrEmpty(stWarning))
								{
									Debug.WriteLine(stWarning);
								}
							}

							// A rejected expression does not stop the loop; it is only left out of
							// the request and out of writtenChildren, and its warning is traced.
							if (monServiceWriter.AddWriteExpression(moniexp, out stWarning))
							{
								writtenChildren.Add(moniexp);
							}
							else if (!String.IsNullOrEmpty(stWarning))
							{
								Debug.WriteLine(stWarning);
							}
						}
					}
				}
				// The expression list is closed even when nothing was added, but the service below
				// runs only when at least one expression was accepted.
				monServiceWriter.EndExpressions();

				if (writtenChildren.Count > 0)
				{
					bool bCancel = false;
					OnlineCancelEventArgs2 args = new OnlineCancelEventArgs2(this._onlapplobjectguid, writtenChildren.ToArray());

					// raise event
					if (BeforeWriteVariables != null)
					{
						this.BeforeWriteVariables(this, args);
						// Cancelling does not throw: the request is not executed and the prepared
						// values stay in place for a later attempt.
						if (args.Exception != null)
						{
							bCancel = true;
						}
					}

					// service execution
					if (!bCancel)
					{
						// The reply is not read here; when this call returns without throwing, the
						// write counts as done.
						_device.ExecuteService(monServiceWriter.GetServiceWriter());

						// clear prepared values
						foreach (IMonitoringExpression child in writtenChildren)
						{
							// Clearing the values means that calling again with the same
							// references sends nothing until new values are prepared.
							child.PreparedValue = null;
						}
					}
				}

				if (bFlowValues)
				{
					// This runs whether or not a handler cancelled the write request.
					DefineFlowValues();
					_bFlowValuesDefined = true;
				}

				// raise event
				if ((writtenChildren.Count > 0 || bFlowValues) && OnWritingVariables != null)
					OnWritingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.Write, null));
			}
			catch (Exception ex)
			{
				// An EndOfBufferException first raises an EndOfBuffer notification; every
				// exception is then rethrown unchanged. Exceptions thrown while the header is
				// built happen outside this try and raise no event.
				if (ex is EndOfBufferException && OnWritingVariables != null)
					OnWritingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.EndOfBuffer, null));
				throw;
			}
		}

		/// <summary>
		/// forces a single or multiple variables
		/// </summary>
		/// <access>
		/// public
		/// </access>
		public void ForceVariables(IOnlineVarRef[] ovrs)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Holds the expressions the writer accepted for forcing; the cancel args and the
			// status update below use only these.
			LList<IMonitoringExpression> forcedChildren = new LList<IMonitoringExpression>();
			
			if (!IsLoggedIn) throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
					
			Guid guidIdAfter = Guid.Empty, guidIdBefore = Guid.Empty;
			((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetDownloadIds(ApplicationGuid, out guidIdAfter, out guidIdBefore);
		
			IMonitoringServiceWriter monServiceWriter = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
			monServiceWriter.CreateService(EMonitoringServiceCmd.EForce);

			monServiceWriter.WriteAppHeader(ApplicationSessionId, guidIdBefore);
			monServiceWriter.BeginExpressions();

			IMonitoringExpression[] amoniexps = APEnvironment.OnlineMgr.GetMonitoringExpressions(ovrs);
			Debug.Assert(amoniexps != null);
		    
			foreach (IMonitoringExpression moniexp in amoniexps)
			{
				// Unlike writing, the Forced state is not checked here, so forced variables can be
				// forced again or released through the Unforce markers.
				if (moniexp.PreparedValue != null)
				{
					string stWarning;
					
					if (monServiceWriter.AddForceExpression(moniexp, out stWarning))
					{
						forcedChildren.Add(moniexp);
					}
					else
					{
						// Here the warning is traced even when it is null or empty.
						Debug.WriteLine(stWarning);
					}
				}
			}
			monServiceWriter.EndExpressions();

			if (forcedChildren.Count > 0)
			{
                // Starts as OK, so a cancelled force never reaches the exception at the end.
                MonitoringErrorCode forceStatus = MonitoringErrorCode.OK;
				
				bool bCancel = false;
				OnlineCancelEventArgs2 args = new OnlineCancelEventArgs2(this._onlapplobjectguid, forcedChildren.ToArray());
				
				// raise event
				if (BeforeForceVariables != null)
				{
					this.BeforeForceVariables(this, args);
					if (args.Exception != null)
					{
						bCancel = true;
					}
				}
					
				// service execution
				if (!bCancel)
				{
					IServiceReader reader = _device.ExecuteService(monServiceWriter.GetServiceWriter());
					// The device reply is turned into a single status that applies to every forced
					// expression.
					forceStatus = monServiceWriter.CheckForceReply(reader);
					
					// update monitoringexpressions and clear prepared values
					foreach (IMonitoringExpression child in forcedChildren)
					{						 
						// Forced becomes true only when the reply is OK and the prepared value was
						// a real value rather than Unforce or UnforceAndRestore. For example,
						// Unforce with an OK reply gives false, and any value with a failed reply
						// gives false. Prepared values are cleared in every case.
						child.Forced = (forceStatus == MonitoringErrorCode.OK && child.PreparedValue != PreparedValues.Unforce && child.PreparedValue != PreparedValues.UnforceAndRestore);
						child.PreparedValue = null;
					}

					// raise event
					if (OnForcingVariables != null)
						OnForcingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.Force, null));
				}
                
                // A status other than OK is reported as the no-memory force error, after the
                // expressions are updated and the event is raised.
                if (forceStatus != MonitoringErrorCode.OK)
                {
                    throw new OnlineManagerException(Strings.ErrorForceFailed_NoMemory);
                }
			}
		}

        public void Start()
        {
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            // The start request carries only the session id inside the selector tag.
            PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter tsw0 = _device.CreateService(
				(long) Services.Application, (ushort) ApplicationServices.Start);

			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter node0 = tsw0.AddComplexTag(
				(uint) TagsApplication.Selector);
			node0.AddDataTag((uint)TagsApplication.SessionID, ContentAlignment.Align40).Write(_dwSessionId); 

			// ignore online execptions, any restart allowed     
			PELTELOR.ElreVia.Core.Online.IServiceReader sr1 = null;
			// Execution failures are traced and swallowed, which leaves sr1 null. The status check
			// is then skipped, and the position is still reset and the status read again.
			try
			{
				sr1 = _device.ExecuteService(tsw0);
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Starting the application failed: " + ex.Message);     
			}

			if (sr1 != null)
            {
                foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader stag in sr1)
				{
					if (stag.TagId == (int) TagsApplication.Status)
					{
						// A Status tag other than AppOK is passed to ThrowResultException before
						// the position is reset.
						ERROR status = (ERROR)stag.ReadUShort();
						if (status != ERROR.AppOK)
						{
							OnlineUtility.ThrowResultException(status);
						}                      
					}
				} 
            }

            //command was successfully ->update current position
            _dlCurrentPosition = null;

            // With the stop position cleared, listeners are told that the current position
            // changed, and ReadStatus then refreshes the application state.
            if (CurrentPositionChanged != null)
                CurrentPositionChanged(this, new OnlineEventArgs(ApplicationGuid));

			ReadStatus();
		}

		public void ClearPermanentBreakpoint(ICompiledPOU cpou, IBreakpoint breakpoint)
		{
			// The absolute code address is the POU code offset plus the breakpoint offset, in the
			// POU's area. For example, code at offset 0x200 with a breakpoint offset of 0x14 gives
			// 0x214. The disposal and login checks run only in the overload called below.
			int iOffs = cpou.CompiledCode.Location.Offset + breakpoint.Offset;
			ushort iAreaStart = cpou.CompiledCode.Location.Area;

			DataLocation dl = new DataLocation(iAreaStart, iOffs);
            ClearPermanentBreakpoint(dl);
		}

		/// <summary>
		/// Clears the data breakpoint.
		/// </summary>
		/// <param name="stData">symbolic expression of the data variable to clear from the PLC</param>
		/// <param name="nLength">length of the data variable to clear from the PLC</param>
		public void ClearDataBreakpoint(String stData, int nLength)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
			
			if (!IsLoggedIn)
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

			// When the symbolic name does not resolve, or its address is not absolute, the method
			// returns silently and sends no request.
			IVarRef varRef = (((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetVarReference(ApplicationGuid, stData));
			if (varRef != null)
			{
				if (varRef.AddressInfo is IAbsoluteAddressInfo)
				{
					IAbsoluteAddressInfo ai = (varRef.AddressInfo as IAbsoluteAddressInfo);
		
					// Area and size come from the address info and are narrowed to ushort for the
					// request.
					ushort iAreaStart = (ushort)ai.Area;
					int iOffs = ai.Offset;
					ushort iSize = (ushort)ai.Size;
			
					// create service request
					PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter tsw0 = _device.CreateService((long)Services.Application, (ushort)BreakpointServices.BPRemove);
					PELTELOR.ElreVia.Core.Online.IComplexNodeWriter node0 = tsw0.AddComplexTag((uint)TagsBreakpoint.Selector);
					node0.AddDataTag((uint)TagsBreakpoint.SessionID, ContentAlignment.Align40).Write(_dwSessionId);
					// The data-address payload is written as area, size, offset. Code addresses
					// are written as area and offset only.
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter node1 = node0.AddDataTag((uint)TagsBreakpoint.BPDataAddress, ContentAlignment.Align40);	
					node1.Write(iAreaStart);
					node1.Write(iSize);
					node1.Write(iOffs);
			
					// service execution
					_device.ExecuteService(tsw0);
				}
			}
		}

		public void ClearPermanentBreakpoint(IDataLocation datloc)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
			
			if (!IsLoggedIn)
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			
			IDataLocation dl = datloc;            
			int iOffs = dl.Offset;
			ushort iAreaStart = dl.Area;            
			
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter tsw0 = _device.CreateService(
				(long) Services.Application, (ushort) BreakpointServices.BPRemove);

			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter node0 = tsw0.AddComplexTag(
				(uint) TagsBreakpoint.Selector);
			node0.AddDataTag((uint)TagsBreakpoint.SessionID, ContentAlignment.Align40).Write(_dwSessionId);
			// The code address uses BPAddress with Align42, written as area followed by offset.
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter node1 = node0.AddDataTag((uint)TagsBreakpoint.BPAddress, ContentAlignment.Align42);
			node1.Write(iAreaStart);
			node1.Write(iOffs);

			PELTELOR.ElreVia.Core.Online.IServiceReader sr0 = _device.ExecuteService(tsw0);

			foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader rTag in sr0)
			{
				if (rTag.TagId == (uint)TagsBreakpoint.Status)
				{
					ERROR status = (ERROR)rTag.ReadUShort();
					// Only AppBPBreakpointNotDeleted is passed on as an exception; every other
					// status in the reply is ignored.
					if (status == ERROR.AppBPBreakpointNotDeleted)
					{
						OnlineUtility.ThrowResultException(status);
					}
				}
			}
		}

        /// <summary>
        ///  Removes an execution point.
        /// </summary>
        /// <param name="cpou">The compiled POU.</param>
        /// <param name="breakpoint">The breakpoint (which already has already been removed from the BP-Manager!).</param>
		public void ClearExecutionpoint(ICompiledPOU cpou, IBreakpoint breakpoint)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			if (!IsLoggedIn)
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

			// Same address calculation as the permanent breakpoint: the POU code offset plus the
			// breakpoint offset.
			int iOffs = cpou.CompiledCode.Location.Offset + breakpoint.Offset;
			ushort iAreaStart = cpou.CompiledCode.Location.Area;

			// create service request
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter tsw0 = _device.CreateService((long)Services.Application, (ushort)BreakpointServices.BPRemove);
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter node0 = tsw0.AddComplexTag((uint)TagsBreakpoint.Selector);
			node0.AddDataTag((uint)TagsBreakpoint.SessionID, ContentAlignment.Align40).Write(_dwSessionId);
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter node1 = node0.AddDataTag((uint)TagsBreakpoint.BPAddress, ContentAlignment.Align42);
			node1.Write(iAreaStart);
			node1.Write(iOffs);
			// The CheckCRC tag is added with no payload and is followed by the CRC tag.
			node0.AddDataTag((uint)TagsBreakpoint.CheckCRC, ContentAlignment.Align40);

			// The CRC is read from the breakpoint manager after this execution point has left it,
			// so it describes the remaining set.
			uint executionpointsCRC = ((IBPManager4)APEnvironment.BPMgr).GetExecutionpointsCRC(ApplicationGuid);
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter node3 = node0.AddDataTag((uint)TagsBreakpoint.CRC, ContentAlignment.Align40);
			node3.Write(executionpointsCRC);

			// service execution
			_device.ExecuteService(tsw0);
		}

        public void SetNextStatement(IBreakpoint breakpoint, ICompiledPOU compiledPOU)
        {
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

			// The next-step request points at the chosen statement's absolute address, written as
			// area and then the offset as uint.
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter tsw0 = _device.CreateService((long)Services.Application, (ushort)BreakpointServices.BPNextStep);
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter node0 = tsw0.AddComplexTag((uint)TagsBreakpoint.Selector);
			node0.AddDataTag((uint)TagsBreakpoint.SessionID, ContentAlignment.Align40).Write(_dwSessionId); 
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter node1 = node0.AddDataTag((uint)TagsBreakpoint.BPAddress, ContentAlignment.Align42);
			
			ushort iAreaStart = compiledPOU.CompiledCode.Location.Area;
			int iOffs = compiledPOU.CompiledCode.Location.Offset + breakpoint.Offset; 
			uint dwSuccessorLength = (uint)breakpoint.AssemblySuccessors.Length;

			node1.Write(iAreaStart);
            node1.Write((uint) iOffs);

            // R- und Registerbasis beim AB-Wechsel übergeben 
			ICodegenerator10 codeGen = (((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetCompileContext(ApplicationGuid).Codegenerator as ICodegenerator10);

            PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint2 breakpoint2 = (breakpoint as PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint2);
			// The DataBase tag is added only when the breakpoint implements IBreakpoint2 with a
			// non-negative AreaGPRegister, the code generator is ICodegenerator10 with a
			// non-negative FloatingGPRegister, and the runtime is at least the version checked
			// below. Otherwise only the address is sent.
			if (breakpoint2 != null && breakpoint2.AreaGPRegister >= 0 && codeGen != null && codeGen.FloatingGPRegister >= 0)
            {
                var runtimeVersion = this.GetRuntimeVersion();
                if (runtimeVersion >= new Version(3,5,12,0))  //only telegram if supported by Runtime
                {
                   PELTELOR.ElreVia.Core.Online.IDataNodeWriter  node2 = node0.AddDataTag((uint)TagsBreakpoint.DataBase, ContentAlignment.Align40);
                    // Payload order is floating register (ushort), area (ushort), offset (uint).
                    ushort iFloatingGPRegNew = (ushort)codeGen.FloatingGPRegister;
                    ushort iAreaGPRegNew = (ushort)breakpoint2.AreaGPRegister;
                    uint iOffsetGPRegNew = (uint)breakpoint2.OffsetGPRegister;
            		
                    node2.Write(iFloatingGPRegNew);
                    node2.Write(iAreaGPRegNew);
                    node2.Write(iOffsetGPRegNew);
                }
            }

            _device.ExecuteService(tsw0);
        }

		public void SetPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, String stInstancePath, String[] tasks, HitCountCondition hitCountCondition, int nHitCount)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Unconditional and non-temporary: no execution point, no condition, no code or log
			// text, and not a data breakpoint.
			SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false, false, null, String.Empty, String.Empty, false, String.Empty);
		}
		public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, String stInstancePath, String[] tasks, HitCountCondition hitCountCondition, int nHitCount, String stCondition)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Passes execution point false and empty code and log strings to the string-condition
			// overload.
			SetConditionalBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false, stCondition, String.Empty, String.Empty);
		}
		public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, String stInstancePath, String[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, String stCondition, String stCodeToExecute, String stLogMessageFormat)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			IExpression condition = null;

			// A null or empty condition leaves condition null, so the breakpoint is unconditional.
			if (!String.IsNullOrEmpty(stCondition))
			{
				ILanguageModelBuilder4 lmBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
				// The scope is built from the POU's signature, so the condition can name that
				// POU's variables.
				IScope scope = (APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid) as ICompileContext20).CreateOnlineExpressionScope(compiledPOU.SignatureId);
				IExpressionTypifier6 expressionTypifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, scope, true, true) as IExpressionTypifier6;

				// Parse and typify expression
				condition = lmBuilder.ParseExpression(stCondition, true);
				
				IEnumerable<IMessage> messages;
				expressionTypifier.TypifyAndCheckExpression(condition, out messages);
				// The first message of any severity aborts with an exception that holds its text,
				// and nothing is set on the device.
				foreach (IMessage message in messages)
				{
					//we simply build an exception for any message, since there is no expression validation yet
					throw new OnlineManagerException(ExecutionpointStrings.BPCond_VarUnknown + Environment.NewLine + message.Text);
				}
			}
			SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false, bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, false, String.Empty);

		}
		public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, String stInstancePath, String[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, IExpression condition, String stCodeToExecute, String stLogMessageFormat)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
			// The already parsed expression is passed on without type checking.
			SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false, bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, false, String.Empty);
		}
		public void SetDataBreakpoint(String stData, int nLength, String[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, String stCondition, String stCodeToExecute, String stLogMessageFormat)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			IExpression condition = null;
			if (!String.IsNullOrEmpty(stCondition))
			{
				ILanguageModelBuilder4 lmBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
				// No POU scope is built here; the typifier is created for the application with -1
				// in place of a scope.
				IExpressionTypifier6 expressionTypifier = ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;

				// Parse and typify expression
				condition = lmBuilder.ParseExpression(stCondition, true);

				IEnumerable<IMessage> messages;
				expressionTypifier.TypifyAndCheckExpression(condition, out messages);
				foreach (IMessage message in messages)
				{
					//we simply build an exception for any message, since there is no expression validation yet
					throw new OnlineManagerException(ExecutionpointStrings.BPCond_VarUnknown + Environment.NewLine + message.Text);
				}
			}
			// A data breakpoint has no POU, breakpoint or instance path; the data flag is true,
			// and stData carries the symbolic name to SetBreakpoint.
			SetBreakpoint(null, null, String.Empty, tasks, hitCountCondition, nHitCount, false, bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, true, stData);
		}
		public void SetTemporaryBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, String stInstancePath, String[] tasks)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
			
			// A temporary breakpoint ignores hit counts (Ignore with a count of 0) and sets the
			// temporary flag.
			SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, HitCountCondition.Ignore, 0, true, false, null, String.Empty, String.Empty, false, String.Empty);
		}
	}
}
