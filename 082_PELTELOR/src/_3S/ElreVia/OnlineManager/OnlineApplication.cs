/*
 * Drives two polling paths against the online device: flow control and regular monitoring, and
 * also starts reading the forced-variable list. For flow control, DefineFlowValues registers one
 * container per breakpoint on the device. CreateReadMonitoringService assigns flow ids into
 * _dicflows and _dicdoreached. ReadFlowValues then polls values, and FlowCallback maps the
 * returned ids back to watch expressions. For monitoring, ReadMonitoringValues sends one read
 * request, and MonitoringCallback distributes the values; after a buffer overflow it re-requests
 * the missing expressions through _pendingMonitoringExpressions. _flowAsyncResult and
 * _monitoringAsyncResult act as in-flight guards, so only one request of each kind is outstanding
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using LangModel = PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineApplication : IOnlineApplication22, IOnlineApplication21, IOnlineApplication20, IOnlineApplication19, IOnlineApplication18, IOnlineApplication17, IOnlineApplication16, IOnlineApplication15, IOnlineApplication14, IOnlineApplication13, IOnlineApplication12, IOnlineApplication11, IOnlineApplication10, IOnlineApplication9, IOnlineApplication8, IOnlineApplication7, IOnlineApplication6, IOnlineApplication5, IOnlineApplication4, IOnlineApplication3, IOnlineApplication2, IOnlineApplication, IOnlineInstrumentationProvider, IDisposable
    {
        /// <summary>
        /// Resolves an instance path to an absolute area and offset. The sentinels 0xffff and
        /// 0xffffffff are returned when the path is empty or cannot be resolved, when the address
        /// is not absolute, or when any exception occurs. The offset also stays at its sentinel
        /// when the resolved area itself is 0xffff.
        /// </summary>
        private void GetInstancePathAreaOffset(string stInstancePath, out UInt16 usArea, out uint uiOffset)
        {
            usArea = 0xffff;
            uiOffset = 0xffffffff;
            if (!string.IsNullOrEmpty(stInstancePath))
            {
                try
                {
                    // determine the instance area/offset
                    LangModel.IVarRef vr = ((LangModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(stInstancePath);
                    if (vr != null && vr.AddressInfo is LangModel.IAbsoluteAddressInfo)
                    {
                        LangModel.IAbsoluteAddressInfo aais = vr.AddressInfo as LangModel.IAbsoluteAddressInfo;
                        usArea = (UInt16)aais.Area;
                        if (usArea != 0xffff)
                            uiOffset = (uint)aais.Offset;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Completion handler for the request sent by ReadFlowValues. Each otFlowControl tag
        /// carries a var id, a value, a byte count and the bytes. The id is looked up in _dicflows
        /// as filled by CreateReadMonitoringService during the last DefineFlowValues; ids not found
        /// there are skipped.
        /// </summary>
        private void FlowCallback(IAsyncResult asyncResult)
        {
			if (asyncResult != _flowAsyncResult)
				return;

			// Records every expression that received a value in this reply, so that expressions
			// left out can be marked NotDefinedInCode afterwards.
			LDictionary<IMonitoringExpression,IMonitoringExpression> dicprocessed 
				= new LDictionary<IMonitoringExpression,IMonitoringExpression>();
			try
			{
				IServiceReader sr = ((IOnlineDevice)GetDevice()).EndExecuteService(asyncResult);
				bool bnocmpmon = MonH.UseCmpMonitor2(_device);
				MonH.TargetProps targetprops = MonH.DetermineTargetProps(_device);
				foreach (IServiceTagReader tr in sr)
				{
					if (tr.TagId == (long)OnlineTag.otFlowControl)
					{
						UInt16 varid = tr.ReadUShort();
						Int16 newval = tr.ReadShort();
						if (!_dicflows.ContainsKey(varid))
							continue;
						IMonitoringExpression monexp = _dicflows[varid];
                        dicprocessed[monexp] = monexp;
                        // A negative size makes the array allocation throw; the outer catch
                        // handles that like any other failed read.
                        Int16 valsize = tr.ReadShort();
						byte[] val = new byte[valsize];
						for (Int16 i=0; i<valsize; i++)
							val[i] = tr.ReadByte();
						if (monexp.VarRef is LangModel.IFlowVarRef)
						{
							LangModel.IFlowVarRef flw = (LangModel.IFlowVarRef)monexp.VarRef;
							// A nonzero value counts as reached, except while stepping, when the
							// current breakpoint is never reported as reached.
							bool bDoReached = (newval != 0);
							//if we are stepping over a function we are reporting wrong breakpoints
							//so don't mark them as reached
							if (_dlCurrentPosition != null)
							{
								if (_bpCurrent != null && flw.Breakpoint == _bpCurrent)
									bDoReached = false;
							}
							// Outside the CmpMonitor2 path, bit-access values are evaluated in
							// place using the target's byte order and byte support.
							if (!bnocmpmon)
							{
								LangModel.ByteOrder bytor = MonH.TargetByteOrderToByteOrder(targetprops.targetByteOrder);
								MonitoringServiceReaderOld.EvaluateBitAccess(flw.AddressInfo, val, targetprops.bByteSupport, bytor);
							}
							
							// tell UI
							if (flw.ReadAccess)
							{
								monexp.RawValue = val;

								flw.Reached = bDoReached;
								if (monexp is IMonitoringExpression2)
									((IMonitoringExpression2)monexp).Reached = flw.Reached;
							}
							else
							{
								// For expressions without read access, the flag registered with
								// the id decides whether the value is treated as a reached marker
								// or stored as a raw value.
								if(_dicdoreached[varid])
								{
									flw.Reached = bDoReached;
									if (monexp is IMonitoringExpression2)
										((IMonitoringExpression2)monexp).Reached = flw.Reached;
								}
								else
									monexp.RawValue = val;
							}
						}
					}
					else if (tr.TagId == (long)OnlineTag.otStatus)
					{
						// A non-success status throws; the catch below then resets the timestamp.
						ERROR result = (ERROR)tr.ReadUShort();
						if (result != ERROR.SUCCESS)
							OnlineUtility.ThrowResultException(result);
					}
				}
				// Any active expression that got no value in this reply is marked
				// NotDefinedInCode.
				foreach (IMonitoringExpression expr in _flowHelper.WatchList.GetExpressions())
				{
					if (!expr.MonitoringSuspended && !dicprocessed.ContainsKey(expr))
						expr.State = VarRefState.NotDefinedInCode;
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				// Resetting the timestamp makes ReadFlowValues wait at least 150 ms before
				// retrying.
				_flowTimeStamp = DateTime.Now;
			}
			finally
			{
				// Clearing the guard allows the next ReadFlowValues call to send a new request.
				_flowAsyncResult = null;
			}
        }

		/// <summary>
		/// Polling entry for flow values. It returns without sending when logged out, when a
		/// request is already in flight, when less than 150 ms have passed since _flowTimeStamp, or
		/// when the device has suspended updates. For example, an elapsed time of 100 ms returns;
		/// an elapsed time of -5 s, meaning the clock moved back, resets the stamp and continues.
		/// </summary>
		private void ReadFlowValues()
		{
            if (!this.IsLoggedIn)
                return;
			if (_flowAsyncResult != null)
				return;
			
			TimeSpan ts = DateTime.Now - _flowTimeStamp;
			if (ts < TimeSpan.Zero)
				_flowTimeStamp = DateTime.Now;
			else if (ts < new TimeSpan(0, 0, 0, 0, 150))
				return;

            IOnlineDevice15 dev15 = this.OnlineDevice as IOnlineDevice15;
            if (dev15 != null && dev15.AreStatusAndMonitoringUpdatesSuspended)
                return;

            try
			{
				// Each tag 22 entry holds the POU code area, the instance area, the absolute
				// breakpoint offset and the instance offset. For example, a code offset of 0x1000
				// and a breakpoint offset of 0x20 give 0x1020.
				ITaggedServiceWriter sw = this.OnlineDevice.CreateService(OnlineServiceId.Plc, 51);
				IComplexNodeWriter cw = sw.AddComplexTag((long)OnlineTag.otData);
				IDataNodeWriter dw1 = cw.AddDataTag((long)OnlineTag.otClient, ContentAlignment.Align40);
				dw1.Write(_dwSessionId);
				foreach (BreakpointFlows bpflows in SortByBreakpoints(_flowHelper.WatchList))
				{
					IDataNodeWriter dw2 = cw.AddDataTag(22, ContentAlignment.Align40);
					dw2.Write((UInt16)bpflows._cpou.CompiledCode.Location.Area);
					UInt16 iInstance_Area;
					uint iInstance_Offset;
					GetInstancePathAreaOffset(bpflows._stInstancePath, out iInstance_Area, out iInstance_Offset);
					dw2.Write(iInstance_Area);
					dw2.Write((uint)(bpflows._cpou.CompiledCode.Location.Offset + bpflows._bp.Offset));
					dw2.Write(iInstance_Offset);
				}
				// If the callback ran inside BeginExecuteService, _flowAsyncResult would not yet
				// be assigned, so FlowCallback would return at its stale check. That is why this
				// explicit call is what handles a synchronous completion.
				_flowAsyncResult = this.OnlineDevice.BeginExecuteService(sw, FlowCallback, null);
				if (_flowAsyncResult.CompletedSynchronously)
					FlowCallback(_flowAsyncResult);
			}
			catch (Exception)
			{
				// Any failure clears the guard so that the next poll can retry.
				_flowAsyncResult = null;
			}
			
		}

		/// <summary>
		/// Rebuilds the flow-control registration on the device. It returns false only while a flow
		/// read is in flight; otherwise it returns true, including after logout, a suppressed
		/// reentrant call or a swallowed failure. UpdateFlowList runs before the login check.
		/// </summary>
		private bool DefineFlowValues()
		{
			// update the watchlist
			if (_flowAsyncResult != null)
				return false;
            UpdateFlowList();
			if (!this.IsLoggedIn)
			{
				foreach (IMonitoringExpression expr in _flowHelper.WatchList.GetExpressions())
				{
					if (!expr.MonitoringSuspended)
						expr.State = VarRefState.NotAccessible;
				}
				_dicflows.Clear();
				_dicdoreached.Clear();
				// Logging out discards all id mappings, so stale ids from FlowCallback can no
				// longer match.
				_flowvarid = 0;
				return true;
			}

			// if we touch the server and flow mode execution is to be established (reentrance),
			// then suppress the call
			if (_bFlowReentranceBreak)
			{
				// _bFlowReentranceBreak is set while FlowControlEnabled is being turned off below.
				// Any DefineFlowValues call reached during that time returns here.
				return true;
			}

			// some flow controll info has changed
			try
			{
				// reset _dic and _flowvarid
				_dicflows.Clear();
				_dicdoreached.Clear();
				// Ids restart at 0 for each registration, and CreateReadMonitoringService numbers
				// the expressions upward from there.
				_flowvarid = 0;
				LangModel.ICompileContext contx 
					= ((LangModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(ApplicationGuid);
				int iBreakpoint_PouIndex = -1;
				LList<BreakpointFlows> bpflowslst = SortByBreakpoints(_flowHelper.WatchList, contx, out iBreakpoint_PouIndex);
				// If no POU index was found, -1 is replaced by 0 before it is written into the
				// client tag.
				if (iBreakpoint_PouIndex == -1)
					iBreakpoint_PouIndex = 0;

				ITaggedServiceWriter sw = this.OnlineDevice.CreateService(OnlineServiceId.Plc, (int)OnlinePlcService.FlowControlEx);
				IComplexNodeWriter cw = sw.AddComplexTag((long)OnlineTag.otData);
				IDataNodeWriter dw1 = cw.AddDataTag((long)OnlineTag.otClient, ContentAlignment.Align40);
				dw1.Write(_dwSessionId);
				dw1.Write(iBreakpoint_PouIndex);
				// monitoring we use for controling flows by breakpoints
				for (int j = 0; j < bpflowslst.Count; j++)
				{
					BreakpointFlows bpFlows = bpflowslst[j];
					// Breakpoints without successors get no container.
					if (bpFlows._bp.AssemblySuccessors == null)
						continue;
					UInt16 usSuccessorsCnt = (UInt16)bpFlows._bp.AssemblySuccessors.Length;

					int iIndex_Container = -1;
					try
					{
						IComplexNodeWriter cw_Container
							= cw.AddComplexTag((long)OnlineTag.otData2);    // container per breakpoint
						// Remembers this container's position so that, if the buffer runs out
						// while it is being filled, the partial container is removed. The loop
						// then moves on to the next breakpoint.
						iIndex_Container = cw.Count - 1;

						IDataNodeWriter dw_Container
							= cw_Container.AddDataTag((long)OnlineTag.otDataPrepend, ContentAlignment.Align40);
						// Prepend layout: code area, successor count, the literal 3, the absolute
						// breakpoint offset, then the absolute offset of each successor. For
						// example, a code offset of 0x1000 with successors {0x24, 0x30} writes
						// 0x1024 and 0x1030.
						dw_Container.Write(bpFlows._cpou.CompiledCode.Location.Area);
						dw_Container.Write(usSuccessorsCnt);
						dw_Container.Write(3);
						dw_Container.Write((uint)(bpFlows._cpou.CompiledCode.Location.Offset + bpFlows._bp.Offset));
						foreach (int iSuccessor in bpFlows._bp.AssemblySuccessors)
						{
							uint iSuccOffset = (uint)(bpFlows._cpou.CompiledCode.Location.Offset + iSuccessor);
							dw_Container.Write(iSuccOffset);
						}

                        // The F1 and F2 tags are written only when an instance path exists; any
                        // exception while building them is swallowed.
                        if (!string.IsNullOrEmpty(bpFlows._stInstancePath))
                        {
						    try
						    {
							    // determine the instance area/offset
							    UInt16 iInstance_Area = 0xffff;
							    int iInstance_Offset = -1;
							    int iInstance_PointerOffset = -1;
							    LangModel.IVarRef vr = ((LangModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(bpFlows._stInstancePath);
							    if (vr != null && vr.AddressInfo is LangModel.IAbsoluteAddressInfo)
							    {
								    LangModel.IAbsoluteAddressInfo aais = vr.AddressInfo as LangModel.IAbsoluteAddressInfo;
								    LangModel.ISignature fbsig = null;
								    LangModel.IVariable v = null;
								    if (contx != null)
									    fbsig = contx.GetSignatureById(bpFlows._cpou.SignatureId);
								    if (fbsig != null)
									    v = fbsig["__INSTANCEPOINTER"];

								    if (v != null)
								    {
									    iInstance_Area = (UInt16)aais.Area;
									    iInstance_Offset = aais.Offset;
									    iInstance_PointerOffset = v.DataLocation.Offset;
									    bool bStackDisplacementReverse = false;
									    LangModel.ICodegenerator3 cg3 = contx.Codegenerator as LangModel.ICodegenerator3;
										if (cg3 != null)
											bStackDisplacementReverse = cg3.GetProperty(LangModel.CodegeneratorProperties.CgpIsStackDisplacementReverse);
									    // StackDisplacement is added only when the offset's sign
									    // matches the stack direction. For example, offset 8 with
									    // displacement 16 and no reversal gives 24, while offset
									    // -8 with no reversal stays -8.
									    if ((iInstance_PointerOffset >= 0 && !bStackDisplacementReverse) || (iInstance_PointerOffset < 0 && bStackDisplacementReverse))
										    iInstance_PointerOffset += contx.Codegenerator.StackDisplacement;
								    }
							    }
                                IDataNodeWriter dw_ContainerF1
                                        = cw_Container.AddDataTag((long)OnlineTag.otDataF1, ContentAlignment.Align40);
                                // F1 layout: uint 0, ushort 0, instance area, instance offset,
                                // pointer offset, uint 0.
                                dw_ContainerF1.Write((uint)(0));
                                dw_ContainerF1.Write((UInt16)0);
                                dw_ContainerF1.Write(iInstance_Area);
                                dw_ContainerF1.Write(iInstance_Offset);
                                dw_ContainerF1.Write(iInstance_PointerOffset);
                                dw_ContainerF1.Write((uint)0);

                                IDataNodeWriter dw_ContainerF2
						            = cw_Container.AddDataTag((long)OnlineTag.otDataF2, ContentAlignment.Align40);
                                // Signature id, then 1 if IsFirstBreakpoint, else 2 if
                                // IsLastBreakpoint, else 0, followed by a trailing Int16 0.
                                dw_ContainerF2.Write(bpFlows._cpou.SignatureId);
                                if (bpFlows.IsFirstBreakpoint())
                                    dw_ContainerF2.Write((Int16)1);
                                else if (bpFlows.IsLastBreakpoint())
                                    dw_ContainerF2.Write((Int16)2);
                                else
                                    dw_ContainerF2.Write((Int16)0);
                                dw_ContainerF2.Write((Int16)0);
						    }
						    catch
						    {
						    }
                        }

						// F3 concatenates the per-expression containers returned by
						// CreateReadMonitoringService; constants are skipped because they need no
						// monitoring code.
						IMonitoringServiceWriter mserv = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
						{
							IDataNodeWriter dw_ContainerF3
								= cw_Container.AddDataTag((long)OnlineTag.otDataF3, ContentAlignment.Align40);
							foreach (KeyValuePair<IMonitoringExpression,bool> kvpflo in bpFlows._lflows)
							{
								IMonitoringExpression monexp = kvpflo.Key;
								// for constants no monitoring pseudo codegeneration is needed
								if (monexp.VarRef.ConstantValue == null)
								{
									dw_ContainerF3.Write(CreateReadMonitoringService(mserv, monexp, kvpflo.Value));
								}
							}
						    // Pads F3 with zero bytes up to its alignment.
						    dw_ContainerF3.AlignWithFillByte(0x00);
						}

					}
					catch (EndOfBufferException)
					{
						if (iIndex_Container >= 0)
							cw.RemoveAt(iIndex_Container);
					}
				}// for flows

				// The request is sent synchronously. A failed status throws, and the outer catch
				// swallows it.
				foreach (IServiceTagReader tr in this.OnlineDevice.ExecuteService(sw))
				{
					if (tr.TagId == (long)OnlineTag.otStatus)
					{
						ERROR result = (ERROR)tr.ReadUShort();
						if (result != ERROR.SUCCESS)
							OnlineUtility.ThrowResultException(result);
					}
                    else if (tr.TagId == (long)OnlineTag.otControlResult && tr.UnreadContentSize == 2)
                    {
                        UInt16 conres = (UInt16)tr.ReadShort();
                        // If the device reports no data-area access or illegal calculation, an
                        // error is shown and flow control is switched off. The reentrance flag is
                        // held around that switch.
                        if (conres == (UInt16)eControlResult.NoAccessToDataarea || conres == (UInt16)eControlResult.IllegalCalculating)
                        {
		                    APEnvironment.MessageService.Error(Strings.FlowControl_NotSupported, "FlowControl_NotSupported");
                            _bFlowReentranceBreak = true;
                            this.FlowControlEnabled = false;
                            _bFlowReentranceBreak = false;
                        }
                    }
				}
			}
			catch
			{
			}
			finally
			{
				// Always clears the reentrance flag, even when the block above threw.
				_bFlowReentranceBreak = false;
			}

			return true;
		}

		/// <summary>
		/// Serializes one expression as a standalone otData3 container and returns its bytes, or an
		/// empty array for non-flow refs, untyped refs, function types, a missing compile context
		/// or a failed embed. The expression is registered under the current _flowvarid before any
		/// early return. Because the id only advances on success, a failed expression's entry is
		/// overwritten by the next one.
		/// </summary>
		private byte[] CreateReadMonitoringService(IMonitoringServiceWriter ms, IMonitoringExpression monexp, bool bDoReached)
		{
			LangModel.IFlowVarRef flowvr = monexp.VarRef as LangModel.IFlowVarRef;
			if (flowvr == null || flowvr.WatchExpression.Type == null || flowvr.WatchExpression.Type.DeRefType.Class == LangModel.TypeClass.Function)
				return new byte[0];
			_dicflows[_flowvarid] = monexp;
			_dicdoreached[_flowvarid] = bDoReached;
			// True when the expression is used as a reached marker but has no read access.
			bool bNoReadAccess = bDoReached && !flowvr.ReadAccess;

			// prepend CDAT_CONTAINER
            ContentAlignment align8 = new ContentAlignment(4, 0);
			// A fresh FlowControlEx service is created only to get a complex node; the service
			// itself is never sent, only this container's bytes are returned.
			IComplexNodeWriter cw_Container = this.OnlineDevice.CreateService(OnlineServiceId.Plc, (int)OnlinePlcService.FlowControlEx).AddComplexTag((long)OnlineTag.otData3);
			IDataNodeWriter dw_Container
				= cw_Container.AddDataTag((long)OnlineTag.otDataF1, align8);
			bool bStepCallIn = false;
			// With bStepCallIn false as set above, this field is 3 when bNoReadAccess is true and
			// 1 otherwise.
			if (bNoReadAccess)
				dw_Container.Write((UInt16)(bStepCallIn ? (UInt16)5 : (UInt16)3));
			else if (monexp.PreparedRawValue == null)
				dw_Container.Write((UInt16)(bStepCallIn ? (UInt16)7 : (UInt16)1));
			else
				dw_Container.Write((UInt16)(bStepCallIn ? (UInt16)5 : (UInt16)1));

			if (flowvr.WatchExpression.Type.DeRefType.Class == LangModel.TypeClass.Function)
					return new byte[0];

			LangModel.ICompileContext cc = ((LangModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(ApplicationGuid);
			if(cc==null)
				return new byte[0];
			LangModel.IScope scp = cc.CreateGlobalIScope();

			// size
			int size = flowvr.WatchExpression.Type.Size(scp);
			
            bool bNoCmpmon = MonH.UseCmpMonitor2(_device);

			// bit access case
			if (flowvr.AddressInfo is LangModel.IBitAddressInfo && !bNoCmpmon)
				size = flowvr.AddressInfo.Size;

			dw_Container.Write((UInt16)size);
            
			// moni id
			dw_Container.Write(_flowvarid);

			// With bStepCallIn false, the value area is always size zero bytes. In the other
			// branch a prepared value is copied, its length must equal size, and PreparedValue is
			// cleared so it is used only once.
			if (monexp.PreparedRawValue == null || !bStepCallIn || bNoReadAccess)
			{
				for (int i=0; i<size; i++)
					dw_Container.Write((byte)0x00);
			}
			else
			{
				byte[] bytes = monexp.PreparedRawValue;
				System.Diagnostics.Debug.Assert(bytes.Length == size);
				for (int i=0; i<size; i++)
					dw_Container.Write(bytes[i]);
				monexp.PreparedValue = null;
			}

			dw_Container.AlignWithFillByte(0x00);

			// EmbedFlowExpression appends the monitoring code for the expression; if it fails,
			// nothing is returned and the id is not consumed.
			if (!ms.EmbedFlowExpression(cw_Container, flowvr, _flowvarid, bStepCallIn))
					return new byte[0];
			
			// The container is written into a buffer of exactly its reported size.
			byte[] rbytes = new byte[cw_Container.Size];
			BinaryWriter wr = new BinaryWriter(new ChunkedMemoryStream(rbytes, true));
			cw_Container.WriteTo(wr);
			wr.Flush();
			
			// The id advances only after a successful build, so ids stay contiguous over the
			// expressions that actually produced bytes.
			_flowvarid++;
			return rbytes;
		}

		/// <summary>
		/// Builds and sends one read request. In a normal cycle it covers the whole watch list; it
		/// is throttled to 150 ms and raises BeforeMonitoringCycleStarting. In a cycle-independent
		/// continuation it covers only _pendingMonitoringExpressions left by a buffer overflow, and
		/// it skips both the throttle and the event.
		/// </summary>
		private void ReadMonitoringValues() 
		{
			if (_monitoringAsyncResult != null)
				return;
			if (_pendingMonitoringExpressions.Count == 0)
			{
				// The suspended-updates check applies only when nothing is pending, so a running
				// continuation is always finished.
				_bIsCycleIndependentMonitoringInProgress = false;
				IOnlineDevice15 dev15 = this.OnlineDevice as IOnlineDevice15;
				if (dev15 != null && dev15.AreStatusAndMonitoringUpdatesSuspended)
					return;
			}
						
			if (!_bIsCycleIndependentMonitoringInProgress)
			{
				TimeSpan ts = DateTime.Now - _monitoringTimeStamp;
				if (ts < TimeSpan.Zero)
					_monitoringTimeStamp = DateTime.Now;
				else if (ts < new TimeSpan(0, 0, 0, 0, 150))
					return;

				if (BeforeMonitoringCycleStarting != null)
				{
					OnlineEventArgs ce = new OnlineEventArgs(ApplicationGuid);
					BeforeMonitoringCycleStarting(this, ce);
				}
			}
			
			if (UpdateWatchList())
			{
				// A changed watch list discards any pending continuation.
				_pendingMonitoringExpressions.Clear();
				_bIsCycleIndependentMonitoringInProgress = false;
			}
			if (!this.IsLoggedIn)
			{
				_pendingMonitoringExpressions.Clear();
				_bIsCycleIndependentMonitoringInProgress = false;
				foreach (IMonitoringExpression expr in _monitoringHelper.WatchList.GetExpressions())
				{
					if (!expr.MonitoringSuspended)
						expr.State = VarRefState.NotAccessible;
				}
				return;
			}

			Guid binaryId;
			Guid sourceId;
			((LangModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetDownloadIds(ApplicationGuid, out binaryId, out sourceId);

			IMonitoringServiceWriter serviceWriter = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
			serviceWriter.CreateService(EMonitoringServiceCmd.ERead);
			serviceWriter.WriteAppHeader(this.ApplicationSessionId, sourceId);
			serviceWriter.BeginExpressions();
			
            IMonitoringExpression[] monExpArray = null;
			if (_bIsCycleIndependentMonitoringInProgress)
				monExpArray = _pendingMonitoringExpressions.ToArray();
			else
				monExpArray = _monitoringHelper.WatchList.GetExpressions();
			_bBufferException = false;
            int addedExpressions = 0;
			// Each var id is the array position plus 1; zero is not used as an id.
			// MonitoringCallback maps VarId-1 back into the same list, so the order of
			// GetExpressions must not change between request and reply. Skipped expressions leave
			// gaps in the ids. Positions from 65535 on get no id; position 65534 gets id 65535.
			for (uint i = 0; i < monExpArray.Length; i++)
			{
                IMonitoringExpression monExpr = monExpArray[i];
				if (_bIsCycleIndependentMonitoringInProgress || !monExpr.MonitoringSuspended)
				{
					if (monExpr.VarRef.ConstantValue == null && monExpr.VarRef.AddressInfo.Size != -1)
					{
						try
						{
							string errorMessage = "Value cannot be monitored, var id exceeded";

                            LangModel.TypeClass typeClass = monExpr.VarRef.WatchExpression?.Type?.Class ?? LangModel.TypeClass.Unknown;
                            // Stack-relative references get the current stack frame before their
                            // address is written.
                            if (monExpr.VarRef is LangModel.IVarRef3)
                               APEnvironment.OnlineMgr.SetStackFrameInStackRelativeVarRef(this, monExpr.VarRef as LangModel.IVarRef3);
                            if (i < UInt16.MaxValue && serviceWriter.AddReadExpression(monExpr.VarRef.AddressInfo, typeClass, (UInt16)(i+1), out errorMessage))
                                addedExpressions++;  // VarId must be greater than zero
							else
								Debug.WriteLine(errorMessage);
						}
						catch (EndOfBufferException)
						{
							// A full buffer stops adding expressions. The remaining ones get no
							// value in the reply, and the callback queues them for a follow-up
							// request.
							_bBufferException = true;
							break;
						}
						catch (ArgumentException)
						{
							// An ArgumentException also stops the loop, but without setting the
							// overflow flag, so the expressions not added are not queued for a
							// follow-up.
							break;
						}
					}
				}
			}
            serviceWriter.EndExpressions();

            try
			{
				// If nothing was added, no request is in flight and the next call starts over. A
				// synchronous completion is handled here explicitly, as in ReadFlowValues.
				if (addedExpressions > 0)
				{
					IServiceWriter writer = serviceWriter.GetServiceWriter();
					_monitoringAsyncResult = this.OnlineDevice.BeginExecuteService(writer, MonitoringCallback, null);
					if (_monitoringAsyncResult.CompletedSynchronously)
						MonitoringCallback(_monitoringAsyncResult);
				}
			}
			catch (Exception e)
			{
                Debug.WriteLine(e);
				_monitoringAsyncResult = null;
			}
        }


        /// <summary>
        /// Handles the reply to ReadMonitoringValues. Replies that are not the current one are
        /// ended and closed, then ignored. Values are matched to expressions by VarId-1 in the same
        /// list used for the request; out-of-range ids are ignored.
        /// </summary>
        private void MonitoringCallback(IAsyncResult asyncResult)
        {
			if (_device == null)
			{
                _monitoringAsyncResult = null;
                return;  // device is already disposed
			}

			if (asyncResult != _monitoringAsyncResult)
			{
				// old executions should be properly ended
				try
				{
					this.OnlineDevice.EndExecuteService(asyncResult).Close();
				}
				catch
				{
				}
				return;
			}

			try
			{
				if (this.OnlineDevice == null)
					return;
				IServiceReader sr = this.OnlineDevice.EndExecuteService(asyncResult);

				// update missing values (if there is no value anymore)
				bool bNew = false;
				IList<IMonitoringExpression> monExpList = null;
				if (_bIsCycleIndependentMonitoringInProgress)
					monExpList = new LList<IMonitoringExpression>(_pendingMonitoringExpressions);
				else
					monExpList = _monitoringHelper.WatchList.GetExpressions();
				// Error codes count as present, because their state is set directly. An unexpected
				// value size sets Invalid but does not count as present.
				bool[] isValuePresent = new bool[monExpList.Count];
				for (uint i=0; i < isValuePresent.Length; i++)
					isValuePresent[i] = false;
				IMonitoringServiceReader serviceReader = MonH.CreateMonitoringServiceReader(this.OnlineDevice, monExpList);
				foreach (MonitoringReadResult rr in serviceReader.GetValues(sr))
				{
                    int arrayIndex = rr.VarId - 1;
                    if ((arrayIndex >= 0) && (arrayIndex < monExpList.Count))
                    {
                        IMonitoringExpression expr = monExpList[arrayIndex];
                        if (rr.Code != MonitoringErrorCode.OK)
                        {
                            isValuePresent[arrayIndex] = true;
                            expr.State = MonH.TranslateMonitoringError(rr.Code);
                        }
                        else if (MonitoringHelper.UnexpectedValueSize(rr, serviceReader, expr))
                            expr.State = VarRefState.Invalid;
                        else
                        {
                            expr.RawValue = rr.Value;
                            isValuePresent[arrayIndex] = true;
                        }
                    }
				}

                // A consistency error marks every missing expression Inconsistent. Buffer overflow
                // is taken from the reply or from the request build, whichever signalled it.
                bNew = serviceReader.ErrorCode == MonitoringErrorCode.ConsistencyError;
				_bBufferException = serviceReader.ErrorCode == MonitoringErrorCode.BufferSizeExceeded || _bBufferException;
                
                DateTime now = DateTime.Now;

				_pendingMonitoringExpressions.Clear();
				for (int i=0; i<isValuePresent.Length; i++)
				{
					if (!isValuePresent[i] && monExpList[i].VarRef.ConstantValue == null)
					{
						if (_bIsCycleIndependentMonitoringInProgress || !monExpList[i].MonitoringSuspended)
						{
							if (bNew)//Consistency error
								monExpList[i].State = VarRefState.Inconsistent;
							else
							{
								if (_bBufferException)
								{
									// If cycle-independent monitoring is supported, missing
									// expressions are queued for a follow-up request instead of
									// being marked BufferSizeExceeded.
									if (_bCycleIndependentMonitoringSupported)
									{
										// start a new async monitoring request including the missing Expressions
										_bIsCycleIndependentMonitoringInProgress = true;
										try
										{
											if (!_pendingMonitoringExpressions.Contains(monExpList[i]))
												_pendingMonitoringExpressions.Add(monExpList[i]);
										}
										catch (Exception ex)
										{
											Debug.WriteLine(ex.Message);
										}
									}
									else
										monExpList[i].State = VarRefState.BufferSizeExceeded;
								}
								else if (monExpList[i].State == VarRefState.NotDefinedInCode || monExpList[i].State == VarRefState.NotAccessible)
								{
									// 15000000 ticks is 1.5 s. NotDefinedInCode or NotAccessible
									// is kept until 1.5 s after the expression's Timestamp, and
									// then becomes Invalid.
									if (now - monExpList[i].Timestamp >= new TimeSpan(15000000L))
										monExpList[i].State = VarRefState.Invalid;
								}
								else
									monExpList[i].State = VarRefState.Invalid;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				// Resetting the timestamp delays the next regular cycle by 150 ms.
				_monitoringTimeStamp = DateTime.Now;
			}
			finally
			{
				// The pending list survives only after an overflow. Otherwise the continuation
				// state is cleared.
				if (!_bBufferException)
				{
					_bIsCycleIndependentMonitoringInProgress = false;
					_pendingMonitoringExpressions.Clear();
				}
				_bBufferException = false;
				_monitoringAsyncResult = null;
				
                // read value of missing expressions or next chunk of expressions
				if (_pendingMonitoringExpressions.Count > 0)
				{
					// Pumps UI messages, then sends the next chunk at once. The continuation flag
					// lets it bypass the throttle. AfterMonitoringCycleFinished therefore fires
					// only after the last chunk.
					Application.DoEvents();
					try
					{
						ReadMonitoringValues();
					}
					catch (Exception exe)
					{
						Debug.WriteLine(exe);
					}
				}
                else if (AfterMonitoringCycleFinished != null)
                {
                    OnlineEventArgs ce = new OnlineEventArgs(ApplicationGuid);
                    AfterMonitoringCycleFinished(this, ce);
                }
			}
        }

		/// <summary>
		/// Reloads the force list only when it is unknown or a device upload is forced. IsUnknown
		/// is cleared before the request, so a failed request is not retried unless forced.
		/// </summary>
		private void ReadForceList(bool bUploadFromDeviceAlways, bool bSynchronous)
		{
			if (!_monitoringHelper.ForceList.IsUnknown && !bUploadFromDeviceAlways)
				return;
			_monitoringHelper.ForceList.Reset();
			_monitoringHelper.ForceList.IsUnknown = false;
			ReadForceList(0, bSynchronous);
		}

        /// <summary>
        /// Requests the forced variables starting at nStartIndex, sending the session id and
        /// DataId. In synchronous mode the reply is parsed by ReadForceList(reader) and always
        /// closed. In asynchronous mode the force-list state travels as the async state to
        /// ReadForceListCallback, and a synchronous completion is handled here explicitly.
        /// Exceptions are only logged.
        /// </summary>
        private void ReadForceList(int nStartIndex, bool bSynchronous)
        {
            if (!this.IsLoggedIn)
                return;
            try
			{
                ITaggedServiceWriter serviceWriter = this.OnlineDevice.CreateService(OnlineServiceId.Plc, (int)OnlinePlcService.ListForcedVariables);
				IDataNodeWriter writer = serviceWriter.AddComplexTag((long)OnlineTag.otData).AddDataTag((long)OnlineTag.otClient, ContentAlignment.Align40);
				writer.Write((uint)ApplicationSessionId);
				writer.Write(DataId.ToByteArray());
				writer.Write((uint)nStartIndex);

				if (bSynchronous)
				{
                    IServiceReader reader = null;
                    try
                    {
                        reader = this.OnlineDevice.ExecuteService(serviceWriter);
					    ReadForceList(reader);
                    }
                    finally
                    {
						if (reader != null)
							reader.Close();
                    }
				}
				else
				{
					IAsyncResult result = this.OnlineDevice.BeginExecuteService(serviceWriter, ReadForceListCallback, _monitoringHelper.ForceList.State);
					if (result.CompletedSynchronously)
						ReadForceListCallback(result);
				}
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }
    }
}
