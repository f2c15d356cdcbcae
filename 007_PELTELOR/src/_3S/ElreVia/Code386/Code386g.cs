/*
 * Emits 32-bit x86 code to read, write, conditionally set or reset, and take the address of
 * variables, pointer targets, instance members and single bits, through the CPU emitter m_cpu and
 * the SSE2 unit. Scalar values travel in EAX, two-register types in EAX (low dword) and ECX (high
 * dword), and SSE types in the XMM register recorded on TopOfStack. The variable and dereference
 * generators first call HandleIndexPreLoad to get an index register and scale, then branch on the
 * access mode flags, and finish with HandleIndexPostLoad. Set and Reset compare the value with
 * itself and jump over the store when it is zero. Version flags choose between older and newer
 * instruction sequences.
 */
using System;

using System.ComponentModel;          // for class ComponentConverter
using System.Collections;             // for collections  

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Object;        // for object-interfaces
using PELTELOR.ElreVia.Core.LanguageModel; // for class ILiteralValue, IVariableExpression, IDerefAccessExpression, IAccessMode

namespace PELTELOR.ElreVia.Code386
{
    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, IDisassembler3, ICodegenerator4, IDisassembler2, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler // table of 'Interfaces'
    {
        #region  IBitAccess
        
        /// <summary>
        /// Emits code for one bit of the operand in EAX (GenerateBitAccess puts an address there).
        /// Read replaces EAX with the bit. Write, Set and Reset are driven by the value in EDX,
        /// which the caller must load before EAX is overwritten.
        /// </summary>
        public void CodeBitAccess(Access access, TypeClass tc, int nBitNr)
        {
            // The bit number wraps at the type's width in bits. A 2-byte type gives 16 bits, so
            // bit 19 becomes 3. A size of zero or less only raises the debug assertion and leaves
            // the bit number as given.
            int nTypeSize = Adapter.GetTypeSize(tc);
            if (nTypeSize > 0)
                nBitNr = nBitNr % (nTypeSize * 8);      // Modulo shift
            else
                DebugAssert(false, "Bitoperation on invalid size");
            switch (access)
            {
                case Access.Read:
                    m_cpu.CodeReadBit(Register.EAX, Register.EAX, (byte)nBitNr);
                    return;
                case Access.Write:
                case Access.Set:
                case Access.Reset:
                    {
                        // Label just past the bit update. The compare below sets the zero flag
                        // from EDX, so a zero value jumps here. Newer versions compare only the
                        // low byte as a Bool, older ones the whole dword.
                        string strWriteEnd = Adapter.MakeUniqueLabel("SR_END");
                        if (bVersionGreaterEqualV3202)
                            //StatusFlags should be set
                            m_cpu.CodeByteOp(Operator.CMP, TypeClass.Bool, Register.EDX, Register.EDX);
                        else
                            // try to work around problem: BIMSR-63
                            m_cpu.CodeIntOp(Operator.CMP, TypeClass.DWord, Register.EDX, Register.EDX);

                        // Taken when EDX is zero. Set and Reset then leave the bit unchanged,
                        // while Write lands on the clearing instruction.
                        GenerateJump(Condition.z, strWriteEnd, false);
                        switch (access)
                        {
                            // Set turns the bit on only for a non-zero value; zero skips the write
                            // entirely.
                            case Access.Set:
                                m_cpu.CodeWriteBit(Register.EAX, (byte)nBitNr, true);
                                m_cpu.DefineLabel(strWriteEnd);
                                break;
                            // Reset clears the bit only for a non-zero value; a zero value skips
                            // it and leaves the bit as it was.
                            case Access.Reset:
                                m_cpu.CodeWriteBit(Register.EAX, (byte)nBitNr, false);
                                m_cpu.DefineLabel(strWriteEnd);
                                break;
                            // Write copies the truth of EDX into the bit. Non-zero sets it and
                            // jumps over the clear to WRITE_END; zero reaches strWriteEnd and
                            // clears it. For EDX = 5 the bit ends up 1, for EDX = 0 it ends up 0.
                            case Access.Write:
                                m_cpu.CodeWriteBit(Register.EAX, (byte)nBitNr, true);
                                string strEnd = Adapter.MakeUniqueLabel("WRITE_END");
                                GenerateJump(strEnd);
                                m_cpu.DefineLabel(strWriteEnd);
                                m_cpu.CodeWriteBit(Register.EAX, (byte)nBitNr, false);
                                m_cpu.DefineLabel(strEnd);
                                break;
                        }
                        return;
                    }
                // Any other access emits nothing beyond the debug assertion.
                default:
                    DebugAssert(false, "Unknown bit access");
                    return;
            }
        }

        #endregion

        #region IVariableGenerator

        // Generic access on constants
        public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
        {
            // Versions from V34200 on use the class of DeRefType instead of the class of the
            // expression type itself.
            TypeClass tc = varexp.Type.Class;
            if (bVersionGreaterEqualV34200)
            {
                tc = varexp.Type.DeRefType.Class;
            }
            // Allocating below would otherwise replace an XMM register already owned by the stack
            // top.
            if (m_bSSE2)
            {
                DebugAssert(TopOfStack.XMMRegister == null, "Register already allocated");       // First time we get on top of stack
            }
            // SSE types get a freshly allocated XMM register recorded on TopOfStack, which the SSE
            // store paths later read back. Other types are loaded through EAX.
            if (UseSSE(tc))
            {
                TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                m_SSE2Unit.LoadLiteral(TopOfStack.XMMRegister, literal, tc);
            }
            else
            {
                LoadLiteral(literal, tc, Register.EAX);
            }
        }

        #endregion

        #region IDeRefAccessGenerator

        /// <summary>
        /// Accesses a member at nOffset from the instance base held in EBX, with an optional scaled
        /// index register from HandleIndexPreLoad. The value comes from or goes to EAX (ECX for the
        /// high dword) or the stack-top XMM register. Returns true on every path.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
        {
            Register idxRegister = Register.NONE;
            int nIdxFactor = 0;
            HandleIndexPreLoad(indexinfo, am, ctype, out idxRegister, out nIdxFactor);

            // The address request is tested before the plain Read branch, so that branch only
            // handles value loads. The effective address EBX + nOffset + index*factor goes into
            // EAX.
            if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.AddressToStack))   // Loads the address (not the variable) to stack
            {
                m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.EBX, nOffset, idxRegister, nIdxFactor);
            }
            else if (am.GetAccessMode(AccessModeFlags.Read))    // Normal read variable access
            {
                if (UseSSE(ctype.Class))
                {
                    TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                    m_SSE2Unit.CodeLoadRelative(TopOfStack.XMMRegister, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    // From V351100, with _bAtomicReadWrite64 on, two-register values use one
                    // atomic 64-bit load. Otherwise the high dword at nOffset + 4 goes to ECX and
                    // the low dword at nOffset to EAX, as two separate loads.
                    if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64)
                    {
                        m_cpu.CodeLoadRelativeAtomic64(Register.EBX, nOffset, idxRegister, nIdxFactor);
                    }
                    else
                    {
                        m_cpu.CodeLoadRelative(Register.ECX, Register.EBX, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor);
                        m_cpu.CodeLoadRelative(Register.EAX, Register.EBX, TypeClass.DWord, nOffset, idxRegister, nIdxFactor);
                    }
                }
                else
                {
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))   // Normal write variable access
            {
                if (UseSSE(ctype.Class))
                {
                    m_SSE2Unit.CodeStoreRelative(TopOfStack.XMMRegister, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64)
                    {
                        // The atomic store takes the target address in a register, so EDI is
                        // reserved, loaded with the effective address and freed afterwards.
                        m_cpu.UseReg(Register.EDI);
                        m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EBX, nOffset, idxRegister, nIdxFactor);
                        m_cpu.CodeStoreRelativeAtomic64(Register.EDI);
                        m_cpu.FreeReg(Register.EDI);
                    }
                    else
                    {
                        // Low dword from EAX at nOffset, high dword from ECX at nOffset + 4.
                        m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, TypeClass.DWord, nOffset, idxRegister, nIdxFactor, false);
                        m_cpu.CodeStoreRelative(Register.ECX, Register.EBX, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor, false);
                    }
                }
                else
                {
                    m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))  // Set and Reset
            {
                // Set and Reset are conditional. The compare sets the zero flag from EAX, the
                // value being assigned, and a zero value jumps past the store so the target keeps
                // its old contents.
                string strSRCondEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                if (bVersionGreaterEqualV33020)
                    //StatusFlags should be set
                    m_cpu.CodeByteOp(Operator.CMP, TypeClass.Bool, Register.EAX, Register.EAX);
                else
                    // try to work around problem: BIMSR-63
                    m_cpu.CodeIntOp(Operator.CMP, TypeClass.DWord, Register.EAX, Register.EAX);

                GenerateJump(Condition.z, strSRCondEnd, false);
                // Set stores the value itself, so a non-zero condition is written unchanged. Reset
                // writes 0, loaded into the reserved EDX because EAX still holds the condition.
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
                else
                {
                    m_cpu.UseReg(Register.EDX);
                    m_cpu.CodeLoadConstant(0, Register.EDX);                 // work around 2 problem: BIMSR-63 
                    m_cpu.CodeStoreRelative(Register.EDX, Register.EBX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                    m_cpu.FreeReg(Register.EDX);
                }
                m_cpu.DefineLabel(strSRCondEnd);
            }
            else
            {
                DebugAssert(false, "AccessMode not defined!");
            }
            // Releases whatever HandleIndexPreLoad set up for the index, after every access mode
            // including the asserted fallthrough.
            HandleIndexPostLoad(indexinfo);
            return true;
        }

        /// <summary>
        /// Turns the access mode and bit number into an Access kind. It then generates the address
        /// of varexp into EAX and lets CodeBitAccess read or update the bit.
        /// </summary>
        public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
        {
            Access access = BitAccess(am, nBitNr);
            DebugAssert(access != Access.NONE, "Unknown bit access");
            // For writes, the value in EAX is copied to EDX first, because generating the address
            // below overwrites EAX and CodeBitAccess tests EDX.
            if (access != Access.Read)
            {
                m_cpu.UseReg(Register.EDX);
                m_cpu.CodeMove(Register.EDX, Register.EAX);        // First make a copy of bytevar
            }
            SetAccessMode(varexp, AccessModeFlags.Read | AccessModeFlags.AddressToStack);
            AdapterGenerate(varexp);
            CodeBitAccess(access, ((IType)ctype.DeRefType).Class, nBitNr);

            // Puts the written value back into EAX as the expression result and releases EDX.
            if (access != Access.Read)
            {
                m_cpu.CodeMove(Register.EAX, Register.EDX);
                m_cpu.FreeReg(Register.EDX);
            }
        }

        /// <summary>
        /// Accesses the target of a pointer expression. deref.Base is generated into EAX as the
        /// address, and the member lies at nOffset from it plus any index. Values to store must be
        /// saved before the base is generated, since that code overwrites EAX. Returns true on
        /// every path.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
        {
            Register idxRegister = Register.NONE;
            int nIdxFactor = 0;
            HandleIndexPreLoad(indexinfo, am, ctype, out idxRegister, out nIdxFactor);

            // bStatement skips the value restores after a store when the assignment is a whole
            // statement and nothing reads the value afterwards. Before V34300 the restores are
            // always emitted.
            bool bStatement = IsStatement() && bVersionGreaterEqualV34300; // valid for assignments not for sub expressions
            bool bNeedPushPop = false;

            // No reg needed for real
            if ((am.GetAccessMode(AccessModeFlags.Write) || am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset)) &&
                !m_cpu.IsRealWithFPU(ctype.Class) && !UseSSE(ctype.Class))
            {
                // For integer-register types the value to write is saved in EDX; FPU reals and SSE
                // types keep theirs outside the general registers.
                m_cpu.UseReg(Register.EDX);
                m_cpu.CodeMove(Register.EDX, Register.EAX);
                // From V33220, two-register writes also save the high dword in ECX into ESI. This
                // is done either by a push with a later pop (in the versions selected by
                // bVersion351080_OR351130) or by a direct move.
                if (bVersionGreaterEqualV33220 && am.GetAccessMode(AccessModeFlags.Write) && Use2Reg(ctype.Class))
                {
                    if (bVersion351080_OR351130)
                    {
                        m_cpu.CodePush(Register.ECX);
                        bNeedPushPop = true;
                    }
                    else
                    {
                        m_cpu.UseReg(Register.ESI);
                        m_cpu.CodeMove(Register.ESI, Register.ECX);
                    }
                }
            }

            // Generates the pointer; from here on EAX is the base address.
            AdapterGenerate(deref.Base);

            // The pushed high dword is popped into ESI only now, after the base code has run.
            if (bNeedPushPop)
            {
                m_cpu.UseReg(Register.ESI);
                m_cpu.CodePop(Register.ESI);
            }

            // Returns early once the address is in EAX; HandleIndexPostLoad is still called on
            // this path.
            if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.AddressToStack))
            {
                m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.EAX, nOffset, idxRegister, nIdxFactor);
                HandleIndexPostLoad(indexinfo);
                return true;
            }

            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (UseSSE(ctype.Class))
                {
                    TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                    m_SSE2Unit.CodeLoadRelative(TopOfStack.XMMRegister, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    // From V351100, with _bAtomicReadWrite64 on, the 64-bit value is read with one
                    // atomic load relative to the base in EAX.
                    if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64)
                    {
                        m_cpu.CodeLoadRelativeAtomic64(Register.EAX, nOffset, idxRegister, nIdxFactor);
                    }
                    else
                    {
                        // ECX (high dword) is loaded before EAX because EAX is also the base
                        // register. Loading the low dword first would replace the address before
                        // the second load.
                        m_cpu.CodeLoadRelative(Register.ECX, Register.EAX, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor);
                        m_cpu.CodeLoadRelative(Register.EAX, Register.EAX, TypeClass.DWord, nOffset, idxRegister, nIdxFactor);
                    }
                }
                else
                {
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (UseSSE(ctype.Class))
                {
                    m_SSE2Unit.CodeStoreRelative(TopOfStack.XMMRegister, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64)
                    {
                        // Atomic 64-bit write. EDI takes the target address and EAX and ECX are
                        // pushed. The saved halves in EDX and ESI are moved into EAX and ECX for
                        // the store, and both registers are popped back afterwards.
                        m_cpu.UseReg(Register.EDI);
                        m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EAX, nOffset, idxRegister, nIdxFactor);
                        m_cpu.CodePush(Register.EAX);
                        m_cpu.CodePush(Register.ECX);
                        m_cpu.CodeMove(Register.EAX, Register.EDX); // mov eax, edx
                        m_cpu.CodeMove(Register.ECX, Register.ESI); // mov ecx, esi
                        m_cpu.CodeStoreRelativeAtomic64(Register.EDI);
                        m_cpu.CodePop(Register.ECX);
                        m_cpu.CodePop(Register.EAX);
                        m_cpu.FreeReg(Register.EDI);
                    }
                    else
                    {
                        // The non-atomic write stores the saved low dword from EDX. The high dword
                        // comes from ESI when it was saved there (from V33220), otherwise from ECX
                        // as it stands.
                        m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, TypeClass.DWord, nOffset, idxRegister, nIdxFactor, false);
                        if (bVersionGreaterEqualV33220)
                            m_cpu.CodeStoreRelative(Register.ESI, Register.EAX, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor, false);
                        else
                            m_cpu.CodeStoreRelative(Register.ECX, Register.EAX, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor, false);
                    }
                }
                else
                {
                    m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
                // Releases the save registers. Unless bStatement, EAX and ECX get the stored value
                // back, so an enclosing expression sees the assigned value rather than the
                // pointer.
                if (!m_cpu.IsRealWithFPU(ctype.Class) && !UseSSE(ctype.Class))
                {
                    if (bVersionGreaterEqualV33220 && Use2Reg(ctype.Class))
                    {
                        if (!bStatement)
                            m_cpu.CodeMove(Register.ECX, Register.ESI); // restore the org. value
                        m_cpu.FreeReg(Register.ESI);
                    }
                    if (!bStatement)
                        m_cpu.CodeMove(Register.EAX, Register.EDX);     // restore the org. value
                    m_cpu.FreeReg(Register.EDX);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))  // Set and Reset
            {
                // Same conditional store as in GenerateInstanceAccess, but tested on EDX because
                // EAX now holds the base address. Reset writes 0 through ESI.
                string strSRCondEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                if (bVersionGreaterEqualV33020)
                    //StatusFlags should be set
                    m_cpu.CodeByteOp(Operator.CMP, TypeClass.Bool, Register.EDX, Register.EDX);
                else
                    // try to work around problem: BIMSR-63
                    m_cpu.CodeIntOp(Operator.CMP, TypeClass.DWord, Register.EDX, Register.EDX);

                GenerateJump(Condition.z, strSRCondEnd, false);
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
                else
                {
                    m_cpu.UseReg(Register.ESI);
                    m_cpu.CodeLoadConstant(0, Register.ESI);             // work around 2 problem: BIMSR-63 
                    m_cpu.CodeStoreRelative(Register.ESI, Register.EAX, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                    m_cpu.FreeReg(Register.ESI);
                }
                m_cpu.DefineLabel(strSRCondEnd);
                // Restores the value into EAX unless bStatement and frees EDX, matching the save
                // made before the base was generated.
                if (!m_cpu.IsRealWithFPU(ctype.Class))
                {
                    if (!bStatement)
                        m_cpu.CodeMove(Register.EAX, Register.EDX);     // restore the org. value
                    m_cpu.FreeReg(Register.EDX);
                }
            }
            else
            {
                DebugAssert(false, "AccessMode not defined!");
            }
            HandleIndexPostLoad(indexinfo);
            return true;
        }

        #endregion

        #region IVariableGenerator

        /// <summary>
        /// Accesses a variable at nOffset from the frame pointer EBP, or from ESP when the access
        /// mode carries SysMemBaseIsSP, with any scaled index from HandleIndexPreLoad. Two-register
        /// types use two dword moves here, with no atomic variant.
        /// </summary>
        public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            Register baseReg = Register.EBP;
            Register idxRegister = Register.NONE;
            int nIdxFactor = 0;
            HandleIndexPreLoad(indexinfo, am, ctype, out idxRegister, out nIdxFactor);

            if (am.GetAccessMode(AccessModeFlags.SysMemBaseIsSP))
                baseReg = Register.ESP; // replace the frame pointer with ESP value
            // AddressToStack is tested inside Read, so the effective address goes into EAX instead
            // of the value.
            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (am.GetAccessMode(AccessModeFlags.AddressToStack))
                {
                    m_cpu.CodeLoadRelativeAddress(Register.EAX, baseReg, nOffset, idxRegister, nIdxFactor);
                }
                else if (UseSSE(ctype.Class))
                {
                    TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                    m_SSE2Unit.CodeLoadRelative(TopOfStack.XMMRegister, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    // Low dword at nOffset into EAX, high dword at nOffset + 4 into ECX. The base
                    // register is not overwritten, so the order does not matter here.
                    m_cpu.CodeLoadRelative(Register.EAX, baseReg, TypeClass.DWord, nOffset, idxRegister, nIdxFactor);
                    m_cpu.CodeLoadRelative(Register.ECX, baseReg, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor);
                }
                else
                {
                    m_cpu.CodeLoadRelative(Register.EAX, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write)) // Normal write variable access
            {
                if (UseSSE(ctype.Class))
                {
                    m_SSE2Unit.CodeStoreRelative(TopOfStack.XMMRegister, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    m_cpu.CodeStoreRelative(Register.EAX, baseReg, TypeClass.DWord, nOffset, idxRegister, nIdxFactor, false);
                    m_cpu.CodeStoreRelative(Register.ECX, baseReg, TypeClass.DWord, nOffset + 4, idxRegister, nIdxFactor, false);
                }
                else
                {
                    m_cpu.CodeStoreRelative(Register.EAX, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset)) // Set and Reset
            {
                // Conditional store: a zero EAX jumps past it. Set writes EAX itself; Reset writes
                // 0 through EDX.
                string strSRCondEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                if (bVersionGreaterEqualV33020)
                //StatusFlags should be set
                m_cpu.CodeByteOp(Operator.CMP, TypeClass.Bool, Register.EAX, Register.EAX);
                else
                    // try to work around problem: BIMSR-63
                    m_cpu.CodeIntOp(Operator.CMP, TypeClass.DWord, Register.EAX, Register.EAX);

                GenerateJump(Condition.z, strSRCondEnd, false);
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    m_cpu.CodeStoreRelative(Register.EAX, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                }
                else
                {
                    m_cpu.UseReg(Register.EDX);
                    m_cpu.CodeLoadConstant(0, Register.EDX);             // work around 2 problem: BIMSR-63 
                    m_cpu.CodeStoreRelative(Register.EDX, baseReg, ctype.Class, nOffset, idxRegister, nIdxFactor, IsStatement());
                    m_cpu.FreeReg(Register.EDX);
                }
                m_cpu.DefineLabel(strSRCondEnd);
            }
            else
            {
                DebugAssert(false, "Unknwon access mode");
            }
            HandleIndexPostLoad(indexinfo);
        }

        /// <summary>
        /// Forwards to GenerateVarAbsolut with no variable and no index info. The atomic 64-bit
        /// paths there need a variable, so they are never taken from here.
        /// </summary>
        public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
        }

        /// <summary>
        /// Accesses memory at the absolute address nAddress in area iArea, with an optional scaled
        /// index. Two-register types may use an atomic 64-bit access, chosen per variable.
        /// </summary>
        public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            Register idxRegister = Register.NONE;
            int nIdxFactor = 0;
            HandleIndexPreLoad(indexinfo, am, ctype, out idxRegister, out nIdxFactor);

            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (am.GetAccessMode(AccessModeFlags.AddressToStack))
                {
                    m_cpu.CodeLoadAbsoluteAddress(nAddress, iArea, Register.EAX, idxRegister, nIdxFactor);
                }
                else if (UseSSE(ctype.Class))
                {
                    TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
                    m_SSE2Unit.CodeLoadAbsolute(nAddress, iArea, ctype.Class, TopOfStack.XMMRegister, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    bool bIsLoaded = false;

                    // The atomic load needs a variable and version V35700 or later. Because &&
                    // binds tighter than ||, either of two conditions is enough: V351100 with
                    // _bAtomicReadWrite64 on a non-constant variable, or the "atomic-read-write"
                    // attribute alone. A constant with that attribute therefore still loads
                    // atomically.
                    if (varexp != null && bVersionGreaterEqualV35700)
                    {
                        IVariable var = varexp.GetVariable(Scope);
                        if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64 && !var.GetFlag(VarFlag.Constant)
                            || var.HasAttribute("atomic-read-write"))
                        {
                            bIsLoaded = true;
                            m_cpu.CodeLoadAbsoluteAtomic64(nAddress, iArea, idxRegister, nIdxFactor);
                        }
                    }

                    // Fallback: two dword loads, the low one at nAddress into EAX and the high one
                    // at nAddress + 4 into ECX.
                    if (!bIsLoaded)
                    {
                        m_cpu.CodeLoadAbsolute(nAddress, iArea, TypeClass.DWord, Register.EAX, idxRegister, nIdxFactor);
                        m_cpu.CodeLoadAbsolute(nAddress + 4, iArea, TypeClass.DWord, Register.ECX, idxRegister, nIdxFactor);
                    }
                }
                else
                {
                    m_cpu.CodeLoadAbsolute(nAddress, iArea, ctype.Class, Register.EAX, idxRegister, nIdxFactor);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write)) // Normal write variable access
            {
                if (UseSSE(ctype.Class))
                {
                    m_SSE2Unit.CodeStoreAbsolute(nAddress, iArea, ctype.Class, TopOfStack.XMMRegister, idxRegister, nIdxFactor);
                }
                else if (Use2Reg(ctype.Class))
                {
                    bool bIsLoaded = false;

                    // Same choice for stores as for loads, except that the constant flag is not
                    // checked here.
                    if (varexp != null && bVersionGreaterEqualV35700)
                    {
                        IVariable var = varexp.GetVariable(Scope);
                        if (bVersionGreaterEqualV351100 && _bAtomicReadWrite64
                            || var.HasAttribute("atomic-read-write"))
                        {
                            bIsLoaded = true;
                            m_cpu.CodeStoreAbsoluteAtomic64(nAddress, iArea, idxRegister, nIdxFactor, IsStatement());
                        }
                    }

                    if (!bIsLoaded)
                    {
                        m_cpu.CodeStoreAbsolute(nAddress, iArea, TypeClass.DWord, Register.EAX, idxRegister, nIdxFactor, false);
                        m_cpu.CodeStoreAbsolute(nAddress + 4, iArea, TypeClass.DWord, Register.ECX, idxRegister, nIdxFactor, false);
                    }
                }
                else
                {
                    m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EAX, idxRegister, nIdxFactor, IsStatement());
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset)) // Set and Reset
            {
                // Conditional store as in the other generators: a zero EAX skips it, Set writes
                // EAX, and Reset writes 0 through EDX.
                string strSRCondEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                if (bVersionGreaterEqualV33020)
                    //StatusFlags should be set
                    m_cpu.CodeByteOp(Operator.CMP, TypeClass.Bool, Register.EAX, Register.EAX);
                else
                    // try to work around problem: BIMSR-63
                    m_cpu.CodeIntOp(Operator.CMP, TypeClass.DWord, Register.EAX, Register.EAX);

                GenerateJump(Condition.z, strSRCondEnd, false);
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EAX, idxRegister, nIdxFactor, IsStatement());
                }
                else
                {
                    m_cpu.UseReg(Register.EDX);
                    m_cpu.CodeLoadConstant(0, Register.EDX);             // work around 2 problem: BIMSR-63 
                    m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EDX, idxRegister, nIdxFactor, IsStatement());
                    m_cpu.FreeReg(Register.EDX);
                }
                m_cpu.DefineLabel(strSRCondEnd);
            }
            else
            {
                DebugAssert(false, "AccessMode not defined!");
            }
            HandleIndexPostLoad(indexinfo);
        }

        #endregion
    }
}
