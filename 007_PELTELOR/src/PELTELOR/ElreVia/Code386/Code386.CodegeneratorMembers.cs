/*
 * Chooses the runtime helper function, if any, that a type conversion on the 32-bit x86 target
 * must call, and implements a few simple code generator and disassembler interface members.
 * NeedsExternalFunctionCall picks the helper from the source and target type classes, whether an
 * FPU or SSE2 is present, and several runtime version flags. AdapterGenerate wraps each
 * Adapter.Generate call in a push/pop of an Attributes frame and reads back the XMM register that
 * generation left in TopOfStack. FreeLeftOverRegister hands such a register back to the SSE2 unit
 * when the caller does not use it. Disassembly is forwarded to Codex86_32Disassembler.
 */
namespace PELTELOR.ElreVia.Code386
{
    using System;
    using System.Collections;
    using System.IO;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;

    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6,
        ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
        IDisassembler3, IDisassembler2, IDisassembler
    {
        /// <summary>
        /// A frame for one Adapter.Generate call that holds whether the expression is generated as
        /// a statement and which XMM register holds its result; unset members keep their defaults
        /// of false and null.
        /// </summary>
        private class Attributes
        {
            bool m_bIsStatement;
            XMMRegister m_XMMRegister;
            public Attributes()
            {
            }
            /// <summary>
            /// Sets only the statement flag; the XMM register starts as null until generation
            /// assigns it.
            /// </summary>
            public Attributes(bool bIsStatement)
            {
                m_bIsStatement = bIsStatement;
            }
            public Attributes(XMMRegister reg)
            {
                m_XMMRegister = reg;
            }
            public bool IsStatement
            {
                get { return m_bIsStatement; }
                set { m_bIsStatement = value; }
            }
            public XMMRegister XMMRegister
            {
                get { return m_XMMRegister; }
                set { m_XMMRegister = value; }
            }
        }
        /// <summary>
        /// Starts true; REAL/LREAL conversions in NeedsExternalFunctionCall need a helper only when
        /// both this and bSSE2 are false.
        /// </summary>
        private bool m_bFPU = true;
        private int m_nBPLength = 5;
        /// <summary>
        /// Non-generic Stack, so entries come back as object and must be cast when read.
        /// </summary>
        private Stack m_AttributStack = new Stack();

        #region ICodegenerator methods

        /// <summary>
        /// Returns true when the conversion must call a helper, with its name in stFunctionName and
        /// the type class the helper also needs in tcWithType (None if it needs none); false means
        /// the conversion is generated inline.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;
            // && binds tighter than ||, so this means "same class, or both reals the FPU handles".
            // The ref arguments are left untouched on this path, so the caller keeps whatever it
            // passed in.
            if (tcFrom == tcTo || m_cpu.IsRealWithFPU(tcFrom) && m_cpu.IsRealWithFPU(tcTo))
                return false;

            // Reset here so that every later false return reports an empty name and
            // TypeClass.None.
            stFunctionName = String.Empty;
            tcWithType = TypeClass.None;

            switch (tcFrom)
            {
                // A STRING source always needs a helper. REAL, LREAL and WSTRING targets have
                // dedicated helpers with no extra type. The 64-bit targets LWORD, LINT, ULINT and
                // LTIME use the any64 helper, and any other target uses the any32 helper; in both
                // cases the target class goes into tcWithType.
                case TypeClass.String:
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
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            break;
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any32;
                            break;
                    }
                    return true;

                // Same scheme as the STRING source, with the WSTRING helpers and STRING as the
                // dedicated string target.
                case TypeClass.WString:
                    switch (tcTo)
                    {
                        case TypeClass.Real:
                            stFunctionName = CGConstants.wstring_to_real32;
                            break;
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
                            break;
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any32;
                            break;
                    }
                    return true;

                // Non-string sources are tried in order: string targets, then REAL and LREAL
                // sources, then REAL and LREAL targets, then 64-bit sources to TimeOfDay. Anything
                // left returns false.
                default:
                    switch (tcTo)
                    {
                        case TypeClass.String:
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    // The condition on the next line reduces to
                                    // bVersionGreaterEqualV35000 || bVersionGreaterEqualV34570. So
                                    // V3200 plus V34570 selects new_real32_to_string even without
                                    // V35000, and V3200 alone selects real32_to_string. Below
                                    // V3200 the REAL goes to the 64-bit helper while tcWithType
                                    // still says Real.
                                    if (bVersionGreaterEqualV3200)
                                    {
                                        tcWithType = tcFrom;
                                        if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                            stFunctionName = CGConstants.new_real32_to_string;
                                        else
                                            stFunctionName = CGConstants.real32_to_string;
                                    }
                                    else
                                    {
                                        tcWithType = tcFrom;
                                        stFunctionName = CGConstants.real64_to_string;
                                    }
                                    break;

                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_string;
                                    break;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_string;
                                    break;
                                // 32-bit integers and any other non-real source use
                                // any32_to_string with the source class in tcWithType.
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_string;
                                    break;
                            }
                            return true;

                        // Mirrors the STRING branch above with the WSTRING helpers, including the
                        // same version choice for REAL.
                        case TypeClass.WString:
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    if (bVersionGreaterEqualV3200)
                                    {
                                        tcWithType = tcFrom;
                                        if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                            stFunctionName = CGConstants.new_real32_to_wstring;
                                        else
                                            stFunctionName = CGConstants.real32_to_wstring;
                                    }
                                    else
                                    {
                                        tcWithType = tcFrom;
                                        stFunctionName = CGConstants.real64_to_wstring;
                                    }
                                    break;

                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    break;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    break;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    break;
                            }
                            return true;

                        default:

                            // REAL to a non-string target: the 64-bit targets use real32_to_any64,
                            // LREAL depends on the hardware, and every other target uses
                            // real32_to_any32 with the target class.
                            if (tcFrom == TypeClass.Real)
                            {
                                switch (tcTo)
                                {
                                    case TypeClass.LWord:
                                    case TypeClass.LInt:
                                    case TypeClass.ULInt:
                                    case TypeClass.LTime:
                                        // LTIME is reported to the helper as LWord, while the
                                        // other three 64-bit classes are passed as they are.
                                        if (tcTo == TypeClass.LTime)
                                            tcWithType = TypeClass.LWord;
                                        else
                                            tcWithType = tcTo;
                                        stFunctionName = CGConstants.real32_to_any64;
                                        return true;
                                    case TypeClass.LReal:
                                        // Widening to LREAL is inline when either an FPU or SSE2
                                        // is available; the helper is used only when neither is.
                                        if (!m_bFPU && !bSSE2)
                                        {
                                            stFunctionName = CGConstants.real32_to_real64;
                                            return true;
                                        }
                                        return false;
                                    default:
                                        tcWithType = tcTo;
                                        stFunctionName = CGConstants.real32_to_any32;
                                        return true;
                                }
                            }
                            // LREAL source mirrors the REAL source, with the real64 helpers and
                            // REAL as the hardware-dependent target.
                            if (tcFrom == TypeClass.LReal)
                            {
                                switch (tcTo)
                                {
                                    case TypeClass.LWord:
                                    case TypeClass.LInt:
                                    case TypeClass.ULInt:
                                    case TypeClass.LTime:
                                        if (tcTo == TypeClass.LTime)
                                            tcWithType = TypeClass.LWord;
                                        else
                                            tcWithType = tcTo;
                                        stFunctionName = CGConstants.real64_to_any64;
                                        return true;
                                    case TypeClass.Real:
                                        if (!m_bFPU && !bSSE2)
                                        {
                                            stFunctionName = CGConstants.real64_to_real32;
                                            return true;
                                        }
                                        return false;
                                    default:
                                        tcWithType = tcTo;
                                        stFunctionName = CGConstants.real64_to_any32;
                                        return true;
                                }
                            }

                            // Integer to REAL: 64-bit sources always call any64_to_real32, with
                            // LTIME reported as LWord.
                            if (tcTo == TypeClass.Real)
                            {
                                if (tcFrom == TypeClass.LWord || tcFrom == TypeClass.LInt || tcFrom == TypeClass.ULInt || tcFrom == TypeClass.LTime)
                                {
                                    if (tcFrom == TypeClass.LTime)
                                        tcWithType = TypeClass.LWord;
                                    else
                                        tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_real32;
                                    return true;
                                }
                                // With SSE2, signed 32-bit sources return false and are converted
                                // inline, while unsigned ones call any32_to_real32. Without SSE2
                                // the helper is used only below V34400; otherwise control falls
                                // through to the final checks, which return false for these 32-bit
                                // sources.
                                if (m_bSSE2)
                                {
                                    bool bIsSigned = Adapter.IsSigned(tcFrom);
                                    if (bIsSigned)
                                        return false;

                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real32;
                                    return true;
                                }
                                else if (!bVersionGreaterEqualV34400)
                                {
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real32;
                                    return true;
                                }
                            }
                            else if (tcTo == TypeClass.LReal)
                            {
                                // Same rules as the REAL target, using any64_to_real64 and
                                // any32_to_real64.
                                if (tcFrom == TypeClass.LWord || tcFrom == TypeClass.LInt || tcFrom == TypeClass.ULInt || tcFrom == TypeClass.LTime)
                                {
                                    if (tcFrom == TypeClass.LTime)
                                        tcWithType = TypeClass.LWord;
                                    else
                                        tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_real64;
                                    return true;
                                }
                                if (m_bSSE2)
                                {
                                    bool bIsSigned = Adapter.IsSigned(tcFrom);
                                    if (bIsSigned)
                                        return false;

                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real64;
                                    return true;
                                }
                                else if (!bVersionGreaterEqualV34400)
                                {
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_real64;
                                    return true;
                                }
                            }

                            // The one remaining helper case: a 64-bit integer or LTIME converted
                            // to TimeOfDay uses int64_to_any32 with TimeOfDay in tcWithType.
                            if (tcFrom == TypeClass.LWord || tcFrom == TypeClass.LInt || tcFrom == TypeClass.ULInt || tcFrom == TypeClass.LTime)
                            {
                                if (tcTo == TypeClass.TimeOfDay)
                                {
                                    tcWithType = tcTo;
                                    stFunctionName = CGConstants.int64_to_any32;
                                    return true;
                                }
                            }

                            // Every pair not matched above, for example integer to integer, is
                            // converted inline.
                            return false;
                    }
            }
        }
        #endregion 

        /// <summary>
        /// A fresh empty array on each get, so no helper is forced into the link.
        /// </summary>
        public string[] FunctionsToLinkAlways
        {
            get { return new string[] {}; }
        }
        public void Initialize(bool firstCall)
        {
        }
        public bool SupportSetNextStatement
        {
            get { return true; }
        }
        /// <summary>
        /// Returns 4.
        /// </summary>
        public int RegisterSize
        {
            get { return 4; }
        }


        #region Disassembler support
        /// <summary>
        /// default(ICompileContext12) is null for an interface type, so this overload disassembles
        /// without a compile context; the code bytes are read from the stream that GetCode returns.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            Stream istream = code.GetCode();
            return Codex86_32Disassembler.DisassembleCodeBuffer(default(ICompileContext12), istream, bplist, cpou, textwriter);
        }
        /// <summary>
        /// Same as the overload above, but passes the caller's compile context through to the
        /// disassembler.
        /// </summary>
        public bool DisassembleCode(ICompileContext12 comcon, ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            Stream istream = code.GetCode();
            return Codex86_32Disassembler.DisassembleCodeBuffer(comcon, istream, bplist, cpou, textwriter);
        }
        #endregion Disassembler support

        #region FPU support
        public bool FPUSupport
        {
            get { return FPU; }
        }
        #endregion

        #region ICodeAdapter helper methods
        /// <summary>
        /// Pushes a frame only when SSE2 is on, so only then is a result register read back.
        /// Without SSE2 it returns null, which FreeLeftOverRegister ignores. The register is read
        /// before PopAttributes, while the frame from this call is still on top.
        /// </summary>
        private XMMRegister AdapterGenerate(IExprement expr)
        {
            XMMRegister register = null;
            if (m_bSSE2)
            {
                PushAttributes();
                Adapter.Generate(expr);
                register = TopOfStack.XMMRegister;
                PopAttributes();
            }
            else
                Adapter.Generate(expr);
            return register;
        }
        /// <summary>
        /// Unlike the overload above, it always pushes a frame carrying the statement flag and
        /// returns whatever register the frame holds, whether or not SSE2 is on.
        /// </summary>
        private XMMRegister AdapterGenerate(IExprement expr, bool bIsStatement)
        {
            PushAttributes(bIsStatement);
            Adapter.Generate(expr);
            XMMRegister result = TopOfStack.XMMRegister;
            PopAttributes();
            return result;
        }
        /// <summary>
        /// Null, the usual result without SSE2, is ignored. A non-null register is asserted to come
        /// from SSE2 code and is released to m_SSE2Unit, so an unused expression result does not
        /// keep an XMM register allocated.
        /// </summary>
        private void FreeLeftOverRegister(XMMRegister reg)
        {
            if (reg != null)
            {
                DebugAssert(bSSE2, "Invalid SSE usage");
                m_SSE2Unit.FreeRegister(reg);
            }
        }

        /// <summary>
        /// Short-circuits: if the version flag is false or the adapter is not an ICodeAdapter6, it
        /// returns false without asking the adapter.
        /// </summary>
        private bool GenerateExceptionInfo(ISignature signToCall)
        {
            return bVersionGreaterEqualV35600 && m_codeadapter is ICodeAdapter6 && ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
        }
        #endregion ICodeAdapter helper methods

        #region ICodegenerator3 region
        /// <summary>
        /// bMisaligned is dropped; the call goes to the five-argument overload, so misaligned and
        /// aligned accesses are generated the same way.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }
        /// <summary>
        /// Also drops bMisaligned and forwards to the five-argument Generate overload.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return Generate(deref, nOffset, indexinfo, ctype, am);
        }
        #endregion

        #region ICodegenerator4 region
        /// <summary>
        /// Returns false for every type class and direction, so no access is routed through an
        /// atomic helper call.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }
        #endregion
    }
}
