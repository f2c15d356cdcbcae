/*
 * Emits the x86 entry and exit code for compiled POUs and decides which operators become calls to
 * runtime helper functions. GeneratePOUProlog and GeneratePOUEpilog look up the POU's signature
 * and pass it to CodeFunctionProlog and CodeFunctionEpilog. These two must stay mirror images:
 * registers pushed on entry are popped in reverse order on exit. The conditions that skip saving
 * EDX or reserve EBX are also tested the same way on both sides. NeedsExternalFunctionCall picks a
 * helper name from the operator code and the operand's type class, and returns it through a ref
 * parameter.
 */
namespace PELTELOR.ElreVia.Code386 {
	using System;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;

    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler
	{
		/// <summary>
		/// Builds the frame and saves EBX, EDX (sometimes), EDI and ESI. For methods it also loads
		/// the instance pointer into EBX. With bTryCatchProlog set, it allocates no locals and
		/// takes EBP from the stack instead of copying ESP, so the try block shares the enclosing
		/// frame.
		/// </summary>
		private void CodeFunctionProlog(ISignature signature, int nScratchSize, bool bTryCatchProlog)
		{
			m_cpu.CodePush( Register.EBP );
			if( bTryCatchProlog )
			{
				// Tells the CPU model that 4 stack bytes are now in use, so later stack-relative
				// offsets account for the EBP just pushed.
				m_cpu.RecordCodeGenStack( 4 );
				// Reads the dword 8 bytes above the current ESP into EBP, rather than starting a
				// new frame at ESP.
				m_cpu.CodeLoadRelative( Register.EBP, Register.ESP, TypeClass.STACKBOTTOMDWORD, 8, Register.NONE, 0 );
			}
			else
			{
				m_cpu.CodeMove( Register.EBP, Register.ESP );
			}
			if( signature != null && !bTryCatchProlog )
			{
				// Reserves callee locals plus scratch space in one allocation, with scratch placed
				// after the locals. For example, CalleeSize 24 and scratch 8 allocate 32 bytes and
				// set ScratchOffset to 24.
				m_cpu.CodeAllocateStack( signature.CalleeSize + nScratchSize, false );
				ScratchOffset = signature.CalleeSize;
			}
            // EDX is saved by default. It is skipped only when EDX will carry the high half of a
            // two-register return value, since restoring it in the epilog would overwrite that
            // result.
            bool bRefDropFirst = true;
            if (bVersionGreaterEqualV35500 && signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
            {
                if (signature.POUType == Operator.PouType_Method || signature.POUType == Operator.PouType_Function)
                {
                    // Use2Reg tells whether the first output's type class needs a register pair.
                    // The epilog checks the same condition when it decides whether to pop EDX.
                    if (signature.Outputs.Length > 0 && Use2Reg(signature.Outputs[0].Type.Class))
                        bRefDropFirst = false;
                }
            }

            // Push order EBX, EDX, EDI, ESI must match the reverse pop order in
            // CodeFunctionEpilog.
            m_cpu.CodePush( Register.EBX );
            if (bRefDropFirst)
                m_cpu.CodePush(Register.EDX);
			m_cpu.CodePush( Register.EDI );
			m_cpu.CodePush( Register.ESI );

			if( signature != null && signature.POUType == Operator.PouType_Method )
			{
				// For methods, the instance pointer is a parameter at a signature-specific offset
				// from EBP. EBX holds it for the whole body.
				int nOffset = Adapter.GetInstancePtrOffset( signature );
                if (bVersionGreaterEqualV35700 && !bTryCatchProlog)
                    m_cpu.UseReg(Register.EBX);
				m_cpu.CodeLoadRelative( Register.EBX, Register.EBP, TypeClass.DWORD, nOffset, Register.NONE, 0 );
				if( signature.HasAttribute( CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE ) )
				{
					// For C++-compatible methods, reads the dword at the instance pointer, then
					// the dword 4 bytes before the address it holds.
					m_cpu.CodeLoadRelative( Register.EAX, Register.EBX, TypeClass.DWORD, 0, Register.NONE, 0 );
					m_cpu.CodeLoadRelative( Register.EAX, Register.EAX, TypeClass.DWORD, -4, Register.NONE, 0 );
					// Applies MINUS to EBX with that value and writes the adjusted pointer back to
					// the parameter slot. Later loads of the instance parameter then see the
					// adjusted value.
					m_cpu.CodeIntOp( Operator.MINUS, TypeClass.DWORD, Register.EBX, Register.EAX );
					m_cpu.CodeStoreRelative( Register.EBX, Register.EBP, TypeClass.DWORD, nOffset, Register.NONE, 0, false );
				}
			}
		}

		/// <summary>
		/// Restores saved registers, releases the frame, returns, and pads the sequence with NOPs.
		/// Every branch here must undo exactly what CodeFunctionProlog did for the same signature
		/// and try/catch flag.
		/// </summary>
		private void CodeFunctionEpilog(ISignature signature, int nScratchSize, bool bTryCatchEpilog)
		{
			// Counts the bytes of the fixed exit sequence, which is later subtracted from the
			// padding target. Emitting the stack clear adds one more.
			int nNops = 6;

            // Only C++-compatible functions or methods with at least one output return that output
            // in registers.
            bool bReturnTop = (signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE)
                && (signature.POUType == Operator.PouType_Method || signature.POUType == Operator.PouType_Function) && signature.Outputs.Length > 0);

            bool bPopEdx = true;
            if (bReturnTop)
            {
                IVariable ov = signature.Outputs[0];
                if (Use2Reg(ov.Type.Class))
                {
                    // Copies a two-register output into EAX (low dword at the output's offset) and
                    // EDX (the dword 4 bytes higher).
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBP, TypeClass.DWORD, ov.DataLocation.Offset, Register.NONE, 0);
                    m_cpu.CodeLoadRelative(Register.EDX, Register.EBP, TypeClass.DWORD, ov.DataLocation.Offset + 4, Register.NONE, 0);
                    // From V35500 on, the prolog did not push EDX for this case, so EDX is not
                    // popped and the high half survives. Older versions pushed EDX and must pop it
                    // to keep the stack balanced.
                    if (bVersionGreaterEqualV35500)
                        bPopEdx = false;
                }
                else
                {
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBP, ((IType)ov.CompiledType.DeRefType).Class, ov.DataLocation.Offset, Register.NONE, 0);
                }
                // For a real type handled by the FPU, drops the tracked FPU entry count by one
                // after the return value has been loaded.
                if (m_cpu.IsRealWithFPU(((IType)ov.CompiledType).Class))
                {
                    m_cpu.DecrementFPUEntries(1);
                }
            }

			m_cpu.CodePop( Register.ESI );
			m_cpu.CodePop( Register.EDI );
            if (bPopEdx)
                m_cpu.CodePop(Register.EDX);
			m_cpu.CodePop( Register.EBX );

			// Try blocks allocated nothing in the prolog, so there is nothing to clear here.
			if( signature != null && !bTryCatchEpilog )
			{
				int nStacksize = signature.CalleeSize + nScratchSize;
				if( nStacksize > 0 )
				{
					m_cpu.CodeClearStack( nStacksize, false );
					nNops++;
				}
			}

			// Try blocks only pushed EBP without building their own frame, so a plain pop restores
			// it. Normal POUs use leave.
			if( bTryCatchEpilog )
			{
				m_cpu.CodePop( Register.EBP );
			}
			else
			{
				m_cpu.CodeLeave();
			}
			m_cpu.CodeRet();
			// Pads to twice m_nBPLength bytes. For example, m_nBPLength 5 with no stack clear
			// gives 10 - 6 = 4 NOPs, and with a stack clear 3. A zero or negative result emits
			// none.
			int nNx = 2 * m_nBPLength - nNops;
			if( nNx > 0 )
				m_cpu.CodeNops( nNx );

			// Releases EBX, which the prolog reserved under exactly these conditions.
			if( signature != null && signature.POUType == Operator.PouType_Method && bVersionGreaterEqualV35700 && !bTryCatchEpilog )
				m_cpu.FreeReg(Register.EBX);
		}

		private void GeneratePOUProlog(ICompiledPOU cpou, bool bTryCatch)
		{
			// Clears the exit label so code for this POU does not reuse a label left over from a
			// previous POU.
			m_stExitLabel = null;
			if( m_bDisassemble )
			{
				if( bTryCatch )
				{
					AppendComment( "Begin of TryBlock" );
				}
				else
				{
					AppendComment( string.Format( "Code for {0}", cpou.Name ) );
				}
			}

			// The signature may be null. In that case the prolog allocates no stack and loads no
			// instance pointer.
			ISignature signature = Adapter.FindSignature( cpou.SignatureId );
			CodeFunctionProlog( signature, cpou.ScratchSize, bTryCatch );
		}

		private void GeneratePOUEpilog(ICompiledPOU cpou, bool bTryCatch)
		{
			m_stExitLabel = null;

			// Looks the signature up again from the same id, so the epilog sees the same values
			// the prolog did.
			ISignature signature = Adapter.FindSignature( cpou.SignatureId );
			CodeFunctionEpilog( signature, cpou.ScratchSize, bTryCatch );

			// The closing disassembly comment is appended after the epilog code, while the opening
			// one precedes the prolog.
			if( m_bDisassemble )
			{
				if( bTryCatch )
				{
					AppendComment( "End of TryBlock" );
				}
				else
				{
					AppendComment( string.Format( "End of {0}", cpou.Name ) );
				}
			}
		}

		/// <summary>
		/// Returns true and sets stFunctionName when the operator must call a runtime helper. On
		/// false, stFunctionName keeps the caller's value. tcWithType is always reset to UNKNOWNTC
		/// and never set otherwise.
		/// </summary>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType ctype, ref string stFunctionName, ref TypeClass tcWithType)
		{
			tcWithType = TypeClass.UNKNOWNTC;
			
			if( op.Code == Operator.CONSTARRAYINIT )
				return false;
				
			if( op.Code == Operator.GETTICKC )
			{
				// With m_bLTick set, tick reads are generated inline. Otherwise they go through
				// the LTIME getter.
				if( m_bLTick )
					return false;
				stFunctionName = CGConstants.get_ltime;
				return true;
			}

			if( op.Code == Operator.GetTime )
			{
				stFunctionName = CGConstants.get_time;
				return true;
			}

			if( op.Code == Operator.GetLTime )
			{
				stFunctionName = CGConstants.get_ltime;
				return true;
			}

			TypeClass tc = TypeClass.UNKNOWNTC;
			// Chooses which type decides the helper. From V35000 on it is the result type, except
			// for TRUNC and comparisons, whose result type differs from the operand type, so
			// operand 0 is used. Older versions use operand 0, dereferenced only from V3211 on.
			if( bVersionGreaterEqualV35000 )
			{
				tc = ((IType) ctype.DeRefType).Class;
				switch( op.Code )
				{
				case Operator.TRUNC:
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.IsLess:
				case Operator.IsGreater:
				case Operator.IsLessOrEqual:
				case Operator.IsGreaterOrEqual:
				case Operator.IsEqual:
				case Operator.IsNotEqual:
					tc = ((IType) op.Operands[0].Type.DeRefType).Class;
					break;
				}
			}
			else if( bVersionGreaterEqualV3211 )
				tc = ((IType) op.Operands[0].Type.DeRefType).Class;
			else
				tc = ((IType) op.Operands[0].Type).Class;
			bool bIsReal = Adapter.IsReal( tc );
			// Only LREAL selects the 64-bit real helper. Any other real class gets the 32-bit
			// variant.
			bool bIsReal64 = tc == TypeClass.LREAL;
			if( bIsReal )
			{
				// These transcendental and power operators always call a helper for real operands,
				// whether or not an FPU is present.
				switch( op.Code )
				{
				case Operator.TRUNC:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_trunc;
					else
						stFunctionName = CGConstants.real32_trunc;
					return true;
				case Operator.TAN:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_tan;
					else
						stFunctionName = CGConstants.real32_tan;
					return true;
				case Operator.ATAN:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_atan;
					else
						stFunctionName = CGConstants.real32_atan;
					return true;
				case Operator.ASIN:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_asin;
					else
						stFunctionName = CGConstants.real32_asin;
					return true;
				case Operator.ACOS:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_acos;
					else
						stFunctionName = CGConstants.real32_acos;
					return true;
				case Operator.LN:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_ln;
					else
						stFunctionName = CGConstants.real32_ln;
					return true;
				case Operator.LOG:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_log;
					else
						stFunctionName = CGConstants.real32_log;
					return true;
				case Operator.EXP:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_exp;
					else
						stFunctionName = CGConstants.real32_exp;
					return true;
				case Operator.EXPT:
					if( bIsReal64 )
						stFunctionName = CGConstants.real64_expt;
					else
						stFunctionName = CGConstants.real32_expt;
					return true;
				}
				// Without an FPU, basic real arithmetic, comparisons, MIN, MAX and LIMIT need
				// helpers. With SSE2 they are generated inline and false is returned instead.
				if( !m_bFPU )
				{
					switch( op.Code )
					{
					case Operator.ABS:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_abs;
						else
							stFunctionName = CGConstants.real32_abs;
						return true;
					case Operator.SIN:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_sin;
						else
							stFunctionName = CGConstants.real32_sin;
						return true;
					case Operator.COS:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_cos;
						else
							stFunctionName = CGConstants.real32_cos;
						return true;
					case Operator.SQRT:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_sqrt;
						else
							stFunctionName = CGConstants.real32_sqrt;
						return true;
					// Unary minus and subtraction share the sub helper, and the other operator
					// pairs below likewise share one helper each.
					case Operator.MINUS:
					case Operator.SUB:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_sub;
						else
							stFunctionName = CGConstants.real32_sub;
						return true;
					case Operator.PLUS:
					case Operator.ADD:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_add;
						else
							stFunctionName = CGConstants.real32_add;
						return true;
					case Operator.ASTERISK:
					case Operator.MUL:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_mul;
						else
							stFunctionName = CGConstants.real32_mul;
						return true;
					case Operator.DIV:
					case Operator.Div:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_div;
						else
							stFunctionName = CGConstants.real32_div;
						return true;
					case Operator.EQ:
					case Operator.IsEqual:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_eq;
						else
							stFunctionName = CGConstants.real32_eq;
						return true;
					case Operator.NE:
					case Operator.IsNotEqual:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_ne;
						else
							stFunctionName = CGConstants.real32_ne;
						return true;
						
					case Operator.LT:
					case Operator.IsLess:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_lt;
						else
							stFunctionName = CGConstants.real32_lt;
						return true;
					case Operator.MIN:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_min;
						else
							stFunctionName = CGConstants.real32_min;
						return true;
					case Operator.MAX:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_max;
						else
							stFunctionName = CGConstants.real32_max;
						return true;
					case Operator.LIMIT:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_limit;
						else
							stFunctionName = CGConstants.real32_limit;
						return true;
					case Operator.LE:
					case Operator.IsLessOrEqual:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_le;
						else
							stFunctionName = CGConstants.real32_le;
						return true;
					case Operator.GT:
					case Operator.IsGreater:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_gt;
						else
							stFunctionName = CGConstants.real32_gt;
						return true;
					case Operator.GE:
					case Operator.IsGreaterOrEqual:
						if( bSSE2 )
							return false;
						if( bIsReal64 )
							stFunctionName = CGConstants.real64_ge;
						else
							stFunctionName = CGConstants.real32_ge;
						return true;
					}
				}
			}
			else if( Use2Reg( tc ) )
			{
				// Register-pair operands call helpers for shifts, rotates, LIMIT, multiply,
				// divide, modulo and signed ABS. The signed flag selects int64 or uint64 names
				// where both exist.
				bool bIsSigned = Adapter.IsSigned( tc );
				switch( op.Code )
				{
				case Operator.ABS:
					if( bIsSigned )
					{
						stFunctionName = CGConstants.int64_abs;
						return true;
					}
					// ABS of an unsigned register-pair value needs no helper and ends in the final
					// return false.
					break;
					
				case Operator.SHR:
					if( bIsSigned )
						stFunctionName = CGConstants.int64_shr;
					else
						stFunctionName = CGConstants.uint64_shr;
					return true;
					
				// SHL, ROL and ROR use the unsigned helper for signed operands too.
				case Operator.SHL:
					stFunctionName = CGConstants.uint64_shl;
					return true;
					
				case Operator.ROL:
					stFunctionName = CGConstants.uint64_rol;
					return true;
				case Operator.ROR:
					stFunctionName = CGConstants.uint64_ror;
					return true;
				case Operator.LIMIT:
					stFunctionName = CGConstants.uint64_limit;
					if( bIsSigned )
						stFunctionName = CGConstants.int64_limit;
					return true;
				
				// Addition, subtraction and comparisons of register-pair values are generated
				// inline, so they fall through to return false.
				case Operator.MINUS:
				case Operator.SUB:
					break;
					
				case Operator.PLUS:
				case Operator.ADD:
				case Operator.GT:
				case Operator.LT:
				case Operator.GE:
				case Operator.LE:
				case Operator.EQ:
				case Operator.NE:
				case Operator.IsGreater:
				case Operator.IsLess:
				case Operator.IsGreaterOrEqual:
				case Operator.IsLessOrEqual:
				case Operator.IsEqual:
				case Operator.IsNotEqual:
					break;
					
				case Operator.MUL:
				case Operator.ASTERISK:
					stFunctionName = CGConstants.uint64_mul;
					if( bIsSigned )
						stFunctionName = CGConstants.int64_mul;
					return true;
				case Operator.Div:
				case Operator.DIV:
					stFunctionName = CGConstants.uint64_div;
					if( bIsSigned )
						stFunctionName = CGConstants.int64_div;
					return true;
				case Operator.MOD:
					stFunctionName = CGConstants.uint64_mod;
					if( bIsSigned )
						stFunctionName = CGConstants.int64_mod;
					return true;
				}
			}
			// Reached for every operator and type combination not matched above, including reals
			// when an FPU is present.
			return false;
		}
	}
}
