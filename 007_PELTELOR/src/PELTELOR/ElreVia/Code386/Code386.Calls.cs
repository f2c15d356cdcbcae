using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Code386
{
	#region Code Generator 386
	public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler
	{
		public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
		{
			// Without an instance assignment, or for an unknown call kind, the plain call
			// generator does all the work.
			if (expInstanceAssignment == null || calltype == KindOfCall.Unknown)
			{
				GenerateCall(call, signToCall, calltype, expCallTarget);
				return;
			}

			if (m_bDisassemble)
				AppendComment(call.ToString());

			bool bExceptionInfo = signToCall.GetFlag(SignatureFlag.CheckDivByZero);
			if (bExceptionInfo)
			{
				// The CDECL path is taken only when the signature also requests the
				// division-by-zero check.
				if (m_bCDECL || (bVersionGreaterEqualV35600 && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)))
				{
					GenerateCDECLCall(call, signToCall, expCallTarget);
					return;
				}
			}

			//
			// At first the conditional call...
			//
			string sUniqueLabel = null;
			if (call.Condition != null)
			{
				sUniqueLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.OnCondition));
				GenerateConditionalJump(call.Condition, sUniqueLabel, true);
			}

			bool bPointerCall = signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) || signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL);

			bool bPushRegs = false;
			// push edx register if neccessary
			if (m_cpu.IsUsedReg(Register.EDX) && (bExceptionInfo || (bPointerCall && bVersionGreaterEqualV35500)))
			{
				m_cpu.CodePush(Register.EDX);
				bPushRegs = true;
			}

			int oldUsages = 0;
			bool bPushESI = false;
			if (m_cpu.IsUsedReg(Register.ESI) && bVersion351080_OR351130)
			{
				m_cpu.CodePush(Register.ESI);
				// ESI is marked as unused while the call is generated so that it can be allocated
				// freely. Its usage count is put back before the pop further down.
				oldUsages = m_cpu.GetUsages(Register.ESI);
				m_cpu.SetUsages(Register.ESI, 0);
				bPushESI = true;
			}
			bool bException = bExceptionInfo && GenerateExceptionInfo(signToCall);

			if (bException)
			{
				//
				// push stack marker if exception handler is used...
				//
				m_cpu.CodePush(Register.EBP);
				// The stack marker goes above the saved EBP, so the two pops after the call first
				// discard the marker and then restore EBP.
				m_cpu.CodePush(CodegeneratorConstants.STACKMARKER32);
			}
				AdapterGenerate(expInstanceAssignment);
			switch(calltype)
			{
				case KindOfCall.Function : 
				case KindOfCall.FunctionBlock : 
				case KindOfCall.Method : 
					//
					// allocate memory for input and output parameters...
					//
					int nStackSize = (int)signToCall.Size;

					int fpuEntries = 0;
					if (bSSE2)
					{
						fpuEntries = m_SSE2Unit.UsedRegisterCount;
					}
					else
					{
						fpuEntries = m_cpu.FPUEntries;
					}

					int nSizeUsedFPUStack = 0;
					if (bVersionGreaterEqualV34100 && fpuEntries > 0)
					{
						// Each used FPU or SSE register is saved as 8 bytes above the parameter
						// area. For example, with a signature size of 16 and 3 entries, 40 bytes
						// are allocated and the registers are saved at offsets 16, 24 and 32.
						nSizeUsedFPUStack = fpuEntries * 8;
						nStackSize += nSizeUsedFPUStack;
						m_cpu.CodeAllocateStack(nStackSize);
						m_cpu.RecordCodeGenStack(nSizeUsedFPUStack);

						int j = (int)signToCall.Size;
						if (bSSE2)
						{
							foreach (XMMRegister reg in m_SSE2Unit.GetRegisterList())
							{
								if (reg.Used)
								{
									m_SSE2Unit.CodeStoreRelative(reg, Register.ESP, TypeClass.LReal, j, Register.NONE, -1);// write Register.ST0 and force write of 8 Bytes
									j += 8;
								}
							}
						}
						else
						{
							for (int i = 0; i < fpuEntries; i++)
							{
								m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.LReal, j, Register.NONE, 0, true);// write Register.ST0 and force write of 8 Bytes
								j += 8;
							}
						}
					}
					else
					{
						m_cpu.CodeAllocateStack(nStackSize);
					}

					//
					// generate input assigns...
					//
					for (int i = 0; i < call.InputAssigns.Length; i++)
					{
						// #37164: the generate call has to be without a destination, because the value, which should be 
						// assigned to the input of the POU, has to be loaded to the register.
						XMMRegister value = AdapterGenerate(call.InputAssigns[i], true);
						FreeLeftOverRegister(value);
					}
					if (bExceptionInfo)
					{
						if (Align16)
						{
							// EDX is used as the scratch register for alignment here. It was
							// already saved above whenever exception info is requested.
							m_cpu.CodeStartStackAlignment16(Register.EDX);
						}
						else
						{
							// ESP is passed as the third parameter. The 4-byte clear after the
							// call removes it again, and the two must stay paired.
							m_cpu.CodePush(Register.ESP);		// 3rd parameter
						}
					}

					if (signToCall.HasAttribute("direct-call"))
					{
						m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id);
					}
					else
					{
						AdapterGenerate(expCallTarget);
					}
					m_cpu.CodeCall(Register.EAX);
					m_cpu.DefineBreakpoint(call);
					if (bExceptionInfo)
					{
						if (Align16)
						{
							m_cpu.CodeEndStackAlignment16();
						}
						else
						{
							m_cpu.CodeClearStack(4, true);			// 3rd parameter from stack...
						}
					}

					if (bVersionGreaterEqualV34100 && fpuEntries > 0)
					{
						// The x87 entries are reloaded from the highest offset downwards, so the
						// entry stored last comes back first and the register stack is rebuilt in
						// its original order. SSE registers are named, so they are reloaded in
						// ascending order instead.
						int j = nStackSize - 8;
						if (bSSE2)
						{
							j = (int)signToCall.Size;
							DebugAssert(fpuEntries == m_SSE2Unit.UsedRegisterCount, "SSE register not OK");
							foreach (XMMRegister reg in m_SSE2Unit.GetRegisterList())
							{
								if (reg.Used)
								{
									m_SSE2Unit.CodeLoadRelative(reg, Register.ESP, TypeClass.LReal, j, Register.NONE, -1);
									j += 8;
								}
							}
						}
						else
						{
							for (int i = 0; i < fpuEntries; i++)
							{
								m_cpu.CodeLoadRelative(Register.NONE, Register.ESP, TypeClass.LReal, j, Register.NONE, 0);
								j -= 8;
							}
						}
						m_cpu.RecordCodeGenStack(-nSizeUsedFPUStack);
					}

					//
					// generate output assigns in natural order...
					//
					for (int i = 0; i < call.OutputAssigns.Length; i++)
					{
						// use the same method because the result is stored to a temp
						// #37164: the generate call has to be without a destination, because the value, which should be 
						// assigned to the LValue of the terminating assignment, has to be loaded to the register.
						XMMRegister value = AdapterGenerate(call.OutputAssigns[i], true);
						FreeLeftOverRegister(value);
					}
					//
					// restore return value in registers...
					//
					if (signToCall.Outputs.Length >= 1)
					{
						IVariable variable = signToCall.Outputs[0];

						TypeClass typeclass1 = variable.CompiledType.Class;
						TypeClass derefTypeClass = variable.CompiledType.DeRefType.Class;

						// An enum keeps its own class, and other outputs use their dereferenced
						// class.
						if (bVersionGreaterEqualV35340 && typeclass1 != TypeClass.Enum)
						{
							typeclass1 = derefTypeClass;
						}

						// Types that behave like scalars are read back as a 4-byte DInt.
						if (IsLikeScalar(variable.CompiledType))
						{
							typeclass1 = TypeClass.DInt;//DEN9618
							derefTypeClass = TypeClass.DInt;//DEN9618
						}

						if (!bPointerCall)
						{
							if (!Adapter.IsScalar(typeclass1))
							{
								//
								// move stack address to pointer...
								//
								if (m_cpu.IsUsedReg(Register.ESI))
								{
									m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.ESP, variable.DataLocation.Offset, Register.NONE, 0); 
									m_cpu.UseReg(Register.ESI);
									m_cpu.CodeMove(Register.ESI, Register.EAX);
								}
								else
								{
									m_cpu.UseReg(Register.ESI);
									m_cpu.CodeLoadRelativeAddress(Register.ESI, Register.ESP, variable.DataLocation.Offset, Register.NONE, 0); 
								}
								//
								// load current scratch area
								//
								m_cpu.UseReg(Register.EDI);
								m_cpu.CodeMove(Register.EDI, Register.EBP);
								// The scratch area for this call is at EBP - (ScratchOffset +
								// call.ScratchOffset). Non-scalar results are copied there so that
								// they outlive the parameter area freed below.
								m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EDI, -(this.ScratchOffset + ((IExpression)call).ScratchOffset), Register.NONE, 0); // return value in EAX anyway

								// The caller expects the address of the copied result in EAX.
								m_cpu.CodeMove(Register.EAX, Register.EDI);// returning the destination address is expected



								int sizeOfOutput = variable.CompiledType.DeRefType.Size(Scope);
								m_cpu.CodeMemcopy(Register.EDI, Register.ESI, (uint)sizeOfOutput, typeclass1);
								m_cpu.FreeReg(Register.ESI);
								m_cpu.FreeReg(Register.EDI);
							}
							else
							{
								if (Use2Reg(typeclass1))
								{
									m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, TypeClass.DInt, variable.DataLocation.Offset, Register.NONE, 0);
									m_cpu.CodeLoadRelative(Register.ECX, Register.ESP, TypeClass.DInt, variable.DataLocation.Offset + 4, Register.NONE, 0);
								}
								else if (UseSSE(variable.CompiledType.Class))
								{
									XMMRegister sseReg = m_SSE2Unit.AllocateRegister();
									// Only this load adds ParameterDisplacement to the output
									// offset.
									int offset = variable.DataLocation.Offset + ParameterDisplacement;
									TypeClass tc = variable.CompiledType.Class;
									m_SSE2Unit.CodeLoadRelative(sseReg, Register.ESP, tc, offset, Register.NONE, -1);
									TopOfStack.XMMRegister = sseReg;
								}
								else if (typeclass1 == TypeClass.Enum)
								{
									m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, TypeClass.DInt, variable.DataLocation.Offset, Register.NONE, 0);
								}
								else
								{
									m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, derefTypeClass, variable.DataLocation.Offset, Register.NONE, 0);
								}
							}
						}
						else
						{
							if (m_cpu.IsRealWithFPU(variable.CompiledType.Class))
							{
								//
								// value is already in stack 
								//
								m_cpu.DecrementFPUEntries(-1);
							}
							else if (Use2Reg(typeclass1) && bVersionGreaterEqualV35500)
							{
								// A 64-bit result comes back in EAX:EDX, but this generator keeps
								// the high half in ECX, as the Use2Reg loads above show.
								m_cpu.CodeMove(Register.ECX, Register.EDX);
							}
						}
					}

					//
					// free memory of inputs and outputs
					//
					m_cpu.CodeClearStack(nStackSize);
					break;
			}
			m_cpu.FreeReg(Register.EDI);

			//
			// clear exception info if neccessary...
			//
			if (bException)
			{
				//
				// pop stack marker if exception handler is used...
				//
				m_cpu.CodePop(Register.EBP);
				m_cpu.CodePop(Register.EBP);
			}

			if (bPushESI)
			{
				m_cpu.SetUsages(Register.ESI, oldUsages);
				m_cpu.CodePop(Register.ESI);
			}

			// pop edx register if neccessary
			if (bPushRegs)
			{
				m_cpu.CodePop(Register.EDX);
			}

			// workaround for #37824 (8633 handling)
			// at the momment #37830 (enabling it generally) is not implemented
			if (bExceptionInfo && m_bGenerateBreakpointMarkAfterExternalCall)
			{
				// A single NOP is emitted after the call when breakpoint marks after external
				// calls are enabled.
				m_cpu.CodeNops(1);
			}
				
			//
			// define label for conditional call...
			//
			if (sUniqueLabel != null)
			{
				DefineLabel(sUniqueLabel);
			}
		}

			#region Push Function (Use by call external C )
			/// <summary>
			/// directly copied from DefaultCodeGenerator
			/// </summary>
			/// <param name="assignExpr"></param>
			/// <returns></returns>
			private int GeneratePush(IAssignmentExpression assignExpr) 
			{
				IExpression rValue = assignExpr.RValue;
				IExpression lValue = assignExpr.LValue;
				TypeClass typeclass = assignExpr.LValue.Type.DeRefType.Class;
				if (assignExpr.LValue.Type.Class == TypeClass.Enum)// no deref here, we don't want to test the Type, but the representing Type
					typeclass = TypeClass.DInt;
				// #42739: besser auf scalar casten, da aus irgendeinem Grund StdCallStruct mit nur einem Element gesetzt wurde, was ebenfalls auf einen scalar gecastet wird.
				if (IsLikeScalar(assignExpr.LValue.Type))
					typeclass = TypeClass.DInt;

				// no need for pushing literals
				if(rValue is ILiteralExpression)
				{
					ILiteralExpression lt = rValue as ILiteralExpression;
					IType it = lt.Type.DeRefType;
					TypeClass tcl = it.Class;
					ILiteralValue val = lt.LiteralValue;
					KindOfLiteral kind = val.KindOf;
					if(kind == KindOfLiteral.Bool || kind == KindOfLiteral.UnsignedLong || kind  == KindOfLiteral.SignedLong || kind == KindOfLiteral.Float)
					{
						Int64Union tmp = Int64Union.Empty();
						// The unsigned value is the default, and it is overwritten for signed,
						// bool and float literals.
						tmp.m_ulong = val.UnsignedLong; 
						if(val.KindOf == KindOfLiteral.SignedLong)
						{
							tmp.m_long = val.SignedLong;
						}
						else if(val.KindOf == KindOfLiteral.Bool)
						{
							tmp.m_long = val.Bool ? 1 : 0;
						}
						else if (val.KindOf == KindOfLiteral.Float)
						{
							if (tcl == TypeClass.LReal)
							{
								// A floating-point literal is pushed as its raw bit pattern. LReal
								// becomes two dwords (LInt) and Real becomes one (DInt).
								tmp.m_double = val.Float;
								tcl = TypeClass.LInt;
							}
							else
							{
								tmp.m_float = (float)val.Float;
								tcl = TypeClass.DInt;
							}
						}
						int nLiteralSize = 4;
						if(Use2Reg(tcl) == true)
						{
							// The high dword is pushed first, so the low dword ends up at the
							// lower address as x86 expects. The return value is the number of
							// bytes pushed, either 4 or 8.
							m_cpu.CodePushParameter(tmp.m_uint1);
							nLiteralSize += 4;
						}
						m_cpu.CodePushParameter(tmp.m_uint0);
						return nLiteralSize;
					}
				}

				bool bFPU = false;
				if((typeclass == TypeClass.LReal || typeclass == TypeClass.Real)
					&& m_bFPU == true 
					&& (rValue is IVariableExpression)
					&& rValue.DataLocation(Scope) != null
					)
				{
					bFPU = true;
					// The FPU flag is turned off so that a Real or LReal variable is loaded into
					// integer registers and pushed as raw bits. The finally block turns it back on
					// even if generation throws.
					m_bFPU = false;
					typeclass = typeclass == TypeClass.Real ? TypeClass.DInt : TypeClass.LInt;
				}

				try
				{
					AdapterGenerate(rValue, true);
				}

				catch(Exception)
				{
					DebugAssert(false, "Unknown error in generating paraeter");
				}
				finally
				{
					if(bFPU)
						m_bFPU = true;
				}

				DebugAssert(Adapter.IsScalar(typeclass), "Structured parameter in external function call not allowed");
				if(typeclass == TypeClass.Real && m_bFPU)
				{
					// With the FPU, the value is in ST0 and is stored into a freshly allocated
					// stack slot of its own size.
					m_cpu.CodeAllocateStack(4);
					m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.Real, 0, Register.NONE, -1, true);
					return 4;
				}
				else if(typeclass == TypeClass.LReal && m_bFPU)
				{
					m_cpu.CodeAllocateStack(8);
					m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.LReal, 0, Register.NONE, -1, true);
					return 8;
				}
				int nSize = 4;
				if (Use2Reg(typeclass) == true)
				{
					m_cpu.CodePushParameter(Register.ECX);
					nSize +=4;
				}
				m_cpu.CodePushParameter(Register.EAX);
				return nSize;
			}
			#endregion

		private void GenerateCDECLCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget) 
		{
			DebugAssert(!bSSE2, "Target setting 'CDECL' not allowed with SSE2");
			//
			// At first the conditional call...
			//
			string sUniqueLabel = null;
			if (call.Condition != null)
			{
				sUniqueLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.OnCondition));
				GenerateConditionalJump(call.Condition, sUniqueLabel, true);
			}

			if (m_cpu.IsUsedReg(Register.EDX))
			{
				m_cpu.CodePush(Register.EDX);
			}

			// save exception info...
			bool bException = GenerateExceptionInfo(signToCall);
			if (bException)
			{
				m_cpu.CodePush(Register.EBP);
				m_cpu.CodePush(CodegeneratorConstants.STACKMARKER32);
			}

			//
			// allocate memory for input and output parameters...
			//
			int nStackSize = 0;
			int fpuEntries = m_cpu.FPUEntries;
			int nSizeUsedFPUStack = fpuEntries * 8;
			if (fpuEntries > 0)
			{
				m_cpu.CodeAllocateStack(nSizeUsedFPUStack, true);
				PushFPUEntries(fpuEntries, 0);
			}
			
			// For __MAIN, only the last input is pushed. The earlier inputs are generated as
			// ordinary assignments.
			if (signToCall.POUType == Operator.Function && signToCall.Name == "__MAIN")
			{
				for (int i = 0; i < call.InputAssigns.Length; i++)
				{
					if (i == call.InputAssigns.Length - 1)
					{
						nStackSize += GeneratePush(call.InputAssigns[i]);
					}
					else
					{
						XMMRegister value = AdapterGenerate(call.InputAssigns[i], true);
						FreeLeftOverRegister(value);
					}
				}
			}
			else
			{
				// Arguments are pushed from last to first, so the first argument ends up at the
				// lowest address. The caller clears them after the call.
				for (int i = call.InputAssigns.Length-1; i >=0 ; i--)
				{
					nStackSize += GeneratePush(call.InputAssigns[i]);
				}
			}
			// The bytes pushed beyond the signature size are recorded only while the call is
			// emitted, and the record is undone right after it.
			if (nStackSize > signToCall.Size)
			{
				m_cpu.RecordCodeGenStack(nStackSize - signToCall.Size);
			}

			//
			// generate call...
			//
			if (signToCall.HasAttribute("direct-call"))
			{
				m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id);
			}
			else
			{
				AdapterGenerate(expCallTarget);
			}
			m_cpu.CodeCall(Register.EAX);
			m_cpu.DefineBreakpoint(call);
			if (nStackSize > signToCall.Size)
			{
				m_cpu.RecordCodeGenStack(-(nStackSize - signToCall.Size));
			}

			//
			// free memory of parameters in CDECL convention...
			//
			if (nStackSize > 0)
				m_cpu.CodeClearStack(nStackSize);

			DebugAssert(call.OutputAssigns.Length == 0, "Invalid external call");

			//
			// move return value to parameter provided...
			//
			if (signToCall.Outputs.Length >= 1)
			{
				// #31382 use scalar instead of class
				IVariable variable = signToCall.Outputs[0];
				TypeClass tc = variable.CompiledType.DeRefType.Class;
				
				if (IsLikeScalar(variable.CompiledType))
				{
					tc = TypeClass.DInt;
				}
				// there is some cast from Enum to DInt in PELTELOR70x.dll so we have to use DInt, else the return value would be false
				if (variable.CompiledType.Class == TypeClass.Enum)
				{
					tc = TypeClass.DInt;
				}

				// Without the FPU, a real result is taken as raw integer bits: 4 bytes for Real
				// and 8 bytes for LReal.
				if (tc == TypeClass.Real && !m_bFPU)
				{
					tc = TypeClass.DInt;
				}
				if (tc == TypeClass.LReal && !m_bFPU)
				{
					tc = TypeClass.LInt;
				}

				
				// #38232 parameter should not be passed as pointer to external functions
				DebugAssert(Adapter.IsScalar(tc), "Structured return value in external function call not allowed");
				int sizeOfValue = Adapter.GetTypeSize(tc);
				if (bVersionGreaterEqualV35800 && sizeOfValue < 4)
				{
					m_cpu.CodeConvert(tc, TypeClass.DInt, false);
				}

				if (Adapter.IsReal(tc))
				{
					//
					// value is already in stack 
					//
					m_cpu.IncrementFPUEntries(1);
				}
				else if (sizeOfValue > 4)
				{
					// The high half of an 8-byte result is moved from EDX to ECX, matching the
					// layout used elsewhere in this generator.
					m_cpu.CodeMove(Register.ECX, Register.EDX);
				}
			}

			if (fpuEntries > 0)
			{
				// Entries are reloaded in the reverse order of the push. For example, with 2
				// entries they are stored at offsets 0 and 8 and reloaded from 8 and then 0.
				PopFPUEntries(fpuEntries, nSizeUsedFPUStack - 8);
				m_cpu.CodeClearStack(nSizeUsedFPUStack, true);
			}

			//
			// clear exception info if neccessary...
			//
			if (bException)
			{
				//
				// pop stack marker if exception handler is used...
				//
				m_cpu.CodePop(Register.EBP);
				m_cpu.CodePop(Register.EBP);
			}

			// pop edx register if neccessary
			if (m_cpu.IsUsedReg(Register.EDX))
			{
				m_cpu.CodePop(Register.EDX);
			}

			// workaround for #37824 (8633 handling)
			// at the momment #37830 (enabling it generally) is not implemented
			if (m_bGenerateBreakpointMarkAfterExternalCall)
			{
				m_cpu.CodeNops(1);
			}
			//
			// define label for conditional call...
			//
			if (sUniqueLabel != null)
			{
				DefineLabel(sUniqueLabel);
			}

		}

		/// <summary>
		/// Stores nEntries 8-byte values from ST0 at ascending offsets starting at nOffset. The
		/// space must already be allocated on the stack.
		/// </summary>
		private void PushFPUEntries(int nEntries, int nOffset)
		{
			DebugAssert(FPU, "Invalid FPU usage");
			for (int i = 0; i < nEntries; i++)
			{
				m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.LReal, nOffset, Register.NONE, 0, true);
				nOffset += 8;
			}
		}

		/// <summary>
		/// Reloads the values at descending offsets starting at nOffset. This mirrors
		/// PushFPUEntries when nOffset is the offset of the last entry stored.
		/// </summary>
		private void PopFPUEntries(int nEntries, int nOffset)
		{
			DebugAssert(FPU, "Invalid FPU usage");
			for (int i = 0; i < nEntries; i++)
			{
				m_cpu.CodeLoadRelative(Register.NONE, Register.ESP, TypeClass.LReal, nOffset, Register.NONE, 0);
				nOffset -= 8;
			}
		}

	}
	#endregion
}
