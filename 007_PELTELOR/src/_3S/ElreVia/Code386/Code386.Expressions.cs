/*
 * Emits 32-bit x86 code for operator, conversion and literal expressions. It also has helpers that
 * frame indexed variable access and pick a bit access mode. Each operand is generated by
 * AdapterGenerate, which leaves its value in EAX (with EDX as the second register for two-register
 * types), or in an XMM register recorded in TopOfStack.XMMRegister when UseSSE holds for its type.
 * Registers claimed with UseReg are released with FreeReg in the same branch, so they are only
 * held around the operands generated in between. Many branches depend on the bVersion... flags, so
 * emitted code changes with the targeted version. HandleIndexPreLoad and HandleIndexPostLoad must
 * be called as a pair with the same index info, because the first reserves EDI and the second
 * frees it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

// ===========================================================================
//		Code386
// ---------------------------------------------------------------------------
namespace PELTELOR.ElreVia.Code386
{
    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler
    {
        #region Generation

        #region Expressions

        public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
        {
            string dummy = "";
            TypeClass analyzedTc = TypeClass._UNKNOWN;
            // dummy and analyzedTc exist only to fill the ref parameters; this asserts that the
            // operator can be emitted inline without an external function call.
            DebugAssert(!NeedsExternalFunctionCall(op, op.Type, ref dummy, ref analyzedTc), "Operator needs external function call");

            // __GETLTICK and Barrier take no operands and return straight away, skipping the
            // operand class lookup below.
            if (op.Code == Operator.__GETLTICK)
            {
                DebugAssert(m_bLTick, "__GetLTick not supported");
                return m_cpu.CodeGetLTick();
            }
            else if (op.Code == Operator.Barrier)
            {
                m_cpu.CodeMemoryBarrier();   
                return true;
            }
            else
            {
                // tc is the class of operand 0, not of the result; signedness, real checks and
                // comparisons use it, while arithmetic uses type.Class. From V35000 the
                // dereferenced type is used, so a reference operand is classified by its target
                // type.
                TypeClass tc = op.Operands[0].Type.Class;
                if (bVersionGreaterEqualV35000)
                {
                    tc = op.Operands[0].Type.DeRefType.Class;
                }

                switch (op.Code)
	            {
	            // Operand 0 is generated first, and then the test-and-set instruction is applied
	            // to what it left in EAX.
	            case Operator.TESTANDSET:
                    AdapterGenerate(op.Operands[0]);
                    m_cpu.CodeTestAndSet();
		            break;
	            // These operators add no code of their own; the operand's value is the result.
	            case Operator.MOVE:
	            case Operator.PARENTHESIS:
                    AdapterGenerate(op.Operands[0]);
		            break;
	            case Operator.AND_THEN:
	            case Operator.OR_ELSE:
                    GenerateShortCircuit(op, type);
		            break;
	            // Operand 0 is the selector and operands 1..n-1 are the choices. For MUX(k, a, b,
	            // c), cExp is 4: a is taken when k equals 0, b when k equals 1, and c for any
	            // other k, because the last choice has no compare and acts as the default.
	            case Operator.MUX:
                    {
                        AdapterGenerate(op.Operands[0]);

                        // Only one choice runs at runtime, but the generator counts FPU entries
                        // for each choice it emits. The count is saved here so that it can be
                        // restored before each choice (V34100 and later), or corrected after the
                        // END label (older versions).
                        int nFPUEntries = m_cpu.FPUEntries;
                        Operator o = Operator.MUX;

                        // strNEXT is not made unique here; each per-choice label built from it is
                        // passed through MakeUniqueLabel in the loop.
                        string strEND = o.ToString() + "_END";
			            strEND = Adapter.MakeUniqueLabel(strEND);
                        o = Operator.MUX;
                        string strNEXT = o.ToString() + "_NEXT";

                        string strLabelCompare = "";                        

                        TypeClass tcOperand = op.Operands[1].Type.Class;
                        bool bUseSSE2 = UseSSE(tcOperand);
                        XMMRegister topRegisterOperand = null;
                        // Every choice must leave its result in the same place, so a single XMM
                        // register is allocated up front and each choice's result is moved into
                        // it.
                        if (bUseSSE2)
                        {
                            topRegisterOperand = m_SSE2Unit.AllocateRegister();
                        }

                        int cExp = op.Operands.Length;
                        for (int i = 1; i < cExp; i++)
                        {
                            // The NEXT label of the previous choice is defined here. It is reached
                            // only by the not-equal jump, so EAX still holds the selector for the
                            // next compare.
                            if (i > 1)
                                m_cpu.DefineLabel(strLabelCompare);

                            if (i < cExp - 1)
                            {
                                strLabelCompare = Adapter.MakeUniqueLabel(strNEXT + i.ToString());

                                // The selector is compared with i - 1 because choices start at
                                // operand 1.
                                m_cpu.CodeCompareConst(Register.EAX, i - 1);
                                GenerateJump(Condition.NOT_E, strLabelCompare, false);
                            }

                            if (bVersionGreaterEqualV34100)
                            {
                                m_cpu.FPUEntries = nFPUEntries;
                            }
                            XMMRegister latestTop = AdapterGenerate(op.Operands[i]);
                            if (bUseSSE2)
                            {
                                // The choice's own register is freed once its value has been
                                // copied into the shared register.
                                m_SSE2Unit.CodeMove(latestTop, topRegisterOperand, tcOperand);
                                m_SSE2Unit.FreeRegister(latestTop);
                            }


                            // Every choice except the last jumps to END, so control does not fall
                            // into the next compare label.
                            if (i < cExp - 1)
                                GenerateJump(strEND);
                        }

                        m_cpu.DefineLabel(strEND);

                        // Older versions leave all cExp - 1 choice results counted and drop cExp -
                        // 2 of them. For example, three choices (cExp 4) leave 3 counted entries,
                        // and decrementing by 2 leaves the one real result.
                        if (!bVersionGreaterEqualV34100)
                        {
                            if (m_cpu.IsRealWithFPU(type.Class))
                                m_cpu.DecrementFPUEntries(cExp - 2);
                        }

                        // Publishes the shared register as the result; topRegisterOperand is null
                        // when the choices were not SSE-typed.
                        if (m_bSSE2)
                            TopOfStack.XMMRegister = topRegisterOperand;

                        break;
                    }
	            // Operand 0 is the condition, operand 1 the first branch and operand 2 the second.
	            // Under the ODD_PARITY condition tested on EAX, control jumps to the _NEXT label
	            // holding operand 2; otherwise operand 1 runs and jumps to the _END label.
	            case Operator.IIF:
                    {
                        AdapterGenerate(op.Operands[0]);

                        Operator operatorIIF = Operator.IIF;
                        string strIIF = Adapter.MakeUniqueLabel(operatorIIF.ToString() + "_END");
                        string strIIFNext = Adapter.MakeUniqueLabel(operatorIIF.ToString() + "_NEXT");
                        m_cpu.CodeJump(Condition.ODD_PARITY, strIIFNext, Register.EAX);

                        TypeClass tcOperand = op.Operands[1].Type.Class;
                        bool bUseSSE2 = UseSSE(tcOperand);
                        int nFPUEntries = m_cpu.FPUEntries;

                        // The register returned for operand 1 becomes the shared result register,
                        // and operand 2's result is moved into it so both paths end in the same
                        // register.
                        XMMRegister topRegisterOperand = AdapterGenerate(op.Operands[1]);
                        
                        GenerateJump(strIIF);
                        
                        m_cpu.DefineLabel(strIIFNext);
                        // Restores the FPU count so that operand 2 is counted from the same depth
                        // as operand 1; older versions instead drop one surplus entry after the
                        // join.
                        if (bVersionGreaterEqualV34100)
                        {
                            m_cpu.FPUEntries = nFPUEntries;
                        }
                        XMMRegister latestTopRegister = AdapterGenerate(op.Operands[2]);
                        if (bUseSSE2)
                        {
                            m_SSE2Unit.CodeMove(latestTopRegister, topRegisterOperand, tcOperand);
                        }

                        m_cpu.DefineLabel(strIIF);

                        if (!bVersionGreaterEqualV34100)
                        {
                            if (m_cpu.IsRealWithFPU(type.Class))
                                m_cpu.DecrementFPUEntries(1);
                        }


                        // Operand 2's register is freed only after the join, and operand 1's
                        // register is published as the result.
                        if (bUseSSE2)
                        {
                            m_SSE2Unit.FreeRegister(latestTopRegister);
                            TopOfStack.XMMRegister = topRegisterOperand;
                        }
		            break;
                    }
	            // Operand 0 yields an address in EAX, which is kept in EDX. The DWORD at that
	            // address is loaded into ECX, operand 1 is added to it using class tc, and the sum
	            // is stored back to the same address. EDX and ECX are reserved before operand 1 is
	            // generated because they hold the address and the loaded value across it.
	            case Operator.INDEX:
                    AdapterGenerate(op.Operands[0]);
                    m_cpu.UseReg(Register.EDX);
                    m_cpu.UseReg(Register.ECX);
                    m_cpu.CodeMove(Register.EDX, Register.EAX);
                    m_cpu.CodeLoadRelative(Register.ECX, Register.EDX, TypeClass.DWORD, 0, Register.NONE, 0);

                    AdapterGenerate(op.Operands[1]);
                    // Generate operation
                    m_cpu.CodeIntOp(Operator.ADD, tc, Register.ECX, Register.EAX);
                    
                    // Store result
                    m_cpu.CodeStoreRelative(Register.ECX, Register.EDX, TypeClass.DWORD, 0, Register.NONE, 0, false);
                    
                    m_cpu.FreeReg(Register.ECX);
                    m_cpu.FreeReg(Register.EDX);
		            break;
                default:
                    // The fallback order matters. Reals go to SSE2 when available. Otherwise a
                    // register-memory form is tried first, then the FPU for reals, then a 32-bit
                    // constant form, then the two-register routine for 64-bit classes. Only
                    // ordinary 32-bit integer operations reach the switch below.
                    if (Adapter.IsReal(tc) && bSSE2)
                    {
				        return GenerateSSE2Op(op, anNestingDepths, type.Class);
                    }
                    else
                    {
			            if (GenerateRegMemOp(op, type.Class))
			                return true;
			            else
				        if (Adapter.IsReal(tc))
				        {
					        return GenerateFPUOp(op, anNestingDepths, type.Class);
				        }
				        else if (Generate32BitConstOp(op, type))
				            return true;
				        else
				        if (Use2Reg(tc))
				        {
					        return Generate64BitIntOp(op, anNestingDepths, type.Class);
				        }
			    
        			    switch (op.Code)
	        		    {
		        		    case Operator.DIV:
                            case Operator.MOD:
                            case Operator.UMod:
                                // The more deeply nested operand is generated first, while nothing
                                // is held; on a tie, operand 1 goes first. Its value is parked on
                                // the stack. Both paths end with operand 0 (the dividend) in EAX
                                // and operand 1 (the divisor) in ECX.
                                if (anNestingDepths[1] >= anNestingDepths[0])
                                {
                                    AdapterGenerate(op.Operands[1]);
                                    m_cpu.CodePush(Register.EAX);
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.UseReg(Register.ECX);
                                    m_cpu.CodePop(Register.ECX);
                                }
                                else
                                {
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.CodePush(Register.EAX);
                                    // The divisor arrives in EAX, so it is copied to ECX before
                                    // the pop restores operand 0 into EAX.
                                    AdapterGenerate(op.Operands[1]);
                                    m_cpu.UseReg(Register.ECX);
                                    m_cpu.CodeMove(Register.ECX, Register.EAX);
                                    m_cpu.CodePop(Register.EAX);
                                }

                                m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.ECX);
                                m_cpu.FreeReg(Register.ECX);
			                    break;
                            case Operator.MIN:
                            case Operator.MAX:
                            case Operator.ADD:
                            case Operator.SUB:
                            case Operator.MUL:
                            case Operator.AND:
                            case Operator.OR:
                            case Operator.XOR:
                            case Operator.BAND:
                            case Operator.BOR:
                            case Operator.BXOR:
                            case Operator.UAdd:
                            case Operator.USub:
                            case Operator.UMul:
                                DebugAssert(op.Operands.Length == 2, "Only 2 operands exptected!");
                                // Both paths finish with one operand in EAX and the other in EDX,
                                // and then compute EAX op EDX. If operand 0 is generated first, it
                                // ends up in EDX, which reverses the order. That does not matter
                                // for the commutative operators, but for SUB and USub the exchange
                                // below restores EAX = operand 0 and EDX = operand 1.
                                if (anNestingDepths[0] > anNestingDepths[1])
                                {
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.UseReg(Register.EDX);
                                    m_cpu.CodeMove(Register.EDX, Register.EAX);
                                    AdapterGenerate(op.Operands[1]);
                                    if (op.Code == Operator.SUB || op.Code == Operator.USub)
                                        m_cpu.CodeExchange(Register.EDX, Register.EAX);
                                }
                                else
                                {
                                    // On a tie or when operand 1 is deeper, operand 1 is generated
                                    // first into EDX, so operand 0 lands in EAX in the right order
                                    // for every operator.
                                    AdapterGenerate(op.Operands[1]);
                                    m_cpu.UseReg(Register.EDX);
                                    m_cpu.CodeMove(Register.EDX, Register.EAX);
                                    AdapterGenerate(op.Operands[0]);
                                }
                                m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.EDX);
                                m_cpu.FreeReg(Register.EDX);
                                break;
                        case Operator.NOT:
                            AdapterGenerate(op.Operands[0]);
                            // For BOOL and BIT only bit 0 is kept by the AND with 1. Other classes
                            // are zero-extended from their type size, so no bits above the type's
                            // width stay set.
                            m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.EAX);
                            if (type.Class == TypeClass.BOOL || type.Class == TypeClass.BIT)
                                m_cpu.CodeConstOp(Operator.AND, type.Class, Register.EAX, 1, OperatorFlags.None);
                            else
					            m_cpu.CodeZeroExtend(Register.EAX, type.Size(Scope));
				            break;
                        case Operator.GT:
                        case Operator.GE:
		    			case Operator.EQ:
				    		case Operator.LE:
					    	case Operator.LT:
						    case Operator.NE:
    						case Operator.UGt:
	    					case Operator.UGe:
		    				case Operator.UEq:
			    			case Operator.ULe:
				    		case Operator.ULt:
					    	case Operator.UNe:
							{
								bool bOperatorIsSigned;

                                // Here a tie generates operand 0 first, unlike the DIV case.
                                // Either way, operand 0 is passed as the first register to
                                // CodeIntOp, so the comparison is always operand 0 against operand
                                // 1.
                                if (anNestingDepths[1] > anNestingDepths[0])
                                {
                                    AdapterGenerate(op.Operands[1]);
                                    m_cpu.UseReg(Register.EDX);
                                    m_cpu.CodeMove(Register.EDX, Register.EAX);
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.EDX);
                                }
                                else
                                {
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.UseReg(Register.EDX);
                                    m_cpu.CodeMove(Register.EDX, Register.EAX);

    	                            AdapterGenerate(op.Operands[1]);
	                                m_cpu.CodeIntOp(op.Code, tc, Register.EDX, Register.EAX);
                                }
                                // Signedness comes from the operand class tc, because the result
                                // of a comparison is a boolean.
                                bOperatorIsSigned = Adapter.IsSigned(tc);

				                // Set result
				                Condition cc = m_cpu.TranslateCondition(op.Code, bOperatorIsSigned);

                                // Set on branch
                                if (GetOptimizeJump(op) == false) 
				                    m_cpu.CodeSetcc(cc, Register.EAX);
                                else                                
                                    SetCondition(op, cc);

                                m_cpu.FreeReg(Register.EDX);
                                break;
                            }
                            
                        // Operand 0's value is kept in EDX and operand 1's value is left in EAX
                        // before CodeXAdd. CodeXAdd is passed the class of operand 0's BaseType
                        // rather than tc.
                        case Operator.INCLI:
                            AdapterGenerate(op.Operands[0]);
                            m_cpu.UseReg(Register.EDX);
                            m_cpu.CodeMove(Register.EDX, Register.EAX);
                            AdapterGenerate(op.Operands[1]);
                            m_cpu.CodeXAdd(op.Operands[0].Type.BaseType.Class);
                            m_cpu.FreeReg(Register.EDX);
                            break;
                        // TIME and INI only raise an assertion here and emit no code.
                        case Operator.TIME:
                            DebugAssert(false, "Operator TIME needs external function call");
                            break;
                        case Operator.INI:
                            DebugAssert(false, "Operator INI not defined!");
                            break;
                        case Operator.ABS:
                            AdapterGenerate(op.Operands[0]);
                            // For an unsigned class the operand is returned unchanged, since it
                            // cannot be negative.
                            if (Adapter.IsSigned(tc))
                                m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.EAX);
                            break;
                        case Operator.ROL:
                        case Operator.ROR:
                        case Operator.SHL:
                        case Operator.SHR:
                            AdapterGenerate(op.Operands[0]);
                            // A right shift pulls the upper bits of the register down into the
                            // result, so an intermediate SHR operand is first extended according
                            // to tc.
                            if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
                                m_cpu.CodeExtendRegister(tc, Register.EAX);
                            // The value is parked in EDX while the count is generated. The count
                            // is then moved to ECX and the value back to EAX, so the operation is
                            // EAX shifted or rotated by ECX.
                            m_cpu.UseReg(Register.EDX);
                            m_cpu.CodeMove(Register.EDX, Register.EAX);
                            AdapterGenerate(op.Operands[1]);
                            m_cpu.UseReg(Register.ECX);
                            m_cpu.CodeMove(Register.ECX, Register.EAX);
                            m_cpu.CodeMove(Register.EAX, Register.EDX);
                            m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.ECX);
                            m_cpu.FreeReg(Register.ECX);
                            m_cpu.FreeReg(Register.EDX);
                            break;
                        // Computes MIN(operand 2, MAX(operand 1, operand 0)). With operands 15, 0
                        // and 10: MAX(0, 15) is 15, and MIN(10, 15) gives 10. With -3 as operand
                        // 0: MAX gives 0, and MIN(10, 0) gives 0.
                        case Operator.LIMIT:
                            {
                                ICompiledType typeFirstOperand = op.Operands[0].Type;
                                AdapterGenerate(op.Operands[0]);
                                m_cpu.UseReg(Register.EDX);
                                m_cpu.CodeMove(Register.EDX, Register.EAX);
                                AdapterGenerate(op.Operands[1]);
                                // MAX uses the result class, while MIN uses operand 0's class.
                                m_cpu.CodeIntOp(Operator.MAX, type.Class, Register.EAX, Register.EDX);
                                m_cpu.CodeMove(Register.EDX, Register.EAX);
                                AdapterGenerate(op.Operands[2]);
                                m_cpu.CodeIntOp(Operator.MIN, typeFirstOperand.Class, Register.EAX, Register.EDX);
                                m_cpu.FreeReg(Register.EDX);
                                break;
                            }
                        // Only an unrecognized integer operator returns false; every handled case
                        // falls through to return true.
                        default:
                            DebugAssert(false, "Code386: Unknown operator");
		        			return false;
					    }

                        return true;
                    }
                }
                return true;
            }
        }

        public bool Generate(IConversionExpression conv)
        {
            string dummy = "";
            TypeClass analyzedTc = TypeClass._UNKNOWN;
            if (NeedsExternalFunctionCall(conv, ref dummy, ref analyzedTc))
            {
                DebugAssert(false, "Conversion needs external function call");
            }

            SetCGAttributes(conv.Exp, GetCGAttributes(conv));
            XMMRegister latestTop = AdapterGenerate(conv.Exp);

            // Generate type conversion
            if (UseSSE(conv.From) || UseSSE(conv.To))
            {
                XMMRegister top = m_SSE2Unit.CodeConvert(latestTop, conv.From, conv.To);
                TopOfStack.XMMRegister = top;
            }
            else
            {
                // Outside SSE, an implicit conversion emits no code unless one of these holds: an
                // L-type is involved; the target is a real on the FPU (V34400 and later); or the
                // source is BOOL (V351100 and later). Otherwise the value already in EAX is used
                // as is.
                if (!conv.Implicit || Adapter.IsLType(conv.From) || Adapter.IsLType(conv.To)
                    || (bVersionGreaterEqualV34400 && m_cpu.IsRealWithFPU(conv.To))                                     // R32->R64 with FPU conversion nessesary
                    || (bVersionGreaterEqualV351100 && conv.From == TypeClass.BOOL))
                    m_cpu.CodeConvert(conv.From, conv.To, conv.Implicit);
            }
            SetCGAttributes(conv, GetCGAttributes(conv.Exp));
            return true;
        }
        #endregion // Expressions

        public void GenerateLiteral(ILiteralExpression literalexp)
        {
            // From V34200 the dereferenced type decides how the literal is loaded, so a
            // reference-typed literal is loaded as its target type.
            TypeClass tcBaseType = literalexp.Type.Class;
            if (bVersionGreaterEqualV34200)
            {
                tcBaseType = literalexp.Type.DeRefType.Class;
            }

            if (m_bSSE2)
            {
                // A literal starts a fresh value, so no XMM register may be pending on TopOfStack
                // when it is loaded.
                DebugAssert(TopOfStack.XMMRegister == null, "Register already allocated");
            }
            if (UseSSE(tcBaseType))
            {
                TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                m_SSE2Unit.LoadLiteral(TopOfStack.XMMRegister, literalexp.LiteralValue, tcBaseType);
            }
            else
                LoadLiteral(literalexp.LiteralValue, tcBaseType, Register.EAX);
        }

		/// <summary>
		/// LREAL needs two general registers only when neither an FPU nor SSE2 is available; every
		/// other class does so exactly when it is an L-type.
		/// </summary>
		public bool Use2Reg(TypeClass tc)
		{
			if (tc == TypeClass.LREAL)
			    return !m_bFPU && !bSSE2;
			return Adapter.IsLType(tc);
		}

        /// <summary>
        /// Only real classes go to SSE, and only when bSSE2 is set.
        /// </summary>
        public bool UseSSE(TypeClass tc)
        {
            return bSSE2 && Adapter.IsReal(tc);
        }

		private void LoadLiteral(ILiteralValue literal, TypeClass tc, Register reg)
		{
            // The 64-bit pattern is taken from UnsignedLong, or from SignedLong cast to ulong; for
            // example, -1 becomes 0xFFFFFFFFFFFFFFFF. m_uint0 goes to reg and m_uint1 to EDX,
            // regardless of which register reg is.
            if (Use2Reg(tc))
            {
                ulong val1 = literal.UnsignedLong;
                if (literal.KindOf == KindOfLiteral.SignedLongType)
                    val1 = (ulong)literal.SignedLong;
                Int64Union int64 = new Int64Union();
                int64.m_ulong = val1;
                m_cpu.CodeLoadConstant(int64.m_uint0, reg);
                m_cpu.CodeLoadConstant(int64.m_uint1, Register.EDX);
            }
            else if (!m_bFPU && tc == TypeClass.REAL)
            {
                ulong val2 = literal.UnsignedLong;
                if (literal.KindOf == KindOfLiteral.SignedLongType)
                    val2 = (ulong)literal.SignedLong;
                Int64Union int64 = new Int64Union();
                int64.m_ulong = val2;
                m_cpu.CodeLoadConstant(int64.m_uint0, reg);
                return;
            }
            else
			switch (literal.KindOf)
			{
                // Booleans are loaded as 1 or 0.
                case KindOfLiteral.BoolType:
                    {
                        byte bFlag = 0;
                        if (literal.Bool == true) bFlag = 1;
                        m_cpu.CodeLoadConstant(bFlag, reg);
                        break;
                    }
                case KindOfLiteral.SignedLongType:
					m_cpu.CodeLoadConstant(literal.SignedLong, reg, tc);
				    break;
                case KindOfLiteral.UnsignedLongType:
					m_cpu.CodeLoadConstant(literal.UnsignedLong, reg);
					break;
                case KindOfLiteral.StringType:
                {
                    // From V34500, when Adapter5 is present, it supplies the encoded bytes for the
                    // string class. Otherwise STRING uses the system default encoding and other
                    // string classes use UTF-16 little-endian (Encoding.Unicode).
                    if (bVersionGreaterEqualV34500 && Adapter5 != null)
                    {
                        m_cpu.CodeLoadConstant(Adapter5.GetStringBytes(literal.String, tc, false, 1), reg);
                    }
                    else
                    {
                        // setting up a string constant is codepage dependent
                        if (tc == TypeClass.STRING)
                        {
                            m_cpu.CodeLoadConstant(literal.String, System.Text.Encoding.Default, reg);
                        }
                        else
                        {
                            m_cpu.CodeLoadConstant(literal.String, System.Text.Encoding.Unicode, reg);
                        }
                    }
                    break;
                }
                case KindOfLiteral.FloatType:
					m_cpu.CodeLoadConstant(literal.Float, tc, reg); 
					break;
				default:
					DebugAssert(false,"Unknown literal!");
					break;
			}
		}

        #region Variable
        /// <summary>
        ///  Adapter for subscriptable variables
        /// </summary>
        /// <param name="indexinfo">information about index</param>
        /// <param name="am">access mode</param>
        /// <param name="ctype">type of current access</param>
        /// <param name="byRegIndex">return value, CPU register which holds the index expression</param>
        /// <param name="nScale">return value, multiplicator (base size of the index info, 0 without index info)</param>
        private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, ICompiledType ctype, out Register byRegIndex, out int nScale)
        {
            // Without index info or an index expression, the outputs stay Register.NONE and a
            // scale of 0, and no register is reserved.
            byRegIndex = Register.NONE;
            nScale = 0;

            IExpression indexexp = null;
            if (indexinfo != null)
            {
                indexexp = indexinfo.IndexExpression;
                nScale = indexinfo.BaseSize;
            }

            if (indexexp != null)
            {
                // EDI holds the index until HandleIndexPostLoad frees it.
                byRegIndex = Register.EDI;
                this.m_cpu.UseReg(Register.EDI);

                // Write accesses need the base address kept across the index evaluation. In V34300
                // and later, and in V33270 up to but not including V34000, bit set and bit reset
                // accesses need this too.
                bool bPreprocessIndex = false;
                if (bVersionGreaterEqualV34300 ||
                    (bVersionGreaterEqualV33270 && !bVersionGreaterEqualV34000))
                {
                    bPreprocessIndex = am.GetAccessMode(AccessModeFlags.Write) || am.GetAccessMode(AccessModeFlags.BitSet) || am.GetAccessMode(AccessModeFlags.BitReset);
                }
                else
                {
                    bPreprocessIndex = am.GetAccessMode(AccessModeFlags.Write);
                }

                if (bPreprocessIndex)
                {
                    // The base address in EAX is saved to EDI before the index is generated,
                    // because index generation overwrites EAX. On versions 351080 and 351130, for
                    // two-register types, EDX is also pushed and is later popped into ECX.
                    m_cpu.CodeMove(byRegIndex, Register.EAX);    // save base address

                    if (Use2Reg(ctype.Class) && bVersion351080_OR351130)
                        m_cpu.CodePush(Register.EDX);
                }

                AdapterGenerate(indexexp);                  // generate 'index'

                if (bPreprocessIndex)
                {
                    if (Use2Reg(ctype.Class) && bVersion351080_OR351130)
                        m_cpu.CodePop(Register.ECX);

                    // The exchange puts the base address back in EAX and the index in EDI.
                    m_cpu.CodeExchange(byRegIndex, Register.EAX);
                }
                else
                {
                    // For reads, the base address is not kept; EDI receives the index and EAX
                    // still holds it as well.
                    m_cpu.CodeMove(byRegIndex, Register.EAX);    // save array index in byRegIndex
                }
            }
        }
        
        /// <summary>
        /// Adapter for subscriptable variables, finalizes adapter stuff
        ///  * free CPU register which holds the index expression
        /// </summary>
        /// <param name="indexinfo"></param>
        private void HandleIndexPostLoad(IIndexInfo indexinfo)
        {
            // Frees EDI under the same condition under which HandleIndexPreLoad reserved it, so
            // both calls must receive the same index info.
            if (indexinfo != null && indexinfo.IndexExpression != null)
                m_cpu.FreeReg(Register.EDI);
        }
        
        /// <summary>
        /// Creates an Access depending on Accessmode and bit information.
        /// </summary>
        /// <param name="am"></param>
        /// <param name="nBitNr">-1, if bit access is not needed</param>
        /// <returns></returns>
        public Access BitAccess(IAccessMode am, int nBitNr)
        {
            // no bit information
            if (nBitNr == -1)
                return Access.NONE;
                
            // Priority is BitSet, then BitReset, then Write, then Read; a mode with both Write and
            // BitSet yields Access.Set. If none of these flags is set, the method asserts and
            // returns Access.NONE.
            Access acc = Access.NONE;

            // bit manipulation
            if (am.GetAccessMode(AccessModeFlags.BitSet))
                acc = Access.Set;
            else if (am.GetAccessMode(AccessModeFlags.BitReset))
                acc = Access.Reset;
            else if (am.GetAccessMode(AccessModeFlags.Write))
                acc = Access.Write;
            else if (am.GetAccessMode(AccessModeFlags.Read))
                acc = Access.Read;
            else
                DebugAssert(false, "Bit access mode?");

            return acc;
        }
        #endregion
        #endregion //Generation

    }
}
