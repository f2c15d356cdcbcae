/*
 * Generates machine code for one target on behalf of a RISC front end. It decides which
 * conversions and operators must call named runtime helpers, and encodes the rest as 32-bit
 * instruction words, built with bit-field setters, into a compiled-code list. Each POU is emitted
 * between GeneratePOUProlog, which resets the per-POU state and leaves a placeholder for register
 * saves, and GeneratePOUEpilog, which fills that placeholder once the used registers are known;
 * GenerateCode then patches the PC-relative constant loads. Nearly every entry goes through the
 * AppendInstruction overloads and AppendEntry, which flush the pending constant table behind a
 * jump when needed, attach pending breakpoints and insert NOPs. Registers come from a register
 * manager set up in Initialize, which must run first, and 64-bit values occupy a register plus its
 * PartnerReg.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DravoTec
{
    #region class DravoTec
    /// <summary>
    /// Implements all the listed back-end interface versions in one class. The per-POU fields at
    /// the end are reset by GeneratePOUProlog, so one instance emits one POU at a time.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{4A389178-0560-4fa8-8F8A-4731EF322DEC}")]
    public class DravoTec : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndMisalignedAccess
    {
        #region IRiscBackEnd7 Members

        /// <summary>
        /// Target settings are ignored; all encoding choices in this class are fixed.
        /// </summary>
        public void Setup( PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings )
        {
            
        }

        #endregion

        #region IRiscBackEnd Members


		/// <summary>
		/// Stores the front end and adapter and builds the register set. The adapter is cast with
		/// as, so a non-ICodeAdapter2 adapter leaves Adapter null, and every later Adapter call
		/// would then fail.
		/// </summary>
		public void Initialize( IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope )
		{
			m_frontend = frontend;
			m_adapter = adapter as ICodeAdapter2;
			// Each POU reuses this manager, because GeneratePOUProlog only calls Reset on it.
			m_RegMan = FrontEnd.CreateDefaultRegisterManager();
			
			// These six registers are created but never added to the manager, so AllocateRegister
			// can never hand them out; they keep their fixed roles for the whole compilation.
			R_GP = m_RegMan.CreateRegister( (uint)Reg.R0, RegisterType.General );
			R_IP = m_RegMan.CreateRegister( (uint)Reg.R1, RegisterType.General );
			R_SP = m_RegMan.CreateRegister( (uint)Reg.R7, RegisterType.General );
			R_FP = m_RegMan.CreateRegister( (uint)Reg.R12, RegisterType.General );
			R_PC = m_RegMan.CreateRegister( (uint)Reg.R13, RegisterType.General );
			R_ZERO = m_RegMan.CreateRegister( (uint)Reg.R15, RegisterType.General );
			// R8 to R11 and R4 to R6 form the general allocation pool; the order in which they are
			// added may be the order in which the manager hands them out.
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R8, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R9, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R10, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R11, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R4, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R5, RegisterType.General ) );
			m_RegMan.AddRegister( m_RegMan.CreateRegister( (uint)Reg.R6, RegisterType.General ) );
			
            // R_PARAM and R_WORK are also in the pool, so they can hold temporaries. CodeCall,
            // CodeMemcopy and CodeStringCopy therefore check Usage and save or move them before
            // using them in their fixed roles.
            R_PARAM = m_RegMan.CreateRegister((uint)Reg.R2, RegisterType.General);
            m_RegMan.AddRegister(R_PARAM);
            R_WORK = m_RegMan.CreateRegister((uint)Reg.R3, RegisterType.General);
            m_RegMan.AddRegister(R_WORK);

			// IsCalleeSavedRegister treats only numbers 2 to 6 as caller-saved, so this check
			// passes for R1, and R_IP can survive internal calls.
			Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");	//FixedRegister R1
		}

        /// <summary>
        /// No back-end options are offered; callers receive null.
        /// </summary>
        public IRiscOptions Options
        {
            get { return null; }
        }

        /// <summary>
        /// Picks a runtime helper for a type conversion, setting stFunctionName and, for most
        /// helpers, tcWithType to the non-string or integer side. It returns false for identical
        /// types and for conversions CodeConvert does inline. For example, STRING to LINT yields
        /// string_to_any64 with tcWithType LInt, and DINT to STRING yields any32_to_string with
        /// tcWithType DInt.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;
            // This early return happens before the ref arguments are reset, so the caller's values
            // are left as they were.
            if (tcFrom == tcTo)
            {
                return false;
            }
            // Both outputs are cleared here, so helpers that need no type argument, such as
            // string_to_real32, come back with TypeClass.None.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.None;
            switch (tcFrom)
            {
            case TypeClass.String:
                {
                    switch (tcTo)
                    {
                    case TypeClass.Real:
                        stFunctionName = CGConstants.string_to_real32;
                        break;
                    case TypeClass.LReal:
                        stFunctionName = CGConstants.string_to_real64;
                        break;
                    case TypeClass.WString:
                        stFunctionName = CGConstants.string_to_wstring;
                        break;
                    // The four 64-bit classes choose the any64 helper; every other target falls to
                    // the any32 default, including types that hold no number.
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.string_to_any64; 
                        return true;
                    default:
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.string_to_any32;
                        break;
                    }
                    return true;
                }
            case TypeClass.WString:
                {
                    switch (tcTo)
                    {
                    // Returning here gives the same result as breaking to the return true below.
                    case TypeClass.Real:
                        stFunctionName = CGConstants.wstring_to_real32;
                        return true;
                    case TypeClass.LReal:
                        stFunctionName = CGConstants.wstring_to_real64;
                        break;
                    case TypeClass.String:
                        stFunctionName = CGConstants.wstring_to_string;
                        break;
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.wstring_to_any64;
                        return true;
                    default:
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.wstring_to_any32;
                        break;
                    }
                    return true;
                }
            default:
                {
                    switch (tcTo)
                    {
                    // Any non-string source converted to STRING or WSTRING needs a helper. LReal,
                    // Real and the 64-bit classes get their own helpers, and everything else
                    // shares the any32 variant.
                    case TypeClass.String:
                        switch (tcFrom)
                        {
                        case TypeClass.Real:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.new_real32_to_string; 
                            return true;
                        case TypeClass.LReal:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.real64_to_string; 
                            return true;
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.any64_to_string; 
                            return true;
                        default:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.any32_to_string; 
                            return true;
                        }
                    case TypeClass.WString:
                        switch (tcFrom)
                        {
                        case TypeClass.Real:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.new_real32_to_wstring; 
                            return true;
                        case TypeClass.LReal:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.real64_to_wstring; 
                            return true;
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.any64_to_wstring; 
                            return true;
                        default:
                            tcWithType = tcFrom;
                            stFunctionName = CGConstants.any32_to_wstring; 
                            return true;
                        }
                    default:
                        {
                            // From here on neither side is a string. A REAL or LREAL source always
                            // needs a helper, so these two blocks never fall through.
                            if (tcFrom == TypeClass.Real)
                            {
                                switch (tcTo)
                                {
                                case TypeClass.LReal:
                                    stFunctionName = CGConstants.real32_to_real64; 
                                    return true;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    // LTIME is passed to the helper as LWORD. For example, REAL to
                                    // LTIME gives real32_to_any64 with tcWithType LWord.
                                    if (tcTo == TypeClass.LTime) tcWithType = TypeClass.LWord; else tcWithType = tcTo;
                                    stFunctionName = CGConstants.real32_to_any64;
                                    return true;
                                default:
                                    tcWithType = tcTo;
                                    stFunctionName = CGConstants.real32_to_any32; 
                                    return true;
                                }
                            }
                            if (tcFrom == TypeClass.LReal)
                            {
                                switch (tcTo)
                                {
                                case TypeClass.Real:
                                    stFunctionName = CGConstants.real64_to_real32;
                                    return true;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    if (tcTo == TypeClass.LTime) tcWithType = TypeClass.LWord; else tcWithType = tcTo;
                                    stFunctionName = CGConstants.real64_to_any64; 
                                    return true;
                                default:
                                    tcWithType = tcTo;
                                    stFunctionName = CGConstants.real64_to_any32; 
                                    return true;
                                }
                            }
                            // Integer-like sources into REAL or LREAL pick the helper by the
                            // source width, again mapping LTIME to LWORD.
                            if (tcTo == TypeClass.Real)
                            {
                                switch (tcFrom)
                                {
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    if (tcFrom == TypeClass.LTime) tcWithType = TypeClass.LWord; else tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_real32;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real32; 
                                    return true;
                                }
                            }
                            if (tcTo == TypeClass.LReal)
                            {
                                switch (tcFrom)
                                {
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    if (tcFrom == TypeClass.LTime) tcWithType = TypeClass.LWord; else tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_real64;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real64; 
                                    return true;
                                }
                            }
                            // Narrowing any 64-bit class to TIME_OF_DAY uses the int64_to_any32
                            // helper, with the target as its type.
                            if ((tcFrom == TypeClass.LWord || tcFrom == TypeClass.LInt ||
								 tcFrom == TypeClass.ULInt || tcFrom == TypeClass.LTime) && 
                                tcTo == TypeClass.TimeOfDay)
                            {
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.int64_to_any32;
                                return true;
                            }
                            // Widening a signed 32-bit-or-narrower value to a 64-bit class needs a
                            // helper that extends the sign. Unsigned sources fail this test, reach
                            // the final false and are widened inline by CodeConvert, which zeros
                            // the partner register.
                            if (
								(tcTo == TypeClass.LWord || tcTo == TypeClass.LInt ||
								tcTo == TypeClass.ULInt || tcTo == TypeClass.LTime) && 
                                !(tcFrom == TypeClass.LWord || tcFrom == TypeClass.LInt ||
								 tcFrom == TypeClass.ULInt || tcFrom == TypeClass.LTime) && 
                                Adapter.IsSigned(tcFrom)
                                )
                            {
                                tcWithType = tcFrom;
                                stFunctionName = CGConstants.any32_to_int64;
                                return true;
                            }
                            // All remaining pairs, such as DINT to INT or LINT to LWORD, are
                            // converted inline by CodeConvert.
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether an operator runs as a helper call, setting stFunctionName when it does.
        /// tcWithType is always None here. Time reads always use helpers, and logical operators and
        /// MUX never do. 32-bit DIV and MOD always use helpers. Any operation involving REAL or
        /// LREAL uses a real32 or real64 helper, and 64-bit integer MUL, DIV, MOD, MIN, MAX, LIMIT,
        /// shifts, rotates and signed ABS use int64 or uint64 helpers.
        /// </summary>
        public bool NeedsExternalFunctionCall( IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType )
        {
            tcWithType = TypeClass.None;
			
			switch( op.Code )
			{
            case Operator.ucGetTime:
				stFunctionName = CGConstants.get_time;
				return true;
			
			case Operator.ucGetLTime:
			case Operator.ucGetUTCTime:
				stFunctionName = CGConstants.get_ltime;
				return true;

			case Operator.ucMux:
			case Operator.ucAnd:
			case Operator.ucAndAssign:
			case Operator.ucOr:
			case Operator.ucOrAssign:
			case Operator.ucXor:
			case Operator.ucXorAssign:
			case Operator.ucNot:
				return false;

			// 64-bit integer comparisons are generated inline through CodeOperatorLType, so they
			// stop here. Other comparisons fall through to the real-number checks below.
			case Operator.ucEQ:
			case Operator.ucNE:
			case Operator.ucGE:
			case Operator.ucGT:
			case Operator.ucLE:
			case Operator.ucLT:
			case Operator.ucEQAssign:
			case Operator.ucNEAssign:
			case Operator.ucGEAssign:
			case Operator.ucGTAssign:
			case Operator.ucLEAssign:
			case Operator.ucLTAssign:
				{
					TypeClass tcOperand = (op.Operands[0].Type.DeRefType as IType).Class;
					if( Adapter.IsLType( tcOperand ) && !Adapter.IsReal( tcOperand ) )
						return false;
				}
				break;

			// For 32-bit integer MOD the signedness of tcOperator picks the helper: DINT gives
			// int32_mod and UDINT gives uint32_mod. Only ucMod is listed; the assign form falls
			// through.
			case Operator.ucMod:
				if( !Adapter.IsLType( tcOperator ) && !Adapter.IsReal( tcOperator ) )
				{
					stFunctionName = CGConstants.uint32_mod;
					if( Adapter.IsSigned( tcOperator ) )
						stFunctionName = CGConstants.int32_mod;
					return true;
				}
				break;

			case Operator.ucDiv:
			case Operator.ucDivAssign:
				if( !Adapter.IsLType( tcOperator ) && !Adapter.IsReal( tcOperator ) )
				{
					stFunctionName = CGConstants.uint32_div;
					if( Adapter.IsSigned( tcOperator ) )
						stFunctionName = CGConstants.int32_div;
					return true;
				}
				break;
			}

			// These flags are computed only for operators the switch above did not settle.
			int nOperands = op.Operands.Length;

			// A BOOL operator type marks a comparison. That lets the operand types decide the
			// helper even though the result type holds no real.
			bool bComparison = tcOperator == TypeClass.Bool;
			// Selects 64-bit real helpers when the result or the first operand is LREAL, or when
			// either operand of a binary comparison is. For example, a REAL less-than-LREAL
			// compare picks real64_lt rather than real32_lt.
			bool bOperandReal = 
				(tcOperator == TypeClass.LReal) ||
				((op.Operands[0].Type.DeRefType as IType).Class == TypeClass.LReal) ||
				(bComparison && (nOperands == 2) && 
				 (((op.Operands[0].Type.DeRefType as IType).Class == TypeClass.LReal) ||
				 ((op.Operands[1].Type.DeRefType as IType).Class == TypeClass.LReal)));

			if(Adapter.IsReal(tcOperator) || 
				Adapter.IsReal((op.Operands[0].Type.DeRefType as IType).Class) ||
				(bComparison && (nOperands == 2) && 
				 (Adapter.IsReal((op.Operands[0].Type.DeRefType as IType).Class) ||
				 Adapter.IsReal((op.Operands[1].Type.DeRefType as IType).Class))))
			{
				if(bOperandReal)
				{
					switch(op.Code)
					{
					case Operator.ucTrunc:
						stFunctionName = CGConstants.real64_trunc;
						return true;
					case Operator.ucTan:
						stFunctionName = CGConstants.real64_tan;
						return true;
					case Operator.ucAtan:
						stFunctionName = CGConstants.real64_atan;
						return true;
					case Operator.ucAsin:
						stFunctionName = CGConstants.real64_asin;
						return true;
					case Operator.ucAcos:
						stFunctionName = CGConstants.real64_acos;
						return true;
					case Operator.ucLn:
						stFunctionName = CGConstants.real64_ln;
						return true;
					case Operator.ucLog:
						stFunctionName = CGConstants.real64_log;
						return true;
					case Operator.ucExp:
						stFunctionName = CGConstants.real64_exp;
						return true;
					case Operator.ucExpt:
						stFunctionName = CGConstants.real64_expt;
						return true;
					case Operator.ucAbs:
						stFunctionName = CGConstants.real64_abs;
						return true;
					case Operator.ucSin:
						stFunctionName = CGConstants.real64_sin;
						return true;
					case Operator.ucCos:
						stFunctionName = CGConstants.real64_cos;
						return true;
					case Operator.ucSqrt:
						stFunctionName = CGConstants.real64_sqrt;
						return true;
					case Operator.ucSub:
					case Operator.ucSubAssign:
						stFunctionName = CGConstants.real64_sub;
						return true;
					case Operator.ucAdd:
					case Operator.ucAddAssign:
						stFunctionName = CGConstants.real64_add;
						return true;
					case Operator.ucMul:
					case Operator.ucMulAssign:
						stFunctionName = CGConstants.real64_mul;
						return true;
					case Operator.ucDiv:
					case Operator.ucDivAssign:
						stFunctionName = CGConstants.real64_div;
						return true;
					case Operator.ucEQ:
					case Operator.ucEQAssign:
						stFunctionName = CGConstants.real64_eq;
						return true;
					case Operator.ucNE:
					case Operator.ucNEAssign:
						stFunctionName = CGConstants.real64_ne;
						return true;
					case Operator.ucGT:
					case Operator.ucGTAssign:
						stFunctionName = CGConstants.real64_gt;
						return true;
					case Operator.ucGE:
					case Operator.ucGEAssign:
						stFunctionName = CGConstants.real64_ge;
						return true;
					case Operator.ucLT:
					case Operator.ucLTAssign:
						stFunctionName = CGConstants.real64_lt;
						return true;
					case Operator.ucLE:
					case Operator.ucLEAssign:
						stFunctionName = CGConstants.real64_le;
						return true;
					case Operator.ucMin:
						stFunctionName = CGConstants.real64_min;
						return true;
					case Operator.ucMax:
						stFunctionName = CGConstants.real64_max;
						return true;
					case Operator.ucLimit:
						stFunctionName = CGConstants.real64_limit;
						return true;
					}
					// Real operators without a helper, such as NOT or shifts, report false.
					// CodeOperator would then assert, because it refuses real types.
					return false;
				}
				else
				{
					switch(op.Code)
					{
					case Operator.ucTrunc:
						stFunctionName = CGConstants.real32_trunc;
						return true;
					case Operator.ucTan:
						stFunctionName = CGConstants.real32_tan;
						return true;
					case Operator.ucAtan:
						stFunctionName = CGConstants.real32_atan;
						return true;
					case Operator.ucAsin:
						stFunctionName = CGConstants.real32_asin;
						return true;
					case Operator.ucAcos:
						stFunctionName = CGConstants.real32_acos;
						return true;
					case Operator.ucLn:
						stFunctionName = CGConstants.real32_ln;
						return true;
					case Operator.ucLog:
						stFunctionName = CGConstants.real32_log;
						return true;
					case Operator.ucExp:
						stFunctionName = CGConstants.real32_exp;
						return true;
					case Operator.ucExpt:
						stFunctionName = CGConstants.real32_expt;
						return true;
					case Operator.ucAbs:
						stFunctionName = CGConstants.real32_abs;
						return true;
					case Operator.ucSin:
						stFunctionName = CGConstants.real32_sin;
						return true;
					case Operator.ucCos:
						stFunctionName = CGConstants.real32_cos;
						return true;
					case Operator.ucSqrt:
						stFunctionName = CGConstants.real32_sqrt;
						return true;
					case Operator.ucSub:
					case Operator.ucSubAssign:
						stFunctionName = CGConstants.real32_sub;
						return true;
					case Operator.ucAdd:
					case Operator.ucAddAssign:
						stFunctionName = CGConstants.real32_add;
						return true;
					case Operator.ucMul:
					case Operator.ucMulAssign:
						stFunctionName = CGConstants.real32_mul;
						return true;
					case Operator.ucDiv:
					case Operator.ucDivAssign:
						stFunctionName = CGConstants.real32_div;
						return true;
					case Operator.ucEQ:
					case Operator.ucEQAssign:
						stFunctionName = CGConstants.real32_eq;
						return true;
					case Operator.ucNE:
					case Operator.ucNEAssign:
						stFunctionName = CGConstants.real32_ne;
						return true;
					case Operator.ucGT:
					case Operator.ucGTAssign:
						stFunctionName = CGConstants.real32_gt;
						return true;
					case Operator.ucGE:
					case Operator.ucGEAssign:
						stFunctionName = CGConstants.real32_ge;
						return true;
					case Operator.ucLT:
					case Operator.ucLTAssign:
						stFunctionName = CGConstants.real32_lt;
						return true;
					case Operator.ucLE:
					case Operator.ucLEAssign:
						stFunctionName = CGConstants.real32_le;
						return true;
					case Operator.ucMin:
						stFunctionName = CGConstants.real32_min;
						return true;
					case Operator.ucMax:
						stFunctionName = CGConstants.real32_max;
						return true;
					case Operator.ucLimit:
						stFunctionName = CGConstants.real32_limit;
						return true;
					}
					return false;
				}
			}
			else if(Adapter.IsLType(tcOperator) || Adapter.IsLType((op.Operands[0].Type.DeRefType as IType).Class) ||
				(bComparison && (nOperands == 2) && 
				 (Adapter.IsLType((op.Operands[0].Type.DeRefType as IType).Class) ||
				 Adapter.IsLType((op.Operands[1].Type.DeRefType as IType).Class))))
			{
				// Signedness comes from the operator type, from either operand of a comparison, or
				// from the single operand of a unary operator. For example, ABS on a LINT gives
				// int64_abs.
				bool bSigned = Adapter.IsSigned(tcOperator) ||
					(bComparison && (nOperands == 2) && 
					 (Adapter.IsSigned((op.Operands[0].Type.DeRefType as IType).Class) ||
					 Adapter.IsSigned((op.Operands[1].Type.DeRefType as IType).Class))) || 
					((nOperands == 1) && (Adapter.IsSigned((op.Operands[0].Type.DeRefType as IType).Class)));
				switch(op.Code)
				{
				case Operator.ucMul:
				case Operator.ucMulAssign:
					stFunctionName = CGConstants.uint64_mul;
					if(bSigned)
						stFunctionName = CGConstants.int64_mul;
					return true;
				case Operator.ucDiv:
				case Operator.ucDivAssign:
					stFunctionName = CGConstants.uint64_div;
					if(bSigned)
						stFunctionName = CGConstants.int64_div;
					return true;
				case Operator.ucMod:
					stFunctionName = CGConstants.uint64_mod;
					if(bSigned)
						stFunctionName = CGConstants.int64_mod;
					return true;
				case Operator.ucMin:
					stFunctionName = CGConstants.uint64_min;
					if(bSigned)
						stFunctionName = CGConstants.int64_min;
					return true;
				case Operator.ucMax:
					stFunctionName = CGConstants.uint64_max;
					if(bSigned)
						stFunctionName = CGConstants.int64_max;
					return true;
				// ABS on an unsigned 64-bit value leaves the switch and returns false, so no
				// helper is called.
				case Operator.ucAbs:
					if(bSigned)
					{
						stFunctionName = CGConstants.int64_abs;
						return true;
					}
					break; 
				case Operator.ucSHR:
					if( bSigned )
						stFunctionName = CGConstants.int64_shr;
					else
						stFunctionName = CGConstants.uint64_shr;
					return true;
				// Left shift and both rotates use one unsigned helper whatever the sign, since
				// their bit pattern does not depend on it.
				case Operator.ucSHL:
					stFunctionName = CGConstants.uint64_shl;
					return true;
				case Operator.ucRol:
					stFunctionName = CGConstants.uint64_rol;
					return true;
				case Operator.ucRor:
					stFunctionName = CGConstants.uint64_ror;
					return true;
				case Operator.ucLimit:
					stFunctionName = CGConstants.uint64_limit;
					if(bSigned)
						stFunctionName = CGConstants.int64_limit;
					return true;
				}
				// Other 64-bit integer operators, such as ADD, SUB, AND and comparisons, are
				// generated inline.
				return false;
			}
					
			return false;
		}

		/// <summary>
		/// An empty array, so no helper is linked unless a call site asks for it.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				return new string[0];
			}
		}

		public int StackDisplacement
		{
			get
			{
				return 8;
			}
		}

		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}

		public bool MotorolaByteOrder
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Records a breakpoint to be attached by AppendEntry to the next instruction appended. A
		/// call expression gets its own call breakpoint, and any other expression gets one from the
		/// adapter.
		/// </summary>
		public void DefineBreakpoint( IExprement expr )
		{
			if(expr is ICallExpression2)
			{
				m_bpPendingBreakpoint = (expr as ICallExpression2).SetCallBreakpoint( 0, 0 );
			}
			else
			{
				m_bpPendingBreakpoint = Adapter.SetBreakpoint( expr, 0, 0 );
			}
		}
		#endregion
		
		#region IRiscBackEnd2 Members

		#region Comment Emit
		
		/// <summary>
		/// Adds an entry to the code list. If the last appended instruction carries a breakpoint, a
		/// NOP is placed first when a new breakpoint is waiting to be attached to this instruction
		/// or when the new entry is a branch. This keeps two breakpoint sites, or a breakpoint and
		/// a jump, from sitting next to each other.
		/// </summary>
		private void AppendEntry( IxPICCompiledCodeEntry cceNew )
		{
			bool bInstruction = cceNew.IsInstruction();
			bool bForceNop = false;

			if (m_cceLastAppended != null && m_cceLastAppended.Breakpoint != null)
			{
				if ((m_bpPendingBreakpoint != null && bInstruction) || cceNew.IsBranch())
				{
					bForceNop = true;
				}
			}		
		
			if (bForceNop)
			{
				m_code.AppendEntry( new InstructionEntry( uiNOP ) );
			}

			// Only instructions receive a pending breakpoint; comment, error and string entries
			// pass it on to the next instruction.
			if(m_bpPendingBreakpoint != null & bInstruction)
			{
				cceNew.Breakpoint = m_bpPendingBreakpoint;
				m_bpPendingBreakpoint = null;
			}

			m_code.AppendEntry( cceNew );

			// Only instructions are remembered, so a comment between two instructions does not
			// hide the breakpoint on the earlier one.
			if (bInstruction)
			{
				m_cceLastAppended = cceNew;
			}
		}

		/// <summary>
		/// Comments are stored as string entries prefixed with a semicolon.
		/// </summary>
		public void AppendComment( string stComment )
		{
			AppendEntry( new StringEntry( StringEntryType.Comment, ";" + stComment ) );
			
		}

		/// <summary>
		/// The error goes to the adapter first. Only if the adapter does not accept it is it placed
		/// into the code as a semicolon-prefixed error entry.
		/// </summary>
		public void AppendError( string stError )
		{
			if( !Adapter.AddError( stError ) )
			{
				AppendEntry( new StringEntry( StringEntryType.Error, ";" + stError ) );
			}
		}

		#endregion

		#region Registerallocation
		
        /// <summary>
        /// A failed check only records an error and does not throw. Code after an Assert keeps
        /// running, so callers that must stop return on their own.
        /// </summary>
        public void Assert(bool bAssert, string stError)
        {
            if (!bAssert)
            {
                AppendError("Internal Error (xPIC): " + stError);
            }
        }

		/// <summary>
		/// For a 64-bit class the manager returns a register pair, and the high word is reached
		/// through PartnerReg. All other classes get one general register.
		/// </summary>
		public IRegister AllocateRegister( TypeClass tc )
		{
			if( Adapter.IsLType( tc ) )
			{
				return m_RegMan.AllocateRegisterPair( false );
			}

			return m_RegMan.AllocateRegister( RegisterType.General );
		}

		public void FreeRegister( IRegister Reg )
		{
			m_RegMan.FreeRegister( Reg );
		}

		/// <summary>
		/// Reports a leak when registers are still held. It is meant to run after a POU, once every
		/// temporary has been freed.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if( m_RegMan.CheckState() == false )
			{
				Assert( false, "Register not freed" );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reading this property marks R_IP as used, so GeneratePOUEpilog saves and restores it.
		/// Code that only needs the register number should not read it just for that.
		/// </summary>
		public IRegister InstancePointer
		{
			get
			{
				m_bInstancePointerUsed = true;
				return R_IP;
			}
		}

		public IRegister StackPointer
		{
			get
			{
				return R_SP;
			}
		}

		public IRegister FramePointer
		{
			get
			{
				return R_FP;
			}
		}

		
		#endregion

		#region Memory Access
		
		/// <summary>
		/// This overload has no type and is not supported. It reports an internal error and returns
		/// null with offset -1.
		/// </summary>
		public IRegister GetGlobalDataPointer( int nAddress, int iArea, out int nOffset)
		{
			Assert(false, "Function not implemented");
			nOffset = -1;
			return null;
		}

		/// <summary>
		/// Returns R_GP as the base for a global address and puts the byte distance from R_GP into
		/// nOffset. The cached R_GP value is reused when possible; otherwise the aligned address is
		/// loaded into R_GP.
		/// </summary>
		public IRegister GetGlobalDataPointer( TypeClass tc, int nAddress, int iArea, out int nOffset )
		{
			nOffset = 0;
			Assert( nAddress >= 0, "Invalid address" );

			// Rounds the address down to a multiple of 4 and moves the remainder into nOffset. For
			// example, 13 becomes 12 with nOffset 1.
			while( nAddress % 4 != 0 )
			{
				nAddress--;
				nOffset ++;
			}

			int nTypeSize = Adapter.GetTypeSize( tc );

			// A negative size stands for a string; element sizes of 2 for WSTRING and 1 for STRING
			// set the offset scaling.
			if( nTypeSize < 0 )
			{
				if( tc == TypeClass.WString )
					nTypeSize = 2;
				else
					nTypeSize = 1;
			}

			// If R_GP already holds an address in the same area, and the distance fits the scaled
			// 17-bit field, no instruction is emitted. For example, loaded 0x1000, address 0x1010
			// and a DWORD give nOffset 0x10.
			if( m_gdiGlobalInfo.IsAreaValid( iArea ) )
			{
				int nDeltaAddress = nAddress - m_gdiGlobalInfo.CurrentLoadedAddress;

				if( FitsInTyped17BitOffset( nDeltaAddress, nTypeSize ) )
				{
					nOffset += nDeltaAddress;
					
					return R_GP;
				}
			}
			
						    
			// Loads R_GP from the constant table and records the loaded constant and area. A
			// reused entry can differ from the aligned address, and the difference has already
			// been folded into nOffset.
			ConstantTableEntry cte = CodeLoadRelocatableAddress( (uint)nAddress, R_GP, iArea, nTypeSize, ref nOffset );
			m_gdiGlobalInfo.SetCurrent( (int)cte.Constant, cte.Area );			
			return R_GP;
		}

		/// <summary>
		/// Also reports misalignment by type size: 2-byte values need even addresses, and 4- or
		/// 8-byte values need multiples of 4. For example, a DWORD at 6 is misaligned. Sizes 1, 3
		/// and any other size are never flagged.
		/// </summary>
		public IRegister GetGlobalDataPointer( TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned )
		{
			bMisaligned = false;
			
			switch( Adapter.GetTypeSize( tc ) )
			{
			case 1:
				bMisaligned = false;
				break;
			case 2:
				bMisaligned = ( nAddress % 2 != 0 );
				break;
			case 4:
			case 8:
				bMisaligned = ( nAddress % 4 != 0 );
				break;

			case 3:
			default:
				break;
			}

			return GetGlobalDataPointer( tc, nAddress, iArea, out nOffset );
		}

		#endregion
		
		#region Prolog / Epilog
		/// <summary>
		/// Starts a POU. It creates a fresh code list and clears all state left from the previous
		/// POU, including registers, constant table, breakpoint, delay-slot target, stack counters
		/// and the cached R_GP. Then it emits the frame setup.
		/// </summary>
		public void GeneratePOUProlog( bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou )
		{


			m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;
			m_RegMan.Reset();
			m_ctCurrent = null;
			m_bInstancePointerUsed = false;
			m_cceLastAppended = null;
			m_bpPendingBreakpoint = null;
			m_regCurrentTarget = null;
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;
			// The R_GP cache must not carry over, since the new POU starts without a known R_GP
			// value.
			m_gdiGlobalInfo.Invalidate();
			
			// Saves the caller's frame pointer and makes FP equal SP, so locals and saves can
			// later be reached from a fixed base.
			CodePush( R_FP );
			
			CodeMove( R_SP, R_FP );
			
			if( nStackSize > 0 )
			{
				CodeAllocateStack( nStackSize );
				AppendInstruction(  uiNOP, null );
			}
						
			// An empty multi-instruction entry stands in for the register saves. Which registers
			// need saving is known only after the body is generated, so GeneratePOUEpilog fills
			// it.
			m_mieProlog = new MultipleInstructionEntry();
			AppendEntry( m_mieProlog );
		}

		/// <summary>
		/// Ends a POU. It fills the prolog placeholder with pushes of every register the body used,
		/// emits the matching pops in reverse order, frees the locals, restores FP, emits the
		/// return and flushes any pending constant table.
		/// </summary>
		public void GeneratePOUEpilog( bool bSystemExit, int nStackSize )
		{

			System.Collections.ArrayList alRegs = m_RegMan.GetRegisterList( RegisterType.General );
			m_alRegsTemp.Clear();

			foreach( IRegister Reg in alRegs )
			{
				if( Reg.EverUsed )
				{
					m_alRegsTemp.Add( Reg );
				}
			}


			// R_IP is not in the manager's list, so its use is tracked by the InstancePointer
			// flag.
			if( m_bInstancePointerUsed )
			{
				m_alRegsTemp.Add( R_IP );
			}

			// At a system exit R_GP is saved as well. R0 is outside 2 to 6, so
			// IsCalleeSavedRegister accepts it and this branch depends only on bSystemExit.
			if( bSystemExit && IsCalleeSavedRegister( R_GP ) )
			{
				m_alRegsTemp.Add( R_GP );
			}
			
			// MakePush counts 4 bytes of codegen stack per register, which keeps the counter
			// balanced against the CodePop calls below.
			foreach( IRegister Reg in m_alRegsTemp )
			{
                uint uiPush = MakePush(Reg);
				m_mieProlog.Add( new InstructionEntry( uiPush ) );
			}

			// Pops run in reverse push order so each register gets its own saved value back.
			for( int i = m_alRegsTemp.Count - 1; i >= 0; i-- )
			{
				CodePop( m_alRegsTemp[i] as IRegister );
			}
			

			
			if( nStackSize > 0 )
			{
				AppendInstruction(  uiNOP, null );
				CodeFreeStack( nStackSize );
				AppendInstruction(  uiNOP, null );
			}

			CodePop(R_FP);
			
			// Builds the return from a fixed base word. It uses the inc opcode with R_PC as
			// target, R_SP as W register and post-increment mode d_inc, so it takes back the R_PC
			// slot that CodeCall pushed before jumping.
			uint uiInstruction = 0x0001E000;
			
			SetOp( ref uiInstruction, OPCODE.inc );
			SetReg( ref uiInstruction, R_PC, 21 );
			SetSConst( ref uiInstruction, 8 );
			SetMSP( ref uiInstruction, MSP.d_inc );
			SetWReg( ref uiInstruction, R_SP );
			AppendInstruction( uiInstruction, R_PC );
			AppendInstruction(  uiNOP, null );
			
			// A pending constant table is placed after the return, where it is never executed.
			if( m_ctCurrent != null )
			{
				AppendEntry( m_ctCurrent );
				m_ctCurrent = null;
			}

			// Pushes and pops made by the back end must balance by the end of the POU. The highest
			// depth is handed to the POU so its stack can be sized.
			Assert( m_nCodegenStack == 0, "Stack not clear" );
			
			(Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = m_nMaxCodegenStack;
			
		}

		#endregion

		#region Codegeneration

		/// <summary>
		/// Resolves the constant loads and lets the code list produce its output. Any exception is
		/// reported through Assert, and the code object is returned anyway.
		/// </summary>
		public ICompiledCode GenerateCode( ICompiledPOU cpou )
		{
			try
			{
				ResolveConstantLoads();
				m_code.Generate( cpou );
			}
			catch( Exception e )
			{
				Assert( false, e.ToString() );
			}
			
			return m_code;
		}

		/// <summary>
		/// Patches every PC-relative constant load in two passes. The first assigns each constant
		/// table a start address by adding up CodeSize from zero. The second computes each load's
		/// distance to its table entry, since tables can be placed after the loads that use them.
		/// </summary>
		private void ResolveConstantLoads()
		{
			#region Calculate Addresses
			//We start at zero (adresses will be fixed up later by the codegenerator)
			uint uiCurrent = 0;

			foreach(IxPICCompiledCodeEntry ccee in m_code.InstructionList)
			{
				if(ccee is ConstantTable)
				{
					(ccee as ConstantTable).StartAddress = uiCurrent;					
				}
				uiCurrent += ccee.CodeSize;				
			}
			#endregion

			#region Resolve Constant Loads
			uiCurrent = 0;

			foreach(IxPICCompiledCodeEntry ccee in m_code.InstructionList)
			{
                if (ccee is LoadConstantInstructionEntry)
				{
					LoadConstantInstructionEntry lcie = ccee as LoadConstantInstructionEntry;
					ConstantTableEntry cte = lcie.Constant;

					// Distance is table start plus entry offset minus the load's own address. For
					// example, a table at 100, entry offset 8 and a load at 40 give 68.
					uint uiOffset = cte.Table.StartAddress + cte.TableOffset - uiCurrent;

					// MakeLoad is used only for its scaling of the distance to a 4-byte load
					// field; its low 17 bits replace those of the placeholder. For example, 68
					// becomes 17.
					uiOffset = BitHelper.GetBits(MakeLoad(R_PC, (int)uiOffset, R_ZERO, 4, false), 0, 17);			
					
                    uint uiBase = lcie.uiInstruction;
					BitHelper.SetBits(ref uiBase, 0, 17, uiOffset );					
					
                    lcie.uiInstruction = uiBase;					
				}
				
				uiCurrent += ccee.CodeSize;
			}
			#endregion
		}

		/// <summary>
		/// Branches to a label on a boolean register. It compares the register with 0 and branches
		/// when the value is nonzero, or when it is zero if bJumpIfFalse is set.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			CONDITION_FLAG cond = CONDITION_FLAG.ne;

			if(bJumpIfFalse)
			{
				cond = CONDITION_FLAG.e;
			}

            // Eight bytes are reserved so that no constant table is flushed between the compare
            // and the branch that reads its result.
            uint uiInstruction = MakeCompare(RegCond, 0);
			AppendInstruction( uiInstruction, 8, null ); 
			AppendInstruction( new BranchInstruction(cond), null);
            m_code.UseLabel(stLabel);
		}

		public void CodeJump(string stLabel)
		{
			AppendInstruction( new BranchInstruction(CONDITION_FLAG.always), null );
			m_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Emits a compare-and-branch between two registers. It returns false for 64-bit, real and
		/// string operands, which callers must handle some other way.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel )
		{
			if(Adapter.IsLType(tcOperands) || Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
			{
				return false;
			}
			
			CONDITION_FLAG cond = TranslateCondition( op, Adapter.IsSigned( tcOperands ) );
			
			uint uiInstruction = MakeCompare( Reg1, Reg2 );
			AppendInstruction( uiInstruction, 8, null ); 
			AppendInstruction( new BranchInstruction(cond), null);
			m_code.UseLabel(stLabel);

			return true;
		}

		/// <summary>
		/// Only constants from 0 to 31 fit the short compare form. Any other value, for example 32
		/// or -1, returns false so the caller loads the constant into a register.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel )
		{
			if(Adapter.IsLType(tcOperands) || Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
			{
				return false;
			}
			
			if( l < 0 || l > 31 )
			{
				return false;
			}
			
			CONDITION_FLAG cond = TranslateCondition( op, Adapter.IsSigned( tcOperands ) );
			
			uint uiInstruction = MakeCompare( Reg, (byte)l ); 
			AppendInstruction( uiInstruction, 8, null ); 
			AppendInstruction( new BranchInstruction(cond), null);
			m_code.UseLabel(stLabel);

			return true;
		}
		
		/// <summary>
		/// Code at a label can be reached from more than one place, so the cached R_GP value is
		/// dropped and the next global access reloads it.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			m_gdiGlobalInfo.Invalidate();			
			return m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// For internal calls, checks that only callee-saved registers are busy across the call.
		/// Otherwise it reports that the expression is too complex. It always returns null, and
		/// FinishCall ignores the object.
		/// </summary>
		public object PrepareCall( bool bExternal )
		{
			if( bExternal )
				return null;
			
			//For internal POU's call conventions we need callee saved registers after the call
			//check all registers, which are in use and fail if there are regsiters other than callee saved used 
			foreach( IRegister Reg in m_RegMan.GetRegisterList( RegisterType.General ) )
			{
				if( Reg.Usage > 0 && !IsCalleeSavedRegister( Reg ) )
				{
					Assert( false, "Expression too complex: Use temporary results!" );
					return null;
				}
			}
			
			return null;
		}

		public void FinishCall( bool bExternal, object o )
		{

		}

		/// <summary>
		/// Emits a call through the address in RegAddressParam. Before an external call, R_PARAM
		/// receives the stack pointer and busy caller-saved registers are pushed. Then R_PC is
		/// pushed, the target is moved into R_PC and a NOP follows. Afterwards the saved registers
		/// are popped and R_PARAM's earlier value is restored.
		/// </summary>
		public void CodeCall(IRegister RegAddressParam, bool bExternal)
		{			
			IRegister RegParamBack = null;
			bool bParamPushed = false;
			IRegister RegParam = RegAddressParam;
			IRegister R_PARAM_PARTNER = null;

			if( bExternal )
			{
				// A busy R_PARAM is needed for the stack pointer, so its value and partner are
				// moved to a backup register, which stands in for the target address if they are
				// the same.
				if( R_PARAM.Usage > 0 )
				{
					RegParamBack = AllocateRegister( TypeClass.DWord );

					if( R_PARAM.PartnerReg != null )
					{
						R_PARAM_PARTNER = R_PARAM.PartnerReg;
						R_PARAM.PartnerReg = null;
					}

					CodeMove( R_PARAM, RegParamBack );
					R_PARAM.Free();
					//When the reg parameter has been copied to the backup register we need a reference to this register to push it
					if( RegAddressParam == R_PARAM )
					{
						RegParam = RegParamBack;
					}
				
				}
				
                // The external callee receives the current stack pointer in R_PARAM.
                CodeMove(R_SP, R_PARAM);

				ArrayList Regs = m_RegMan.GetRegisterList( RegisterType.General );
				m_alRegsTemp.Clear();

				//Register wegsichern
				foreach( IRegister Reg in Regs )
				{
					// R_PARAM is skipped because it holds the new stack pointer value, not a value
					// to preserve.
					if( Reg != R_PARAM && Reg.Usage > 0 && !IsCalleeSavedRegister( Reg ) )
					{
						m_alRegsTemp.Add( Reg );
					}
				}

				// R12 and R0 are outside 2 to 6 and count as callee-saved, so these two additions
				// emit nothing with the current numbering.
				if( !IsCalleeSavedRegister( R_FP ) )
				{
					m_alRegsTemp.Add( R_FP );
				}

				if( !IsCalleeSavedRegister( R_GP ) )
				{
					m_alRegsTemp.Add( R_GP );
				}

				foreach( IRegister Reg in m_alRegsTemp )
				{
					CodePush( Reg );
				}
			}
			else
			{
				// An internal callee may change R_GP, so the cached global base is dropped after
				// the call.
				m_gdiGlobalInfo.Invalidate();
			}
			

            // The pushed R_PC slot is taken back by the callee's return in GeneratePOUEpilog, not
            // here.
            CodePush(R_PC);

            CodeMove(RegParam, R_PC);
            AppendInstruction(uiNOP, null);


			// Removes the 4 bytes MakePush counted for R_PC, since this function never pops that
			// slot.
			m_nCodegenStack -= 4;
			
			if( bExternal )
			{
				for( int i = m_alRegsTemp.Count - 1; i >= 0; i-- )
				{
					CodePop( m_alRegsTemp[i] as IRegister );
				}
				
				if( bParamPushed )
				{
                    CodePop(R_PARAM);
				}
				
			}
			
			// Reclaims R_PARAM and moves the saved value back unless the backup was itself the
			// call target. It restores the partner and frees the backup.
			if( RegParamBack != null )
			{
				R_PARAM.Use();
				if( RegAddressParam != R_PARAM )
				{
                    CodeMove(RegParamBack, R_PARAM);
				}

				if( R_PARAM_PARTNER != null )
				{
					R_PARAM.PartnerReg = R_PARAM_PARTNER;
				}

				FreeRegister( RegParamBack );
			}			
		}

        /// <summary>
        /// A register move is encoded as a mov in three-register form with R_ZERO as the third
        /// operand.
        /// </summary>
        public void CodeMove(IRegister RegSource, IRegister RegDest)
        {
            uint uiSource = MakeRRROp(OPCODE.mov, RegDest, RegSource, R_ZERO);
            AppendInstruction(uiSource, RegDest);
        }

        /// <summary>
        /// Same move, with a condition field at bit 4, so it takes effect only when the condition
        /// holds.
        /// </summary>
        public void CodeMove(CONDITION_FLAG cf, IRegister RegSource, IRegister RegDest)
        {
            uint uiSource = MakeRRROp(OPCODE.mov, RegDest, RegSource, R_ZERO);
            SetCondition(ref uiSource, cf, 4);
            AppendInstruction(uiSource, RegDest);
        }

        /// <summary>
        /// Loads a small constant through the register-constant form with R_ZERO as the source.
        /// </summary>
        private void CodeMove(byte byValue, IRegister RegDest)
        {
            uint uiSource = MakeRCROp(OPCODE.mov, RegDest, R_ZERO, byValue);
            AppendInstruction(uiSource, RegDest);
        }

		/// <summary>
		/// A byte always fits the 15-bit signed immediate, so the add is always emitted directly.
		/// </summary>
		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			CodeOperatorConst( Operator.ucAdd, TypeClass.DWord, Reg, byCount, ref Reg, false );
		}

		/// <summary>
		/// Copies a STRING or WSTRING of uiSizeParam bytes with a byte loop indexed by R_WORK. Then
		/// it writes R_ZERO into the last element so the copy is terminated. A size of 0 emits
		/// nothing, and other types report an error.
		/// </summary>
		public void CodeStringCopy( IRegister RegSrc, IRegister RegDest, uint uiSizeParam, TypeClass tc )
		{
			if( uiSizeParam == 0 )
				return;
			AppendComment( "stringcopy" );
			

			TypeClass tcSign = TypeClass.None;
			
            switch (tc)
			{
			case TypeClass.String:
				tcSign = TypeClass.Byte;
				break;
			case TypeClass.WString:
				tcSign = TypeClass.Word;
				break;
			default:
				Assert( false, "Type STRING or WSTRING expected" );
				return;
			}
			
			// Reserves room for the whole sequence, so a constant table flush cannot land inside
			// the loop and break its fixed backward distance.
			CheckConstantTable( 36 );
			
			IRegister RegCopy = AllocateRegister( TypeClass.DWord );
			
			IRegister RegWorkBack = null;

			bool bRestore = false;
			
			// The loop needs R_WORK as its index. If R_WORK is the source or destination, it is
			// copied to a new register first; if it holds anything else, it is pushed and popped
			// around the loop.
			if( R_WORK == RegSrc )
			{
				RegWorkBack = AllocateRegister( TypeClass.DWord );
				CodeMove( R_WORK, RegWorkBack );
				RegSrc = RegWorkBack;
			}
			
			else if( R_WORK == RegDest )
			{
				RegWorkBack = AllocateRegister( TypeClass.DWord );
				CodeMove( R_WORK, RegWorkBack );
				RegDest = RegWorkBack;
			}
			else if( R_WORK.Usage > 0 )
			{
				bRestore = true;
				R_WORK.Use();
				CodePush( R_WORK );
			}

			
			// Loop index starts at size minus 2, the last byte before the final element of a
			// STRING. For example, an 81-byte STRING loads 79, and the terminator goes to offset
			// 80.
			CodeLoadConstant( (int)uiSizeParam - 2, TypeClass.DWord, R_WORK );
			AppendInstruction(  uiNOP, null );


			AppendInstruction( MakeLoad( RegSrc, R_WORK, RegCopy, MSP.b__ ), null );
			AppendInstruction( MakeStore( RegCopy, RegDest, R_WORK, MSP.b__ ), null );
			// The -12 byte distance covers the load, the store and this jump, three 4-byte
			// instructions.
			AppendInstruction( MakeJumpDec( -12, R_WORK ), null );
			// The final element is written from R_ZERO at uiSizeParam minus the element size: 1
			// byte for STRING and 2 for WSTRING.
			CodeStore( tcSign, RegDest, null, (int)uiSizeParam - Adapter.GetTypeSize( tcSign ), R_ZERO, -1 );


			if(bRestore)
			{
				CodePop( R_WORK );
				R_WORK.Free();
			}

			FreeRegister( RegCopy );
			
			if( RegWorkBack != null )
			{
				FreeRegister( RegWorkBack );
			}

			AppendComment( "stringcopy end" );
		}

		/// <summary>
		/// Copies nCount bytes with the same R_WORK-indexed byte loop as CodeStringCopy, with the
		/// index starting at nCount minus 1. For example, 4 bytes starts the index at 3. A count of
		/// 0 emits nothing.
		/// </summary>
		public void CodeMemcopy( IRegister RegSrc, IRegister RegDest, uint nCount )
		{
			if( nCount == 0 )
				return;

			AppendComment( "memcopy" );
			
			CheckConstantTable( 32 );

			IRegister RegCopy = AllocateRegister( TypeClass.DWord );
			
			IRegister RegWorkBack = null;
			
			bool bRestore = false;
			
			if( R_WORK == RegSrc )
			{
				RegWorkBack = AllocateRegister( TypeClass.DWord );
				CodeMove( R_WORK, RegWorkBack );
				RegSrc = RegWorkBack;
			}
			
			else if( R_WORK == RegDest )
			{
				RegWorkBack = AllocateRegister( TypeClass.DWord );
				CodeMove( R_WORK, RegWorkBack );
				RegDest = RegWorkBack;
			}
			else if( R_WORK.Usage > 0 )
			{
				bRestore = true;
				R_WORK.Use();
				CodePush( R_WORK );
			}

			CodeLoadConstant( (int)nCount - 1, TypeClass.DWord, R_WORK );
			AppendInstruction(  uiNOP, null );


			AppendInstruction( MakeLoad( RegSrc, R_WORK, RegCopy, MSP.b__ ), null );
			AppendInstruction( MakeStore( RegCopy, RegDest, R_WORK, MSP.b__ ), null );
			AppendInstruction( MakeJumpDec( -12, R_WORK ), null );


			if(bRestore)
			{
				CodePop( R_WORK );
				R_WORK.Free();
			}

			FreeRegister( RegCopy );
			
			if( RegWorkBack != null )
			{
				FreeRegister( RegWorkBack );
			}

			AppendComment( "memcopy end" );
		}

		/// <summary>
		/// No type allows direct memory access, so callers always load into registers first.
		/// </summary>
		public bool HasDirectAccess( TypeClass tc, Access access )
		{
			return false;
		}

		/// <summary>
		/// Reads or changes one bit of a register value. Bits 32 to 63 are redirected to the
		/// partner register and renumbered; for example, bit 40 becomes bit 8 of PartnerReg.
		/// </summary>
		public void CodeRegisterBitAccess( IRegister RegSrc, IRegister RegDest, Access access, int nBitNr )
		{
			bool bRet;
			Assert( nBitNr < 64 && nBitNr >= 0, "Bit number > 64" );
			
			if( nBitNr > 31 )
			{
				if( access == Access.Get )
				{
					Assert( RegSrc.PartnerReg != null, "Register not allocated" );
					RegSrc = RegSrc.PartnerReg;
				}
				else
				{
					Assert( RegDest.PartnerReg != null, "Register not allocated" );
					RegDest = RegDest.PartnerReg;
				}

				nBitNr -= 32;
			}
			
			switch( access )
			{
			case Access.Get:
				// Isolates the bit by shifting it to bit 31 and then logically right by 31. For
				// example, bit 3 is shifted left by 28, and RegDest ends as 0 or 1.
				CodeShiftImmediate( RegSrc, RegDest, (uint)( 31 - nBitNr ), true, true );
				CodeShiftImmediate( RegDest, RegDest, 31, false, true );
				break;
			case Access.Write:
			case Access.SetIfTrue:
			case Access.ResetIfTrue:
				

				// Jumps to the label when RegSrc is zero, so set-if-true and reset-if-true leave
				// the bit alone on a false condition.
				string sSetResetLabel = Adapter.MakeUniqueLabel( "__SetResetLabel__" );
				CodeJump( RegSrc, sSetResetLabel, true ); 
				
				switch( access )
				{
				case Access.SetIfTrue:
				{
					// The mask is tried as an immediate first. For example, bit 5 gives 0x20,
					// which fits the immediate; otherwise 1 is loaded and shifted into place in a
					// temporary.
					uint uiModify = (uint)1 << nBitNr;
					bRet = CodeOperatorConst( Operator.ucOr, TypeClass.DWord, RegDest, uiModify, ref RegDest, false );

					if( !bRet )
					{
						IRegister R1 = AllocateRegister( TypeClass.DWord );
						CodeLoadConstant( 1, TypeClass.DWord, R1 );
						CodeShiftImmediate( R1, R1, (uint)nBitNr, true, true );
						CodeOperator( Operator.ucOr, TypeClass.DWord, RegDest, R1, ref RegDest );
						
						FreeRegister( R1 );
					}

					DefineLabel( sSetResetLabel );
				}
					break;
				case Access.ResetIfTrue:
				{
					// The reset mask is the inverted single-bit mask. When it cannot be an
					// immediate, the temporary is built as 1 shifted left and then inverted with
					// the inv opcode.
					uint uiModify = ~( (uint)1 << nBitNr );

					bRet = CodeOperatorConst( Operator.ucAnd, TypeClass.DWord, RegDest, uiModify, ref RegDest, false );

					if( !bRet )
					{
						IRegister R1 = AllocateRegister( TypeClass.DWord );
						CodeLoadConstant( 1, TypeClass.DWord, R1 );
						CodeShiftImmediate( R1, R1, (uint)nBitNr, true, true );

						uint uiInstruction = MakeRRROp( OPCODE.inv, R1, R1, R_ZERO );
						AppendInstruction(  uiInstruction, null );

						CodeOperator( Operator.ucAnd, TypeClass.DWord, RegDest, R1, ref RegDest );
						
						FreeRegister( R1 );
					}

					DefineLabel( sSetResetLabel );					
				}
					break;
				// Write copies RegSrc into the bit: nonzero sets it and skips the reset code with
				// a jump, while zero branches to the label and clears it.
				case Access.Write:
				{
					uint uiModify = (uint)1 << nBitNr;
					string sSRLabel2;
					
					bRet = CodeOperatorConst( Operator.ucOr, TypeClass.DWord, RegDest, uiModify, ref RegDest, false );
					if( !bRet )
					{
						IRegister R1 = AllocateRegister( TypeClass.DWord );
						CodeLoadConstant( 1, TypeClass.DWord, R1 );
						CodeShiftImmediate( R1, R1, (uint)nBitNr, true, true );
						CodeOperator( Operator.ucOr, TypeClass.DWord, RegDest, R1, ref RegDest );
						
						FreeRegister( R1 );
					}
					
					sSRLabel2 = Adapter.MakeUniqueLabel( "__SRBackendLabel2__" );
					CodeJump( sSRLabel2 );

					DefineLabel( sSetResetLabel );
					uiModify = ~( (uint)1 << nBitNr );

					bRet = CodeOperatorConst( Operator.ucAnd, TypeClass.DWord, RegDest, uiModify, ref RegDest, false );

					if( !bRet )
					{
						IRegister R1 = AllocateRegister( TypeClass.DWord );
						CodeLoadConstant( 1, TypeClass.DWord, R1 );
						CodeShiftImmediate( R1, R1, (uint)nBitNr, true, true );

						uint uiInstruction = MakeRRROp( OPCODE.inv, R1, R1, R_ZERO );
						AppendInstruction(  uiInstruction, null );

						CodeOperator( Operator.ucAnd, TypeClass.DWord, RegDest, R1, ref RegDest );
						
						FreeRegister( R1 );
					}

					DefineLabel( sSRLabel2 );

				}
					break;
				}

				break;
			}
		}

		/// <summary>
		/// Neither overload emits code; both report an internal error, since HasDirectAccess is
		/// always false.
		/// </summary>
		public void CodeMemoryBitAccess( IRegister RegSrc, IRegister RegDest, Access access, int nBitNr )
		{
			Assert( false, "No direct memory access possible" );
		}

		public void CodeMemoryBitAccess( IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc )
		{
			Assert( false, "No direct memory access possible" );
		}

		/// <summary>
		/// Moves R_SP down by nSize, which must be a multiple of 4. A size that does not fit the
		/// 15-bit signed immediate is reported as an error, and no instruction is emitted.
		/// </summary>
		public void CodeAllocateStack(int nSize)
		{
			Assert( nSize % 4 == 0, "Stack not aligned" );
            bool b = CodeOperatorConst(Operator.ucSub, TypeClass.DInt, R_SP, nSize, ref R_SP, false);			
			if( !b )
			{
				AppendError( "Stack size is to big" );
				return;
			}
		}

		public void CodeFreeStack(int nSize)
		{
			Assert( nSize % 4 == 0, "Stack not aligned" );
            bool b = CodeOperatorConst(Operator.ucAdd, TypeClass.DInt, R_SP, nSize, ref R_SP, false);
			if( !b )
			{
				AppendError( "Stack size is to big" );
				return;
			}
		}

		/// <summary>
		/// Loads the low 32 bits into RegDest and, for 64-bit classes, the high 32 bits into its
		/// partner. 64-bit values are never marked signed for the constant table.
		/// </summary>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
			Assert( Adapter.IsScalar( tc ), "Unknown constant type" );

			bool bSigned = Adapter.IsSigned( tc ) && !Adapter.IsLType( tc );
			
			ulong ul = (ulong)l;
			CodeLoadConstant( (uint)ul, RegDest, bSigned );
			if( Adapter.IsLType( tc ) )
			{
				CodeLoadConstant( (uint)( ul >> 32 ), RegDest.PartnerReg, bSigned );
			}
		}

		/// <summary>
		/// A value that fits 19 signed bits is encoded in the instruction itself. Any other value
		/// becomes a PC-relative load with distance 0, and ResolveConstantLoads patches that
		/// distance later.
		/// </summary>
		private void CodeLoadConstant( uint uiConstant, IRegister RegDest, bool bSigned )
		{
			if( FitsIn19BitsSigned( uiConstant ) )
			{
                uint uiInstruction = 0x80100000;
				
				SetReg( ref uiInstruction, RegDest, 25 );
				BitHelper.SetBits( ref uiInstruction, 0, 19, uiConstant );

				AppendInstruction( uiInstruction, RegDest );
			
				return;
			}

			

			LoadConstantInstructionEntry lcie = new LoadConstantInstructionEntry( MakeLoad( R_PC, 0, RegDest, 4, false ) );

			// Reserves 8 bytes around the load, so a table flush happens before it rather than
			// between the load and the next instruction.
			AppendInstruction( lcie, 8, RegDest );
						
			// The table is created on first use with the current offset and stays open until
			// CheckConstantTable or the epilog places it.
			if( m_ctCurrent == null )
			{
				m_ctCurrent = new ConstantTable( m_code.CurrentOffset );
			}
			
			
			ConstantTableEntry cte = m_ctCurrent.Add( uiConstant, -1, bSigned );
			
			lcie.Constant = cte;
		}

		/// <summary>
		/// Loads a relocatable address into RegDest through the constant table, reusing an entry
		/// for the same area when the new address lies within reach. The distance is folded into
		/// nOffset.
		/// </summary>
		private ConstantTableEntry CodeLoadRelocatableAddress( uint uiAddress, IRegister RegDest, int iArea, int nTypeSize, ref int nOffset)
		{
			Assert( uiAddress % 4 == 0, "Unaligned address found" );
			Assert( iArea >= 0, "Invalid memory area" );
			
			CheckConstantTable( 12 );


			if( null != m_ctCurrent )
			{
				foreach( ConstantTableEntry cte in m_ctCurrent.Entries )
				{
					// Plain constants are stored with area -1, so only address entries of the same
					// area can be reused.
					if( cte.Area >= 0 && cte.Area == iArea )
					{
						// For example, an entry holding 0x100, an address of 0x140 and an incoming
						// nOffset of 2 give a new nOffset of 0x42 relative to the reused entry.
						int nDeltaOffset = nOffset + (int)uiAddress - (int)cte.Constant;
						
						if( FitsInTyped17BitOffset( nDeltaOffset, nTypeSize ) )
						{
							nOffset = nDeltaOffset;

							LoadConstantInstructionEntry lcie = new LoadConstantInstructionEntry( MakeLoad( R_PC, 0, RegDest, 4, false ) );

							AppendInstruction( lcie, 8, RegDest );
												
							Assert( m_ctCurrent != null, "Invalid constant reference" );
							
							lcie.Constant = cte;
							
							return cte;
						}
					}
				}
			}
			
			LoadConstantInstructionEntry lcieNew = new LoadConstantInstructionEntry( MakeLoad( R_PC, 0, RegDest, 4, false ) );
			AppendInstruction( lcieNew, 8, RegDest );

			if( m_ctCurrent == null )
			{
				m_ctCurrent = new ConstantTable( m_code.CurrentOffset );
			}
			
			ConstantTableEntry cteReal =  m_ctCurrent.Add( uiAddress, iArea, false );

			lcieNew.Constant = cteReal;
			
			return cteReal;
		}

		/// <summary>
		/// Places a string inline in the code. STRING uses the system default encoding and WSTRING
		/// uses Unicode. RegDest is set from R_PC plus 8, and a jump skips the string's CodeSize
		/// plus 4 bytes, so execution never runs into the data.
		/// </summary>
		public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
			StringConstantEntry sce = null;

			if( tc == TypeClass.String )
			{
				sce = new StringConstantEntry( st, System.Text.Encoding.Default );
			}
			else
			{
				sce = new StringConstantEntry( st, System.Text.Encoding.Unicode );
			}

			// Reserves the string, the add and the jump, so a table flush cannot fall between them
			// and shift the distances.
			CheckConstantTable( sce.CodeSize + 12 );

			CodeOperatorConst( Operator.ucAdd, TypeClass.DWord, R_PC, 8, ref RegDest, false );

            uint uiInstruction = MakeJump(CONDITION_FLAG.always, (int)sce.CodeSize + 4);
			AppendInstruction( uiInstruction, null );

			AppendEntry( sce );
		}

        /// <summary>
        /// Loads a scalar from RegBase plus the scaled index plus nOffset. A temporary address
        /// register is built when the offset does not fit the instruction field or an index is
        /// present. 8-byte values are read as two 4-byte loads into RegDest and its partner, at
        /// nOffset and nOffset plus 4.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            Assert(Adapter.IsScalar(tc), "Unexpected structured type");

            // The index register is scaled in place, so its value has changed when this method
            // returns.
            CodeScaleRegister(RegIndex, nScale);
            IRegister RegAddress = null;

            int nTypeSize = Adapter.GetTypeSize(tc);

			// When the offset does not fit, it is added to the base in a temporary and the
			// instruction offset becomes 0.
			if( !FitsInTyped17BitOffset( nOffset, nTypeSize ) )
			{
				RegAddress = AllocateRegister( TypeClass.DInt );
				CodeLoadConstant( nOffset, TypeClass.DInt, RegAddress );
				CodeOperator( Operator.ucAdd, TypeClass.DInt, RegBase, RegAddress, ref RegAddress );
				nOffset = 0;
			}
		

			if( RegIndex != null )
			{
				if( RegAddress != null )
				{
					CodeOperator( Operator.ucAdd, TypeClass.DInt, RegAddress, RegIndex, ref RegAddress );
				}
				else
				{
					RegAddress = AllocateRegister( TypeClass.DWord );
					CodeOperator( Operator.ucAdd, TypeClass.DInt, RegBase, RegIndex, ref RegAddress );
				}
			}

			if( RegAddress != null )
			{
				RegBase = RegAddress;
			}

            // Only 1- and 2-byte signed types set the sign-extend bit; for example, an SINT load
            // extends bit 7.
            bool bSignExt = nTypeSize < 4 && Adapter.IsSigned(tc);
			bool bTwice = false;
			
			if( nTypeSize == 8 )
			{
				nTypeSize = 4;
				bTwice = true;
			}

			// A base register written by the previous instruction gets a NOP first.
			CheckForDelaySlot(RegBase);
            uint uiInstruction = MakeLoad(RegBase, nOffset, RegDest, nTypeSize, bSignExt);
			AppendInstruction( uiInstruction, RegDest );
			
			if( bTwice )
			{
                uiInstruction = MakeLoad(RegBase, nOffset + 4, RegDest.PartnerReg, nTypeSize, bSignExt);
				AppendInstruction( uiInstruction, RegDest.PartnerReg );
			}
			
			if( RegAddress != null )
			{
				FreeRegister( RegAddress );
			}
        }

        /// <summary>
        /// Store counterpart of CodeLoad, using the same offset fallback, index handling, two-word
        /// split for 8-byte values and delay-slot check.
        /// </summary>
        public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
        {
            Assert(Adapter.IsScalar(tc), "Unexpected structured type");

            CodeScaleRegister(RegIndex, nScale);
            IRegister RegAddress = null;

            int nTypeSize = Adapter.GetTypeSize(tc);

		 	if( !FitsInTyped17BitOffset( nOffset, nTypeSize ) )
			{			
				RegAddress = AllocateRegister( TypeClass.DInt );
				CodeLoadConstant( nOffset, TypeClass.DInt, RegAddress );
				CodeOperator( Operator.ucAdd, TypeClass.DInt, RegBase, RegAddress, ref RegAddress );
				nOffset = 0;
			}
			

			if( RegIndex != null )
			{
				if( RegAddress != null )
				{
					CodeOperator( Operator.ucAdd, TypeClass.DInt, RegAddress, RegIndex, ref RegAddress );
				}
				else
				{
					RegAddress = AllocateRegister( TypeClass.DWord );
					CodeOperator( Operator.ucAdd, TypeClass.DInt, RegBase, RegIndex, ref RegAddress );
				}
			}

			if( RegAddress != null )
			{
				RegBase = RegAddress;
			}
	
			bool bTwice = false;
			
			if( nTypeSize == 8 )
			{
				nTypeSize = 4;
				bTwice = true;
			}
			
			CheckForDelaySlot( RegBase );
			uint uiInstruction = MakeStore( RegBase, nOffset, RegSrc, nTypeSize );
			AppendInstruction( uiInstruction, null );
			
			if( bTwice )
			{
				uiInstruction = MakeStore( RegBase, nOffset + 4, RegSrc.PartnerReg, nTypeSize );
				AppendInstruction( uiInstruction, null );
			}		
			
			if( RegAddress != null )
			{
				FreeRegister( RegAddress );
			}
		}

        /// <summary>
        /// Neither misaligned form emits code; both only report an internal error.
        /// </summary>
        public void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			Assert( false, "Load/Store misligned not implemented" );
		}

		public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{			
			Assert( false, "Load/Store misaligned not implemented" );
		}

        /// <summary>
        /// Computes an address into RegDest. With an index, the sum is written back into RegIndex,
        /// so the caller's index register is overwritten.
        /// </summary>
        public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            CodeScaleRegister(RegIndex, nScale);

            if (RegIndex != null)
            {
                CodeOperator(Operator.ucAdd, TypeClass.DInt, RegBase, RegIndex, ref RegIndex);
                RegBase = RegIndex;
            }

            if (nOffset == 0)
            {
                CodeMove(RegBase, RegDest);
                return;
            }

            // An offset that is too large for the immediate is loaded into a temporary and added
            // instead.
            bool bRet = CodeOperatorConst( Operator.ucAdd, TypeClass.DInt, RegBase, nOffset, ref RegDest, false );

            if (!bRet)
            {
                CodeMove(RegBase, RegDest);

                IRegister RegOffset = AllocateRegister( TypeClass.DInt );
                CodeLoadConstant( nOffset, TypeClass.DInt, RegOffset );
                CodeOperator( Operator.ucAdd, TypeClass.DInt, RegOffset, RegDest, ref RegDest );
                FreeRegister( RegOffset );
            }
        }

        /// <summary>
        /// Emits a 32-bit-or-narrower integer operation into RegDest. Real types are refused with
        /// an error, and 64-bit classes go to CodeOperatorLType. DIV and MOD are not handled here,
        /// since NeedsExternalFunctionCall routes them to helpers.
        /// </summary>
        public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            if (Adapter.IsReal(tc))
            {
                Assert(false, "Operator needs external function call");
                return;
            }

            if (Adapter.IsLType(tc))
            {
                CodeOperatorLType(op, tc, Reg1, Reg2, ref RegDest);
                return;
            }

            switch (op)
            {
            case Operator.ucTestAndSet:
                AppendError("TestAndSet not supported");
                return;

            case Operator.ucSub:
            case Operator.ucAdd:
            case Operator.ucMul:
            case Operator.ucAnd:
            case Operator.ucAndAssign:
            case Operator.ucOrAssign:
            case Operator.ucXorAssign:
            case Operator.ucXor:
            case Operator.ucOr:
            case Operator.ucSubAssign:
            case Operator.ucAddAssign:
            case Operator.ucMulAssign:
                {
                    OPCODE opc = OPCODE.unknown;

                    switch (op)
                    {
                    case Operator.ucAdd:
                    case Operator.ucAddAssign:
                        opc = OPCODE.add;
                        break;
                    case Operator.ucSub:
                    case Operator.ucSubAssign:
                        opc = OPCODE.sub;
                        break;
                    case Operator.ucMul:
                    case Operator.ucMulAssign:
                        if (Adapter.IsSigned(tc))
                        {
                            opc = OPCODE.muls;
                        }
                        else
                        {
                            opc = OPCODE.mulu;
                        }
                        break;
                    case Operator.ucAnd:
                    case Operator.ucAndAssign:
                        opc = OPCODE.and;
                        break;
                    case Operator.ucXor:
                    case Operator.ucXorAssign:
                        opc = OPCODE.xor;
                        break;
                    case Operator.ucOr:
                    case Operator.ucOrAssign:
                        opc = OPCODE.or;
                        break;
                    default:
                        Assert(false, "Unknown operator");
                        break;
                    }

                    // Arithmetic and bitwise operators map one-to-one onto a three-register
                    // opcode, with MUL choosing muls or mulu by signedness.
                    uint uiInstruction = MakeRRROp(opc, RegDest, Reg1, Reg2);
                    AppendInstruction(uiInstruction, RegDest);
                    return;
                }

            // BOOL and BIT are inverted by XOR with 1. Other types use nor of the value with
            // itself and are then cut back to the type width, so a BYTE 0x0F gives 0xF0.
            case Operator.ucNot:
            {
                if (tc == TypeClass.Bool || tc == TypeClass.Bit)
                {
                    CodeOperatorConst(Operator.ucXor, tc, Reg1, 1, ref RegDest, false);
                    return;
                }

                uint uiInstruction = MakeRRROp(OPCODE.nor, RegDest, Reg1, Reg1);
                AppendInstruction(uiInstruction, RegDest);
                CodeZeroExtend(RegDest, RegDest, tc);
            }
                break;

            // String comparisons are done by the front end. Other comparisons set RegDest to 1 and
            // overwrite it with R_ZERO when the negated condition holds, which gives 0 or 1.
            case Operator.ucEQ:
            case Operator.ucNE:
            case Operator.ucGT:
            case Operator.ucGE:
            case Operator.ucLT:
            case Operator.ucLE:
            case Operator.ucEQAssign:
            case Operator.ucNEAssign:
            case Operator.ucGTAssign:
            case Operator.ucGEAssign:
            case Operator.ucLTAssign:
            case Operator.ucLEAssign:
            {
                if (Adapter.IsString(tc))
                {
                    FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
                    return;
                }

                bool bSigned = Adapter.IsSigned(tc);

                Operator opNeg = Adapter.NegateCondition(op);
                CONDITION_FLAG condFlag = TranslateCondition(opNeg, bSigned);

                // Reserves room so no table is flushed between the compare and the two moves that
                // read its flags.
                CheckConstantTable(24);
                AppendInstruction(MakeCompare(Reg1, Reg2), 16, null);
                CodeMove(1, RegDest);
                CodeMove(condFlag, R_ZERO, RegDest);
            }
                break;

            case Operator.ucDiv:
            case Operator.ucMod:
            case Operator.ucDivAssign:
            default:
                Assert(false, "Operator not defined");
                break;

            // Copies the value, then skips the negation when it is signed greater or equal to
            // zero. Otherwise RegDest becomes R_ZERO minus the value.
            case Operator.ucAbs:
            {
                if (RegDest != Reg1)
                {
                    CodeMove(Reg1, RegDest);
                }
                CheckConstantTable(24);
                AppendInstruction(MakeCompare(Reg1, 0), 16, null);
                AppendInstruction(MakeJump(CONDITION_FLAG.ges, 8), null);
                CodeOperator(Operator.ucSubAssign, tc, R_ZERO, Reg1, ref RegDest);
            }
                break;

            // Narrow types are first masked by CodeMaskRegister, which repeats the value across 32
            // bits, so a full-width rotate acts like a rotate within 8 or 16 bits. The result is
            // then extended to the type.
            case Operator.ucRol:
            {
                if (Adapter.GetTypeSize(tc) < 4)
                {
                    CodeMaskRegister(Reg1, tc);
                }

                uint uiInstruction = MakeRRROp(OPCODE.rol, RegDest, Reg1, Reg2);
                AppendInstruction(uiInstruction, RegDest);

                if (Adapter.IsSigned(tc))
                {
                    CodeSignExtend(RegDest, RegDest, tc);
                }
                else
                {
                    CodeZeroExtend(RegDest, RegDest, tc);
                }
            }
                break;

            // Rewrites the count in Reg2 with a subtract involving 32 and then rotates left. Reg2
            // is changed for the caller.
            case Operator.ucRor:
            {
                uint uiInstruction = 0x00010000;

                SetOp(ref uiInstruction, OPCODE.sub);
                SetReg(ref uiInstruction, Reg2, 21);
                SetReg(ref uiInstruction, Reg2, 17);
                BitHelper.SetBits(ref uiInstruction, 0, 15, 32);
                AppendInstruction(uiInstruction, Reg2);
                CodeOperator(Operator.ucRol, tc, Reg1, Reg2, ref RegDest);
            }
                break;

            case Operator.ucSHL:
            case Operator.ucSHR:
            {
                bool bSigned = Adapter.IsSigned(tc);

                OPCODE opc = OPCODE.unknown;

                if (op == Operator.ucSHL)
                {
                    opc = OPCODE.lsl;
                }
                else if (op == Operator.ucSHR)
                {
                    if (bSigned)
                    {
                        opc = OPCODE.asr;
                    }
                    else
                    {
                        opc = OPCODE.lsr;
                    }
                }
                else
                {
                    Assert(false, "Unknown operator");
                }

                uint uiInstruction = MakeRRROp(opc, RegDest, Reg1, Reg2);
                AppendInstruction(uiInstruction, RegDest);

                // A left shift can push a bit into a narrow signed type's sign position, so the
                // result is sign-extended; for example, SINT 0x40 shifted by 1 becomes -128.
                if (bSigned && op == Operator.ucSHL)
                {
                    CodeSignExtend(RegDest, RegDest, tc);
                }
            }
                break;

            // Adds Reg2 to the DINT stored at the address in Reg1 and writes the sum back to
            // memory.
            case Operator.ucSum:
            {
                IRegister RegAddress = AllocateRegister(TypeClass.DInt);
                CodeLoad(TypeClass.DInt, Reg1, null, 0, RegAddress, -1);
                CodeOperator(Operator.ucAdd, TypeClass.DInt, RegAddress, Reg2, ref RegAddress);
                CodeStore(TypeClass.DInt, Reg1, null, 0, RegAddress, -1);
                FreeRegister(RegAddress);
            }
                break;

            // String MIN and MAX are left to the front end and require RegDest to be Reg1.
            // Integers use signed or unsigned min and max opcodes.
            case Operator.ucMin:
            case Operator.ucMax:
            {
                if (Adapter.IsString(tc))
                {
                    Assert(Reg1 == RegDest, "Wrong destination register");
                    FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
                    return;
                }

                bool bSigned = Adapter.IsSigned(tc);

                OPCODE opc = OPCODE.unknown;

                if (op == Operator.ucMin)
                {
                    if (bSigned)
                    {
                        opc = OPCODE.mins;
                    }
                    else
                    {
                        opc = OPCODE.minu;
                    }
                }
                else if (op == Operator.ucMax)
                {
                    if (bSigned)
                    {
                        opc = OPCODE.maxs;
                    }
                    else
                    {
                        opc = OPCODE.maxu;
                    }
                }
                else
                {
                    Assert(false, "Unknown operator");
                }

                uint uiInstruction = MakeRRROp(opc, RegDest, Reg1, Reg2);
                AppendInstruction(uiInstruction, RegDest);
            }
                break;
            }
        }

		/// <summary>
		/// Emits 64-bit integer operations on register pairs. ADD and SUB work on the low words
		/// first and then use addc or subc on the partners to carry into the high word.
		/// </summary>
		private void CodeOperatorLType( Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest )
		{
			Assert( Adapter.IsLType( tc ) && !Adapter.IsReal( tc ), "LOperator not defined for type" );

			switch( op )
			{
			case Operator.ucSubAssign:
            case Operator.ucAddAssign:
            case Operator.ucAdd:
            case Operator.ucSub:
            {
                uint uiInstruction;

                // Both ADD and SUB emit the low-word instruction before the partner instruction,
                // because addc and subc use the carry the first instruction produced.
                if (op == Operator.ucAdd || op == Operator.ucAddAssign)
                {
                    uiInstruction = 0x00018000;
                    SetReg(ref uiInstruction, RegDest, 21);
                    SetReg(ref uiInstruction, Reg1, 0);
                    SetReg(ref uiInstruction, Reg2, 17);
                    SetOp(ref uiInstruction, OPCODE.add);
                    AppendInstruction(uiInstruction, RegDest);
                    uiInstruction = 0x00018000;
                    SetReg(ref uiInstruction, RegDest.PartnerReg, 21);
                    SetReg(ref uiInstruction, Reg1.PartnerReg, 0);
                    SetReg(ref uiInstruction, Reg2.PartnerReg, 17);
                    SetOp(ref uiInstruction, OPCODE.addc);
                    AppendInstruction(uiInstruction, RegDest.PartnerReg);
                    
					return;
                }
                else
                {
                    uiInstruction = 0x00018000;
                    SetReg(ref uiInstruction, RegDest, 21);
                    SetReg(ref uiInstruction, Reg1, 0);
                    SetReg(ref uiInstruction, Reg2, 17);
                    SetOp(ref uiInstruction, OPCODE.sub);
                    AppendInstruction(uiInstruction, RegDest);
                    uiInstruction = 0x00018000;
                    SetReg(ref uiInstruction, RegDest.PartnerReg, 21);
                    SetReg(ref uiInstruction, Reg1.PartnerReg, 0);
                    SetReg(ref uiInstruction, Reg2.PartnerReg, 17);
                    SetOp(ref uiInstruction, OPCODE.subc);
                    AppendInstruction(uiInstruction, RegDest.PartnerReg);
                }
            }
                break;

            case Operator.ucEQ:
            case Operator.ucEQAssign:
            case Operator.ucNE:
            case Operator.ucNEAssign:
            case Operator.ucGT:
            case Operator.ucGE:
            case Operator.ucLT:
            case Operator.ucLE:
            case Operator.ucGTAssign:
            case Operator.ucGEAssign:
            case Operator.ucLTAssign:
            case Operator.ucLEAssign:
                // 64-bit comparisons are left to the front end.
                FrontEnd.CodeLIntegerCompare( op, tc, Reg1, Reg2, ref RegDest );
                break;

            // NOT and the bitwise operators work on each half separately, and the partner's
            // destination is written back in case the call replaced it.
            case Operator.ucNot:
                CodeOperator(Operator.ucNot, TypeClass.DWord, Reg1, null, ref RegDest ); 
                IRegister RegDest2 = RegDest.PartnerReg;
                CodeOperator(Operator.ucNot, TypeClass.DWord, Reg1.PartnerReg, null, ref RegDest2 );
                RegDest.PartnerReg = RegDest2;
                break;

            case Operator.ucOr:
            case Operator.ucXor:
            case Operator.ucAnd:
            case Operator.ucAndAssign:
            case Operator.ucOrAssign:
            case Operator.ucXorAssign:
                CodeOperator( op, TypeClass.DWord, Reg1, Reg2, ref RegDest ); 
                IRegister RegDest3 = RegDest.PartnerReg;
                CodeOperator( op, TypeClass.DWord, Reg1.PartnerReg, Reg2.PartnerReg, ref RegDest3 );
				RegDest.PartnerReg = RegDest3;
				break;

			default:
				Assert( false, "LOperator not defined for type" );
				break;
			}
		}

		/// <summary>
		/// Emits an operation with a constant operand and returns false when no immediate form
		/// exists. Callers then load the constant into a register. bOp1IsConst means the constant
		/// is the left operand, which matters for SUB and for ordered comparisons.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			Assert( Adapter.IsScalar( tc ) && !Adapter.IsReal( tc ), "Invalid operand type" );
			bool bLarge = Adapter.IsLType( tc );
			uint uiConstant = (uint)l;

			bool bSigned = Adapter.IsSigned( tc );

			switch( op )
			{
			case Operator.ucAdd:
			case Operator.ucAddAssign:
			case Operator.ucSub:
			case Operator.ucSubAssign:
			case Operator.ucMul:
			case Operator.ucMulAssign:
                {
                    if (bLarge)
                    {
                        return false;
                    }

                    // ADD, SUB and MUL take only constants that fit 15 signed bits and never
                    // 64-bit types.
                    if (!FitsIn15BitsSigned(uiConstant))
                    {
                        return false;
                    }

                    OPCODE opc = OPCODE.unknown;

                    switch (op)
                    {
                    case Operator.ucAdd:
                    case Operator.ucAddAssign:
                        opc = OPCODE.add;
                        break;
                    case Operator.ucSub:
                    case Operator.ucSubAssign:
                        // x minus 5 becomes x plus -5. When the constant is on the left, as in 5
                        // minus x, the sub opcode is used with the constant as given.
                        if (!bOp1IsConst)
                        {
                            l *= -1;
                            uiConstant = (uint)l;

                            if (!FitsIn15BitsSigned(uiConstant))
                            {
                                return false;
                            }

                            opc = OPCODE.add;
                        }
                        else
                        {
                            opc = OPCODE.sub;
                        }
                        break;
                    case Operator.ucMul:
                    case Operator.ucMulAssign:
                        if (Adapter.IsSigned(tc))
                        {
                            opc = OPCODE.muls;
                        }
                        else
                        {
                            opc = OPCODE.mulu;
                        }
                        break;
                    default:
                        Assert(false, "Unknown operator");
                        break;
                    }

                    uint uiInstruction = MakeRCROp(opc, RegDest, Reg1, uiConstant);
                    AppendInstruction(uiInstruction, RegDest);
                    return true;
                }

            case Operator.ucAnd:
            case Operator.ucAndAssign:
            case Operator.ucOr:
            case Operator.ucOrAssign:
            case Operator.ucXor:
            case Operator.ucXorAssign:
                {
                    // Signed types are refused for bitwise immediates, and 64-bit values whose
                    // high word is nonzero are refused too.
                    if (bSigned)
                    {
                        return false;
                    }

                    if (bLarge && ((ulong)l >> 32) != 0)
                    {
                        return false;
                    }

                    if (!FitsIn15BitsSigned(uiConstant))
                    {
                        return false;
                    }

                    OPCODE opc = OPCODE.unknown;

                    switch (op)
                    {
                    case Operator.ucAnd:
                    case Operator.ucAndAssign:
                        opc = OPCODE.and;
                        break;
                    case Operator.ucXor:
                    case Operator.ucXorAssign:
                        opc = OPCODE.xor;
                        break;
                    case Operator.ucOr:
                    case Operator.ucOrAssign:
                        opc = OPCODE.or;
                        break;
                    default:
                        Assert(false, "Unknown operator");
                        break;
                    }

                    uint uiInstruction = MakeRCROp(opc, RegDest, Reg1, uiConstant);
                    AppendInstruction(uiInstruction, RegDest);
                    IRegister RegDest2;
                    // For 64-bit types the high half gets the same operation with 0. AND clears
                    // the high word, while OR and XOR keep it.
                    if (bLarge)
                    {
                        RegDest2 = RegDest.PartnerReg;
                        CodeOperatorConst(op, TypeClass.DWord, Reg1.PartnerReg, 0, ref RegDest2, false);
                    }
                    return true;
                }

            case Operator.ucEQ:
            case Operator.ucNE:
            case Operator.ucGT:
            case Operator.ucGE:
            case Operator.ucLT:
            case Operator.ucLE:
            case Operator.ucEQAssign:
            case Operator.ucNEAssign:
            case Operator.ucGTAssign:
            case Operator.ucGEAssign:
            case Operator.ucLTAssign:
            case Operator.ucLEAssign:
            {
                // Only 32-bit comparisons against constants 0 to 31 are encoded. With the constant
                // on the left, only EQ and NE are accepted, since they are symmetric.
                if (bLarge)
                {
                    return false;
                }

                bool bSymmetric = op == Operator.ucEQ || op == Operator.ucNE ||
                    op == Operator.ucEQAssign || op == Operator.ucNEAssign;

                if (bOp1IsConst && !bSymmetric)
                {
                    return false;
                }

                if (l > 31 || l < 0)
                {
                    return false;
                }

                Operator opNeg = Adapter.NegateCondition(op);
                CONDITION_FLAG cond = TranslateCondition(opNeg, bSigned);

                // Reserves 12 bytes so the compare and the following moves stay together.
                AppendInstruction(MakeCompare(Reg1, (byte)l), 12, null);

                CodeMove(1, RegDest);
                CodeMove(cond, R_ZERO, RegDest);
                break;
            }

            case Operator.ucSHL:
            case Operator.ucSHR:
            {
                if (bLarge || bOp1IsConst)
                {
                    return false;
                }

                // A zero shift is a plain move.
                if (l == 0)
                {
                    CodeMove(Reg1, RegDest);
                    return true;
                }

                // Counts are taken modulo 32, so a shift by 33 becomes a shift by 1. Signed right
                // shifts are arithmetic and unsigned ones logical.
                uint uiShift = (uint)( l % 32 );

                if (op == Operator.ucSHL)
                {
                    CodeShiftImmediate(Reg1, RegDest, uiShift, true, true);
                }
                else if (op == Operator.ucSHR)
                {
                    if (bSigned)
                    {
                        CodeShiftImmediate(Reg1, RegDest, uiShift, false, false);
                    }
                    else
                    {
                        CodeShiftImmediate(Reg1, RegDest, uiShift, false, true);
                    }
                }
                else
                {
                    Assert(false, "Invalid operator");
                }

                if (bSigned && op == Operator.ucSHL)
                {
                    CodeSignExtend(RegDest, RegDest, tc);
                }
            }
                break;

            case Operator.ucRol:
            case Operator.ucRor:
            {
                if (bLarge || bOp1IsConst)
                {
                    return false;
                }

                // Rotate counts are also taken modulo 32, and 0 is a plain move. Narrow types are
                // masked first and extended afterwards, as in CodeOperator.
                uint uiRotate = (uint)(l % 32);

                if (uiRotate == 0)
                {
                    CodeMove(Reg1, RegDest);
                }
                else
                {
                    if (Adapter.GetTypeSize(tc) < 4)
                    {
                        CodeMaskRegister(Reg1, tc);
                    }

                    if (op == Operator.ucRol)
                    {
                        uint uiInstruction = MakeRotateImmediate(Reg1, RegDest, uiRotate, true);
                        AppendInstruction(uiInstruction, RegDest);
                    }
                    else if (op == Operator.ucRor)
                    {
                        uint uiInstruction = MakeRotateImmediate(Reg1, RegDest, uiRotate, false);
                        AppendInstruction(uiInstruction, RegDest);
                    }
                    else
                    {
                        Assert(false, "Invalid operator");
                    }

                    if (Adapter.IsSigned(tc))
                    {
                        CodeSignExtend(RegDest, RegDest, tc);
                    }
                    else
                    {
                        CodeZeroExtend(RegDest, RegDest, tc);
                    }
                }
            }
                break;

            default:
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a register value in place and returns the register holding the result.
        /// Same-type strings, BOOL and BIT pairs, and 64-bit integer pairs emit nothing. Real types
        /// are refused. Implicit conversions between 32-bit-or-narrower types emit nothing either.
        /// </summary>
        public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			if( ( tcFrom == TypeClass.String && tcTo == TypeClass.String ) ||
				( tcFrom == TypeClass.WString && tcTo == TypeClass.WString ) )
			{
				return RegSrc;
			}

			if( tcFrom == TypeClass.Bool && tcTo == TypeClass.Bit )
			{
				return RegSrc;
			}

			if( tcFrom == TypeClass.Bit && tcTo == TypeClass.Bool )
			{
				return RegSrc;
			}

			//Works since there is no sign-extension

			if( Adapter.IsLInteger( tcFrom ) && Adapter.IsLInteger( tcTo ) )
			{
				return RegSrc;
			}


			Assert( !Adapter.IsReal( tcFrom ) && !Adapter.IsReal( tcTo ), "Unsupported conversion type" );
			Assert( Adapter.IsScalar( tcFrom ) && Adapter.IsScalar( tcTo ), "Unsupported conversion type" );

			// Widening to 64 bits gives the register a new partner set from R_ZERO. Signed sources
			// report an error, because NeedsExternalFunctionCall routes them to a helper.
			if( Adapter.IsLType( tcTo ) )
			{
				if( Adapter.IsSigned( tcFrom ) )
				{
					Assert(false, "Conversion must be done external");
					return RegSrc;
				}
								
				IRegister Reg = AllocateRegister( TypeClass.DWord );
				RegSrc.PartnerReg = Reg;
				CodeMove( R_ZERO, Reg );
					
				return RegSrc;
			}
			
			
			// Narrowing from 64 bits keeps the low word. For BOOL and BIT targets the high word is
			// ORed in first, so any set bit yields TRUE. The low word is then converted as a DINT
			// or DWORD, and the partner is freed.
			if( Adapter.IsLType( tcFrom )  )
			{
				if( tcTo == TypeClass.Bool || tcTo == TypeClass.Bit )
				{
					CodeOperator( Operator.ucOr, TypeClass.DWord, RegSrc, RegSrc.PartnerReg, ref RegSrc );
					
				}
				
				if( Adapter.IsSigned( tcFrom) )
				{
					CodeConvert( RegSrc, TypeClass.DInt, tcTo, bImplicit );
				}
				else
				{
					CodeConvert( RegSrc, TypeClass.DWord, tcTo, bImplicit );
				}

				FreeRegister( RegSrc.PartnerReg );
				RegSrc.PartnerReg = null;
				return RegSrc;
			}

			
			if( bImplicit )
			{
				//all additional sign-extensions must happen for explicit conversions
				return RegSrc;
			}

			switch( tcTo )
			{
			case TypeClass.Bool:
			case TypeClass.Bit:
				switch( tcFrom )
				{
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Reference:
				case TypeClass.Enum:
				{
					// Non-boolean values become BOOL by comparing with 0, giving 0 or 1.
					bool bRet = CodeOperatorConst( Operator.ucNE, TypeClass.DWord, RegSrc, 0, ref RegSrc, false );
					Assert( bRet, "" );
					return RegSrc;
				}
				default:
					Assert(false, "Unsupported conversion!");
					break;
				}
				break;
			
			case TypeClass.Byte:
			case TypeClass.Word:
			case TypeClass.DWord:
			case TypeClass.SInt:
			case TypeClass.Int:
			case TypeClass.DInt:
			case TypeClass.USInt:
			case TypeClass.UInt:
			case TypeClass.UDInt:
			case TypeClass.Time:
			case TypeClass.Date:
			case TypeClass.DateAndTime:
			case TypeClass.TimeOfDay:
			case TypeClass.Reference:
			case TypeClass.Enum:
				switch( tcFrom )
				{
				case TypeClass.Bool:
				case TypeClass.Bit:
				{
					bool bRet = CodeOperatorConst( Operator.ucNE, TypeClass.DWord, RegSrc, 0, ref RegSrc, false );
					Assert( bRet, "" );
					return RegSrc;
				}
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Reference:
				case TypeClass.Enum:
				{
					int nTypeSizeFrom = Adapter.GetTypeSize( tcFrom );
					int nTypeSizeTo = Adapter.GetTypeSize( tcTo );

					bool bSignedFrom = Adapter.IsSigned( tcFrom );
					bool bSignedTo = Adapter.IsSigned( tcTo );

					// When widening, a signed source is sign-extended first and cut to the target
					// width if the target is unsigned. For example, SINT -1 to UINT becomes
					// 0xFFFF.
					if( nTypeSizeFrom < nTypeSizeTo )
					{
						if( bSignedFrom )
						{
							CodeSignExtend( RegSrc, RegSrc, tcFrom );
							
							if( !bSignedTo )
							{
								CodeZeroExtend( RegSrc, RegSrc, tcTo );
							}
						}
						else
						{
							CodeZeroExtend( RegSrc, RegSrc, tcFrom );
						}
					}
					else
					{
						// For same size or narrowing the target decides. For example, DINT 300 to
						// SINT is sign-extended from 8 bits and gives 44.
						if( bSignedTo )
						{
							CodeSignExtend( RegSrc, RegSrc, tcTo );
						}
						else
						{
							CodeZeroExtend( RegSrc, RegSrc, tcTo );
						}
					}

					break;
				}
				default:
					Assert(false, "Unsupported conversion!");
					break;
				}
				break;
				
			default:
				Assert( false, "Unsupported conversion" );
				break;
			}
			
			return RegSrc;
		}

		/// <summary>
		/// Jump tables are not built for 64-bit selector types; null tells the caller to use
		/// comparisons.
		/// </summary>
		public IRiscJumpTable CreateJumpTable( TypeClass tc, long lStart, long lEnd )
		{
			if( Adapter.IsLType( tc ) ) 
				return null;
			
			return new JumpTable( tc, lStart, lEnd );
		}

		/// <summary>
		/// Emits a table jump. It subtracts the start value and skips to the end when the index is
		/// above Length minus 1. Otherwise it loads the word at base plus 4 times the index, adds
		/// the table base and jumps there.
		/// </summary>
		public void CodeJumpTable( IRegister RegSwitch, IRiscJumpTable jtParam )
		{
			JumpTable jt = jtParam as JumpTable;
			TypeClass tcOperator = jt.TypeClass;
			if( Adapter.IsLType( tcOperator ) )
			{
				Assert( false, "Invalid jump table" );
				return;
			}

			string stLabelEnd = m_adapter.MakeUniqueLabel( "END_JT" );
			
			IRegister RegIndex = RegSwitch;
						
			// For example, start 10 and selector 12 give index 2, which reads the entry at table
			// base plus 8.
			if( jt.Start != 0 )
			{
				RegIndex = AllocateRegister( tcOperator );
				
				bool bRet = CodeOperatorConst( Operator.ucSub, tcOperator, RegSwitch, jt.Start, ref RegIndex, false );
				if( !bRet )
				{
					CodeLoadConstant( jt.Start, tcOperator, RegIndex );
					CodeOperator( Operator.ucSub, tcOperator, RegSwitch, RegIndex, ref RegIndex );
				}		
			}

			IRegister RegCheck = AllocateRegister( TypeClass.DWord );
			CodeLoadConstant( jt.Length - 1, TypeClass.DWord, RegCheck );

			// The compare is unsigned, so a selector below the start wraps to a large index and
			// also jumps to the end.
			CodeJump( Operator.ucGT, TypeClass.DWord, RegIndex, RegCheck, stLabelEnd );


			// Reserves the table and the code around it, so no flush falls between the add and the
			// jump and shifts the base.
			CheckConstantTable( jt.CodeSize + 16 );

			// RegCheck is reused as the table base, set from R_PC plus 8. The following jump skips
			// CodeSize plus 4 bytes, so the table sits inline between them.
			CodeOperatorConst( Operator.ucAdd, TypeClass.DWord, R_PC, 8, ref RegCheck, false );

            uint uiInstruction = MakeJump(CONDITION_FLAG.always, (int)jt.CodeSize + 4);
			AppendInstruction( uiInstruction, null ); 
			
			AppendEntry( jt );

			jt.UseLabels( m_code );

			IRegister RegTemp = AllocateRegister( TypeClass.DWord );

			CodeShiftImmediate( RegIndex, RegTemp, 2, true, true );
			CodeOperator( Operator.ucAdd, TypeClass.DWord, RegCheck, RegTemp, ref RegTemp );
			CodeLoad( TypeClass.DWord, RegTemp, null, 0, RegTemp, -1 );
			CodeOperator( Operator.ucAdd, TypeClass.DInt, RegCheck, RegTemp, ref RegTemp );
            CodeMove(RegTemp, R_PC);
            AppendInstruction(uiNOP, null);


			DefineLabel( stLabelEnd );
			
			if( RegIndex != RegSwitch )
			{
				FreeRegister( RegIndex );
			}

			FreeRegister( RegTemp );
			FreeRegister( RegCheck );
		}
		#endregion

		#region helper functions

		/// <summary>
		/// Maps a comparison operator to a condition flag, choosing signed or unsigned variants for
		/// ordered comparisons. An unknown operator reports an error and returns always.
		/// </summary>
		CONDITION_FLAG TranslateCondition( Operator op, bool bSigned )
		{
			CONDITION_FLAG cond = CONDITION_FLAG.always;

			switch( op )
			{
			case Operator.ucEQ:
			case Operator.ucEQAssign:
				cond = CONDITION_FLAG.e;
				break;
			case Operator.ucNE:
			case Operator.ucNEAssign:
				cond = CONDITION_FLAG.ne;
				break;		
			case Operator.ucGT:
			case Operator.ucGTAssign:
				if( bSigned )
					cond = CONDITION_FLAG.gs;
				else
					cond = CONDITION_FLAG.gu;
				break;		
			case Operator.ucGE:
			case Operator.ucGEAssign:
				if( bSigned )
					cond = CONDITION_FLAG.ges;
				else
					cond = CONDITION_FLAG.geu;
				break;		
			case Operator.ucLT:
			case Operator.ucLTAssign:
				if( bSigned )
					cond = CONDITION_FLAG.ls;
				else
					cond = CONDITION_FLAG.lu;
				break;		
			case Operator.ucLE:
			case Operator.ucLEAssign:
				if( bSigned )
					cond = CONDITION_FLAG.les;
				else
					cond = CONDITION_FLAG.leu;
				break;		
			default:
				Assert( false, "Unknown operator" );
				break;
			}
			
			return cond;
		}
		
		/// <summary>
		/// Scales an index in place by shifting it left: 2, 4 and 8 become shifts of 1, 2 and 3.
		/// Scale 1, 0 and -1 leave the index unchanged.
		/// </summary>
		private void CodeScaleRegister( IRegister RegIndex, int nScale )
		{
			if( nScale > 1 )
			{
				Assert( RegIndex != null, "No index register" );
				
				int nScaleL = 0;
				
				switch( nScale )
				{
				case 2:
					nScaleL = 1;
					break;
				case 4:
					nScaleL = 2;
					break;
				case 8:
					nScaleL = 3;
					break;
				default:
					Assert( false, "Unknown scale" );
					break;
				}
				
				CodeShiftImmediate( RegIndex, RegIndex, (uint)nScaleL, true, true );
			}
		}

		/// <summary>
		/// Extends a narrow value by shifting it to the top of the register and back
		/// arithmetically. For example, a 1-byte type uses a shift of 24. Types of 4 or more bytes
		/// give a shift of 0 or less, and nothing is emitted.
		/// </summary>
		public void CodeSignExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
		{
			int nShift = 32 - Adapter.GetTypeSize( tc ) * 8;
			
			if( nShift <= 0 )
			{
				return;
			}

			CodeShiftImmediate( RegSrc, RegDest, (uint)nShift, true, true );
			CodeShiftImmediate( RegSrc, RegDest, (uint)nShift, false, false );
		}

		/// <summary>
		/// Same pattern with a logical right shift, which clears the upper bits; a 2-byte type uses
		/// a shift of 16.
		/// </summary>
		private void CodeZeroExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
		{
			int nShift = 32 - Adapter.GetTypeSize( tc ) * 8;
			
			if( nShift <= 0 )
			{
				return;
			}
			
			CodeShiftImmediate( RegSrc, RegDest, (uint)nShift, true, true );
			CodeShiftImmediate( RegSrc, RegDest, (uint)nShift, false, true );
		}

		/// <summary>
		/// Shift counts are stored in a 4-bit field, so counts of 16 and above use the high-form
		/// opcode with 16 subtracted. For example, a left shift by 24 emits lsl_h with 8.
		/// </summary>
		private void CodeShiftImmediate( IRegister RegSource, IRegister RegDest, uint uiShift, bool bLeft, bool bLogical )
		{
			Assert( uiShift < 32, "Invalid shift" );
			
            uint uiInstruction = 0x00018000;			
			
			SetReg( ref uiInstruction, RegSource, 0 );
			SetReg( ref uiInstruction, RegDest, 21 );

			if( bLeft )
			{
				if( uiShift < 16 )
				{
					SetOp( ref uiInstruction, OPCODE.lsl_l );
				}
				else
				{
					SetOp( ref uiInstruction, OPCODE.lsl_h );
					uiShift -= 16;
				}
			}
			else if( bLogical )
			{
				if( uiShift < 16 )
				{
					SetOp( ref uiInstruction, OPCODE.lsr_l );
				}
				else
				{
					SetOp( ref uiInstruction, OPCODE.lsr_h );
					uiShift -= 16;
				}
			}
			else
			{
				if( uiShift < 16 )
				{
					SetOp( ref uiInstruction, OPCODE.asr_l );
				}
				else
				{
					SetOp( ref uiInstruction, OPCODE.asr_h );
					uiShift -= 16;
				}
			}
			
			SetSConst( ref uiInstruction, uiShift );
			AppendInstruction( uiInstruction, RegDest );
		}

		/// <summary>
		/// Builds a rotate-by-constant word. A right rotate by n is turned into a left rotate by 32
		/// minus n; for example, 3 becomes 29, which is emitted as rol_h with 13. CodeOperatorConst
		/// handles a count of 0 before calling this.
		/// </summary>
		private uint MakeRotateImmediate( IRegister RegSource, IRegister RegDest, uint uiRotate, bool bLeft )
		{
			Assert( uiRotate < 32, "Invalid rotate" );
			
            uint uiInstruction = 0x00018000;			
			
			SetReg( ref uiInstruction, RegSource, 0 );
			SetReg( ref uiInstruction, RegDest, 21 );

			if( !bLeft )
			{
				uiRotate = 32 - ( uiRotate % 32 );
			}

			if( uiRotate < 16 )
			{
				SetOp( ref uiInstruction, OPCODE.rol_l );
			}
			else
			{
				SetOp( ref uiInstruction, OPCODE.rol_h );
				uiRotate -= 16;
			}

			SetSConst( ref uiInstruction, uiRotate );
						
			return uiInstruction;
		}

		/// <summary>
		/// Repeats a narrow value across the register so a 32-bit rotate acts within its width. A
		/// byte 0xAB becomes 0xABAB, and the recursive WORD pass makes it 0xABABABAB. 32-bit types
		/// are left as they are.
		/// </summary>
		private void CodeMaskRegister( IRegister Reg, TypeClass tc )
		{
			int nBits = Adapter.GetTypeSize( tc ) * 8;

			//No mask needed, every bit involved
			if( nBits == 32 )
			{
				return;
			}

			Assert( nBits == 8 || nBits == 16, "Unexpected type" );

			CodeZeroExtend( Reg, Reg, tc );

			IRegister RegMask = AllocateRegister( TypeClass.DInt );
			CodeMove( Reg, RegMask );
			
			CodeShiftImmediate( RegMask, RegMask, (uint)nBits, true, true );

			CodeOperator( Operator.ucOr, TypeClass.DWord, Reg, RegMask, ref Reg );
			
			FreeRegister( RegMask );

			if( nBits == 8 )
			{
				CodeMaskRegister( Reg, TypeClass.Word );
			}
		}

		/// <summary>
		/// Counts 4 bytes of codegen stack and updates the maximum, then returns a store of the
		/// register using R_SP with pre-decrement mode d_dec. Callers must pair each push with a
		/// pop, or with an explicit counter adjustment as in CodeCall.
		/// </summary>
		private uint MakePush(IRegister Reg)
		{
			m_nCodegenStack += 4;
			
			if( m_nCodegenStack > m_nMaxCodegenStack )
			{
				m_nMaxCodegenStack = m_nCodegenStack;
			}
			
			return MakeStore( Reg, R_ZERO, R_SP, MSP.d_dec );
		}

		private void CodePush( IRegister Reg )
		{
			CheckForDelaySlot( R_SP );
            AppendInstruction(MakePush(Reg), null);
		}

		/// <summary>
		/// Loads the register back through R_SP in post-increment mode and takes 4 bytes off the
		/// counter.
		/// </summary>
		private void CodePop( IRegister Reg )
		{
			CheckForDelaySlot( R_SP );

            AppendInstruction(MakeLoad(R_ZERO, R_SP, Reg, MSP.d_inc), Reg);
			
			m_nCodegenStack -= 4;
			
		}
		
		/// <summary>
		/// Builds a store with base and offset. The offset is divided by the type size before going
		/// into the 17-bit field, and the size is stored in two bits at position 18. For example,
		/// offset 8 for a DWORD is stored as 2 with size bits 2.
		/// </summary>
		private uint MakeStore( IRegister RegBase, int nOffset, IRegister RegSource, int nTypeSize )
		{
            uint uiInstruction = 0xA0000000;
			
			SetReg( ref uiInstruction, RegBase, 21 );
			SetReg( ref uiInstruction, RegSource, 25 );
			
			Assert( FitsInTyped17BitOffset( nOffset, nTypeSize), "Invalid offset" );
			
			uint uiTypeBits = 0;
			
			if( nTypeSize == 4 )
			{
				nOffset >>= 2;
				uiTypeBits = 2;
			}
			else if( nTypeSize == 2 )
			{
				nOffset >>= 1;
				uiTypeBits = 1;
			}
			else if( nTypeSize == 1 )
			{
				uiTypeBits = 0;
			}
			else
			{
				Assert(false, "Invalid type size");
			}

			BitHelper.SetBits( ref uiInstruction, 18, 2, uiTypeBits );
			BitHelper.SetBits( ref uiInstruction, 0, 17, (uint)nOffset );
			
			return uiInstruction;
		}

        /// <summary>
        /// Register-indexed load. The index must be one of R0 to R7, because SetWReg has only 3
        /// bits for it, and the addressing mode comes from msp.
        /// </summary>
        private uint MakeLoad(IRegister RegBase, IRegister RegIndex, IRegister RegDest, MSP msp)
        {
            if (!IsWorkRegister(RegIndex))
            {
                Assert(false, "Workregister expected");
                return 0;
            }

            uint uiInstruction = 0x80180000;

            SetReg(ref uiInstruction, RegDest, 25);
            SetReg(ref uiInstruction, RegBase, 21);

            SetMSP(ref uiInstruction, msp);

            SetWReg(ref uiInstruction, RegIndex);

            return uiInstruction;
        }

        /// <summary>
        /// Same offset scaling as MakeStore. Bit 17 requests sign extension, and it is set only for
        /// 1- and 2-byte loads.
        /// </summary>
        private uint MakeLoad(IRegister RegBase, int nOffset, IRegister RegDest, int nTypeSize, bool bSignExt)
		{
            uint uiInstruction = 0x80000000;
			
			SetReg( ref uiInstruction, RegBase, 21 );
			SetReg( ref uiInstruction, RegDest, 25 );
			
			Assert( FitsInTyped17BitOffset( nOffset, nTypeSize ), "Invalid offset" );
			
			uint uiTypeBits = 0;
			
			if( nTypeSize == 4 )
			{
				nOffset >>= 2;
				uiTypeBits = 2;
			}
			else if( nTypeSize == 2 )
			{
				nOffset >>= 1;
				uiTypeBits = 1;
			}
			else if( nTypeSize == 1 )
			{
				uiTypeBits = 0;
			}
			else
			{
				Assert(false, "Invalid type size");
			}

			BitHelper.SetBits( ref uiInstruction, 18, 2, uiTypeBits );
			BitHelper.SetBits( ref uiInstruction, 0, 17, (uint)nOffset );
			
			if( bSignExt && nTypeSize < 4 )
				BitHelper.SetBit( ref uiInstruction, 17, true );
			
			return uiInstruction;
		}

        private uint MakeStore(IRegister RegSrc, IRegister RegBase, IRegister RegIndex, MSP msp)
        {
            if (!IsWorkRegister(RegIndex))
            {
                Assert(false, "Workregister expected");
                return 0;
            }

            uint uiInstruction = 0xA0180000;

            SetReg(ref uiInstruction, RegSrc, 25);
            SetReg(ref uiInstruction, RegBase, 21);

            SetMSP(ref uiInstruction, msp);

            SetWReg(ref uiInstruction, RegIndex);

            return uiInstruction;
        }

        /// <summary>
        /// A register compare is a three-register operation whose destination is R_ZERO. The
        /// conditional branch or move that follows reads its result.
        /// </summary>
        private uint MakeCompare(IRegister Reg1, IRegister Reg2)
        {
            return MakeRRROp(OPCODE.rol, R_ZERO, Reg1, Reg2);
        }

        /// <summary>
        /// The constant compare uses the rotate-immediate form against R_ZERO, so only 0 to 31 are
        /// accepted; larger values report an error and return 0.
        /// </summary>
        private uint MakeCompare(IRegister Reg, byte byConstant)
        {
            if (byConstant > 31)
            {
                Assert(false, "Invalid short constant");
                return 0;
            }
            return MakeRotateImmediate(Reg, R_ZERO, byConstant, true);
        }

        private uint MakeRRROp(OPCODE op, IRegister RegDest, IRegister RegSrc1, IRegister RegSrc2)
		{
            uint uiInstruction = 0x00018000;
			SetOp( ref uiInstruction, op );
			SetReg( ref uiInstruction, RegDest, 21 );
			SetReg( ref uiInstruction, RegSrc1, 0 );
			SetReg( ref uiInstruction, RegSrc2, 17 );
			return uiInstruction;
		}
        
        /// <summary>
        /// Distance is given in bytes and stored in words in a 24-bit field at bit 5, with the
        /// condition in the low 5 bits. A distance that does not fit is reported, but the word is
        /// still returned.
        /// </summary>
        public uint MakeJump(CONDITION_FLAG cf, int nDistance)
		{
			nDistance >>= 2;
            uint uiInstruction;
			
			if( !BitHelper.FitsInSigned( nDistance, 24 ) )
			{
				AppendError( "Jump distance too long" );
			}
			
			uiInstruction = 0xC0000000;
			SetCondition( ref uiInstruction, cf, 0 );
			BitHelper.SetBits( ref uiInstruction, 5, 24, (uint)nDistance );
			return uiInstruction;
		}
        
        /// <summary>
        /// The register number goes into a 2-bit field, so only R0 to R3 are accepted. Distances
        /// are handled as in MakeJump.
        /// </summary>
        private uint MakeJumpDec( int nDistance, IRegister Reg)
		{
			if( Reg.Num > 3 )
			{
				Assert( false, "Workregister 0 - 3 expected" );
				return 0;
			}
			
			nDistance >>= 2;
			
			if( !BitHelper.FitsInSigned( nDistance, 24 ) )
			{
				AppendError( "Jump distance too long" );
			}
			
            uint uiInstruction = 0xE0000000;

			BitHelper.SetBits( ref uiInstruction, 0, 2, Reg.Num );
			BitHelper.SetBits( ref uiInstruction, 5, 24, (uint)nDistance );
			
			return uiInstruction;
		}

		/// <summary>
		/// Register-constant form: the constant takes the low 15 bits, the source register goes at
		/// bit 17 and the destination at bit 21.
		/// </summary>
		private uint MakeRCROp(OPCODE op, IRegister RegDest, IRegister RegSrc, uint uiConstant)
		{
			Assert( FitsIn15BitsSigned( uiConstant ), "Invalid constant" );

            uint uiInstruction = 0x00010000;

			SetOp( ref uiInstruction, op );
			SetReg( ref uiInstruction, RegDest, 21);
			SetReg( ref uiInstruction, RegSrc, 17 );			
			BitHelper.SetBits( ref uiInstruction, 0, 15, uiConstant );
			
			return uiInstruction;
		}

		/// <summary>
		/// Work registers are numbers 0 to 7, the ones the 3-bit index field can address.
		/// </summary>
		private bool IsWorkRegister(IRegister Reg)
		{
			if( Reg.Num >= 0 && Reg.Num <= 7 )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The opcode occupies the top 7 bits, 25 to 31.
		/// </summary>
		private void SetOp( ref uint uiInstruction, OPCODE op)
		{
			BitHelper.SetBits( ref uiInstruction, 25, 7, (uint)op );
		}
		
		private void SetCondition( ref uint uiInstruction, CONDITION_FLAG cf, int nBitPos)
		{
			BitHelper.SetBits( ref uiInstruction, nBitPos, 5, (uint)(byte)cf );
		}

		/// <summary>
		/// Register numbers are written into 4-bit fields, so R0 to R15 can be encoded.
		/// </summary>
		private void SetReg( ref uint uiInstruction, IRegister reg, int nBitPos )
		{
			BitHelper.SetBits( ref uiInstruction, nBitPos, 4, reg.Num );
		}

		/// <summary>
		/// The short constant sits in 4 bits at position 17, which is why shift and rotate counts
		/// are split at 16.
		/// </summary>
		private void SetSConst( ref uint uiInstrution, uint uiSConst )
		{
			Assert( uiSConst < 16, "Invalid short constant" );
			BitHelper.SetBits( ref uiInstrution, 17, 4, uiSConst );
		}
		private void SetMSP( ref uint uiInstruction, MSP msp )
		{
			BitHelper.SetBits( ref uiInstruction, 9, 4, (uint)(byte)msp );
		}

		private void SetWReg( ref uint uiInstruction, IRegister reg)
		{
			Assert( reg.Num <= (uint)Reg.R7, "Invalid register" );
			BitHelper.SetBits( ref uiInstruction, 0, 3, (uint)reg.Num );
		}
		
		/// <summary>
		/// Checks that an offset fits the 17-bit signed field after dividing by the access size.
		/// For 8-byte values the offset of the second word, 4 bytes higher, is checked, so both
		/// halves can be encoded. For example, DWORD offset 8 is tested as 2.
		/// </summary>
		private bool FitsInTyped17BitOffset(int nOffset, int nTypeSize)
		{
			if( nTypeSize == 4 || nTypeSize == 8 )
			{
				Assert(nOffset % 4 == 0, "Invalid offset" );
				if( nTypeSize == 8 )
				{
					nOffset += 4;	
				}
				nOffset >>= 2;
			}
			else if( nTypeSize == 2 )
			{
				Assert(nOffset % 2 == 0, "Invlaid offset" );
				nOffset >>= 1;
			}
			else if( nTypeSize != 1 )
			{
				Assert(false, "Invalid type size" );
			}
						
			return BitHelper.FitsInSigned( nOffset, 17 );
		}
		
		private bool FitsIn15BitsSigned(uint uiConstant)
		{
			return BitHelper.FitsInSigned( uiConstant, 15 );
		}

		private bool FitsIn19BitsSigned(uint uiConstant)
		{
			return BitHelper.FitsInSigned( uiConstant, 19 );
		}

		/// <summary>
		/// Places the pending constant table behind an unconditional jump when the code is about to
		/// reach its start address, with an 8-byte margin. The table is then closed, so later
		/// constants start a new one.
		/// </summary>
		private void CheckConstantTable(uint uiSizeRequired)
		{
			if( m_ctCurrent != null )
			{
				//Check if we must construct a jump.
				//Subtract 8 bytes to give space for two more constants for safety (interlocking, switch statements)
				if( m_ctCurrent.StartAddress <= m_code.CurrentOffset + uiSizeRequired + 8 )
				{
					if( m_bInCheckConstantTable ) //prevent recursion!
						return;
					
					m_bInCheckConstantTable = true;
					try
					{
						string stLabel = Adapter.MakeUniqueLabel( "ConstantTable" );
						
						CodeJump( stLabel );

						AppendEntry( m_ctCurrent );

						DefineLabel( stLabel );
						
						m_ctCurrent = null;
					}
					finally
					{
						m_bInCheckConstantTable = false;
					}
				}
			}
		}

		/// <summary>
		/// Clears the remembered target on every call, so a NOP is inserted only when the very last
		/// instruction wrote the register now used as an address.
		/// </summary>
		private void CheckForDelaySlot( IRegister regIndirect )
		{
			//If we access the register directly afterwards we have to insert a noop
			if( m_regCurrentTarget != null && m_regCurrentTarget == regIndirect )
			{
				AppendInstruction( uiNOP, null );
			}

			m_regCurrentTarget = null;
		}

		/// <summary>
		/// Every AppendInstruction overload records the target register for the delay-slot check,
		/// lets the constant table be flushed if the given size would run past it, and then
		/// appends.
		/// </summary>
		private void AppendInstruction( BranchInstruction bi, IRegister RegTarget)
		{
			m_regCurrentTarget = RegTarget;
			CheckConstantTable( 4 );
			
			AppendEntry( bi );
		}
	
		private void AppendInstruction( InstructionEntry ie, uint uiSizeRequired, IRegister RegTarget )
		{
			m_regCurrentTarget = RegTarget;
			CheckConstantTable( uiSizeRequired );
			
			AppendEntry( ie );
		}

        private InstructionEntry AppendInstruction(uint uiInstruction, IRegister RegTarget)
        {
            m_regCurrentTarget = RegTarget;
            CheckConstantTable(4);
            InstructionEntry ie = new InstructionEntry(uiInstruction);
            AppendEntry(ie);
            return ie;
        }

        private InstructionEntry AppendInstruction(uint uiInstruction, uint uiSizeNeeded, IRegister RegTarget)
        {
            m_regCurrentTarget = RegTarget;
            CheckConstantTable(uiSizeNeeded);
            InstructionEntry ie = new InstructionEntry(uiInstruction);
            AppendEntry(ie);
            return ie;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only registers 2 to 6 are caller-saved; every other number counts as callee-saved,
        /// including the fixed-role registers.
        /// </summary>
        private bool IsCalleeSavedRegister(IRegister Reg)
		{
			switch( Reg.Num )
			{
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				return false;
			default:
				return true;
			}
		}
		#endregion
		
		#region Members

		/// <summary>
		/// Same inline layout as the string constant load, but with caller-supplied bytes instead
		/// of an encoding.
		/// </summary>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			StringConstantEntry sce = new StringConstantEntry( st, bytes );

			CheckConstantTable( sce.CodeSize + 12 );

			CodeOperatorConst( Operator.ucAdd, TypeClass.DWord, R_PC, 8, ref RegDest, false );

			uint uiInstruction = MakeJump(CONDITION_FLAG.always, (int)sce.CodeSize + 4);
			AppendInstruction( uiInstruction, null );

			AppendEntry( sce );
		}

		public int StringConstantAlignment
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// Only the timer property is reported as needed.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if(cgpProperty==CodegeneratorProperties.cgNeedsTimer)
				return true;
			return false;
		}

		/// <summary>
		/// Not supported here; it reports an internal error and returns null.
		/// </summary>
		public IRegister GenerateExternalFunctionCall( ICallExpression call, ISignature signToCall, IExpression expCallTarget)
		{
			Assert( false, "Not implemented" );
			return null;
		}

		#endregion

		/// <summary>
		/// Extends a narrow value to 32 bits by the type's signedness; types of 4 or more bytes
		/// emit nothing.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			if( Adapter.IsSigned( tc ) )
			{
				CodeSignExtend( Reg, Reg, tc );
			}
			else
			{
				CodeZeroExtend( Reg, Reg, tc );
			}
		}

		#region nop's
		private static readonly uint uiNOP = 0xC0000010;
		
		/// <summary>
		/// Emits one NOP per full 4 bytes, so 10 bytes give 2 NOPs. A negative size still emits a
		/// single NOP.
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{
			if( nSizeBytes < 0 )
			{
				AppendInstruction( uiNOP, null );
				return;
			}

			int nInstructions = nSizeBytes / 4;

			for( int i = 0; i < nInstructions; i++ )
			{
				AppendInstruction( uiNOP, null );
			}
		}
		#endregion

		/// <summary>
		/// Always -1, so no input size is given for external inputs.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}

		public bool FPUSupport
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Datamembers

		private IRiscFrontEnd m_frontend = null;
		private ICodeAdapter2 m_adapter = null;
		private IRegisterManager m_RegMan = null;
		/// <summary>
		/// Code list for the POU being generated; it is replaced in GeneratePOUProlog and returned
		/// by GenerateCode.
		/// </summary>
		IRiscCompiledCode2 m_code = null;


		private IRegister R_GP = null;
		private IRegister R_IP = null;
		private IRegister R_SP = null;
		private IRegister R_FP = null;
		private IRegister R_PC = null;
		private IRegister R_PARAM = null;
		private IRegister R_ZERO = null;
		private IRegister R_WORK = null;

		/// <summary>
		/// Constant table still waiting to be placed; null when none is open.
		/// </summary>
		private ConstantTable m_ctCurrent = null;
		/// <summary>
		/// Placeholder that GeneratePOUEpilog fills with the register saves.
		/// </summary>
		private MultipleInstructionEntry m_mieProlog = null;
		private bool m_bInstancePointerUsed = false;
		
		/// <summary>
		/// Last instruction appended, used to decide whether a breakpoint needs a separating NOP.
		/// </summary>
		private IxPICCompiledCodeEntry m_cceLastAppended = null;

		/// <summary>
		/// Breakpoint waiting to be attached to the next instruction.
		/// </summary>
		private IBreakpoint m_bpPendingBreakpoint = null;
		/// <summary>
		/// Register written by the last instruction, read by CheckForDelaySlot.
		/// </summary>
		private IRegister m_regCurrentTarget = null;

		/// <summary>
		/// Tracks which global address R_GP holds, so GetGlobalDataPointer can reuse it until a
		/// label or internal call invalidates it.
		/// </summary>
		private GlobalDataInfo m_gdiGlobalInfo = new GlobalDataInfo();

		/// <summary>
		/// Current and highest byte depth of the back end's own pushes in this POU.
		/// </summary>
		private int m_nCodegenStack = 0;
		private int m_nMaxCodegenStack = 0;
		/// <summary>
		/// Set while CheckConstantTable emits its jump, so the nested append does not start a
		/// second flush.
		/// </summary>
		private bool m_bInCheckConstantTable = false;

		/// <summary>
		/// Shared scratch list for the epilog and CodeCall; it is cleared before each use.
		/// </summary>
		private ArrayList m_alRegsTemp = new ArrayList();



		/// <summary>
		/// Set by Initialize; both accessors return null before it runs.
		/// </summary>
		private IRiscFrontEnd FrontEnd
		{
			get
			{
				return m_frontend;
			}
		}

		private ICodeAdapter2 Adapter
		{
			get
			{
				return m_adapter;
			}
		}

		#endregion
	}

	#endregion
}
