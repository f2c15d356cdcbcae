/*
 * Configures and drives a 32-bit x86 code generator. Setup reads the target settings and caches
 * compiler-version flags, and those flags decide which settings take effect. Initialize stores the
 * code adapter and scope and creates the CPU386 emitter. Generate then runs one POU through
 * prolog, the adapter's walk of the parse tree and epilog, and finally hands the collected code to
 * CompiledCode. Statement and expression generation share a stack of Attributes that must be empty
 * again after each POU, and FPU and SSE2 register state is checked around each statement.
 * Initialize reads m_bWindowsStackAllocation and a version flag that Setup fills, so calling it
 * before Setup builds the CPU with the default false values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Code386
{
    /// <summary>
    /// Hauptklasse des 386-Codegenerators
    /// 
    /// Die Klasse Code386 definiert die öffentliche Schnittstelle des Codegenerators.
    /// </summary>
    /// <remarks>
    /// Diese Klasse ist Plugin-fähig.
    /// 
    /// Diese Klasse repräsentiert die Hauptklasse des Codegenerators. Sie implementiert die Schnittstelle
    /// ICodegenerator, die die Methoden definiert, die vom Host-Projekt aus benutzt werden.
    /// </remarks>
    [TypeGuid("{C746DD9C-011F-4ab9-A555-EB14C69F50CF}")]
    public partial class Code386 : ICodegenerator8, IDisassembler3, IDisassembler2
    {
        /// <summary>
        /// Set by Initialize; Generate passes the POU parse tree and each expression statement's
        /// expression to it.
        /// </summary>
        private ICodeAdapter m_codeadapter;
        private IScope m_scope;
        /// <summary>
        /// Reset to 0 at the start of every Generate(ICompiledPOU), so scratch space is counted per
        /// POU.
        /// </summary>
        private int m_nScratchOffset;
        /// <summary>
        /// Created fresh for each POU and handed to both the compiled POU and m_cpu, so all three
        /// refer to the same code object during generation.
        /// </summary>
        private CompiledCode m_code;
        /// <summary>
        /// Created in Initialize with the Windows stack allocation flag as it stands at that
        /// moment.
        /// </summary>
        private CPU386 m_cpu;
        private string m_stExitLabel;
        private string m_stContinueLabel;
        /// <summary>
        /// When Setup turns this on, it also clears m_bFPU and creates m_SSE2Unit, so SSE2 replaces
        /// x87 code.
        /// </summary>
        private bool m_bSSE2 = false;
        private SSE2Unit m_SSE2Unit;
        private bool m_bCDECL = false;
        /// <summary>
        /// True only when the StackAlignment setting is exactly 16 and the compiler version is at
        /// least 3.5.11.0.
        /// </summary>
        private bool m_b16ByteStackAlignment = false;
        private bool m_bWindowsStackAllocation = false;
        private bool m_bGenerateBreakpointMarkAfterExternalCall = false;
        /// <summary>
        /// Can come from the LTick target setting or be forced on later in Initialize by an LTICK
        /// define in the scope.
        /// </summary>
        private bool m_bLTick = false;
        private bool m_bMemcopyBytewise = false;
        private bool m_bDisassemble = false;

        /// <summary>
        /// Read in Setup without any version check, unlike most other settings.
        /// </summary>
        private bool _bAtomicReadWrite64 = false;
        private bool _bVersionGreaterEqualV3200 = false;
        private bool _bVersionGreaterEqualV3202 = false;
        private bool _bVersionGreaterEqualV3211 = false;
        private bool _bVersionGreaterEqualV33020 = false;
        private bool _bVersionGreaterEqualV33220 = false;
        private bool _bVersionGreaterEqualV33270 = false;
        private bool _bVersionGreaterEqualV34000 = false;
        private bool _bVersionGreaterEqualV34100 = false;
        private bool _bVersionGreaterEqualV34200 = false;
        private bool _bVersionGreaterEqualV34300 = false;
        private bool _bVersionGreaterEqualV34400 = false;
        private bool _bVersionGreaterEqualV34420 = false;
        private bool _bVersionGreaterEqualV34500 = false;
        private bool _bVersionGreaterEqualV34570 = false;
        private bool _bVersionGreaterEqualV35000 = false;
        private bool _bVersionGreaterEqualV35100 = false;
        private bool _bVersionGreaterEqualV35200 = false;
        private bool _bVersionGreaterEqualV35300 = false;
        private bool _bVersionGreaterEqualV35340 = false;
        private bool _bVersionGreaterEqualV35500 = false;
        private bool _bVersionGreaterEqualV35600 = false;
        private bool _bVersionGreaterEqualV35620 = false;
        private bool _bVersionGreaterEqualV35700 = false;
        private bool _bVersionGreaterEqualV35800 = false;
        private bool _bVersionGreaterEqualV35910 = false;
        private bool _bVersionGreaterEqualV35960 = false;
        private bool _bVersionGreaterEqualV351000 = false;
        private bool _bVersionGreaterEqualV351010 = false;
        private bool _bVersionGreaterEqualV351080 = false;
        private bool _bVersionGreaterEqualV351100 = false;
        private bool _bVersionGreaterEqualV351130 = false;

        public CPU386 CPU
        {
            get { return m_cpu; }
        }

        /// <summary>
        /// Setup sets this false whenever SSE2 is enabled, so after such a Setup FPU and bSSE2 are
        /// not both true.
        /// </summary>
        public bool FPU
        {
            get { return m_bFPU; }
        }

        public bool bSSE2
        {
            get { return m_bSSE2; }
        }

        public bool Align16
        {
            get { return m_b16ByteStackAlignment; }
        }

        public bool MemcopyBytewise
        {
            get { return m_bMemcopyBytewise; }
        }

        public ICodeAdapter Adapter
        {
            get { return m_codeadapter; }
        }

        /// <summary>
        /// Returns null when the adapter does not implement ICodeAdapter5, because of the as cast.
        /// </summary>
        ICodeAdapter5 Adapter5
        {
            get { return m_codeadapter as ICodeAdapter5; }
        }

        IScope Scope
        {
            get { return m_scope; }
        }

        int ScratchOffset
        {
            get { return m_nScratchOffset; }
            set { m_nScratchOffset = value; }
        }

        /// <summary>
        /// Answers only the CDECL-support query; every other property is reported as unsupported.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            if (cgpProperty == CodegeneratorProperties.Code_supports_CDECL_call)
                return m_bCDECL;

            return false;
        }

        /// <summary>
        /// A null settings object returns at once and leaves all flags as they were. Otherwise the
        /// version flags are refreshed partway through, and only settings read after that point
        /// depend on them.
        /// </summary>
        public void Setup(ITargetSettings targetSettings)
        {
            if (targetSettings == null)
                return;

            m_bFPU = LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings);
            m_nBPLength = LocalTargetSettings.BreakpointSize.GetIntValue(targetSettings);
            // Breakpoint length is clamped to 0..5; a setting of 7 becomes 5 and a setting of -1
            // becomes 0.
            if (m_nBPLength > 5)
                m_nBPLength = 5;
            if (m_nBPLength < 0)
                m_nBPLength = 0;
            m_bWindowsStackAllocation = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
            m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
            m_bLTick = LocalTargetSettings.LTick.GetBoolValue(targetSettings);

            // Must run before the gated blocks below, because they read the properties this fills;
            // otherwise every gate would see the previous or default values.
            UpdateCompilerVersions();

            if (bVersionGreaterEqualV351010 || (bVersionGreaterEqualV35960 && !bVersionGreaterEqualV351000))
            {
                m_bMemcopyBytewise = LocalTargetSettings.MemcopyBytewise.GetBoolValue(targetSettings);
            }

            if (bVersionGreaterEqualV35100)
            {
                // Comparison is case-insensitive through ToUpperInvariant, so "cdecl" and "Cdecl"
                // also enable CDECL; any other value leaves it false.
                m_bCDECL = (LocalTargetSettings.CCallingConvention.GetStringValue(targetSettings).ToUpperInvariant() == "CDECL");
            }

            if (bVersionGreaterEqualV35200)
            {
                m_bSSE2 = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);

                // With SSE2 the x87 FPU path is switched off and the SSE2 unit is created here, so
                // m_SSE2Unit exists only when m_bSSE2 is true.
                if (m_bSSE2)
                {
                    m_bFPU = false;
                    m_SSE2Unit = new SSE2Unit(this);
                }
            }

            if (bVersionGreaterEqualV351100)
            {
                int iStackAlignment = LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);
                // Only the value 16 turns alignment on; 8 or 32 both leave it false.
                m_b16ByteStackAlignment = (iStackAlignment == 16);
            }

            _bAtomicReadWrite64 = LocalTargetSettings.AtomicReadWrite64.GetBoolValue(targetSettings);
        }

        /// <summary>
        /// Queries the global compiler version manager once per flag so later checks are plain
        /// field reads; each flag is a "greater or equal" test against one four-part version.
        /// </summary>
        private void UpdateCompilerVersions()
        {
            _bVersionGreaterEqualV3200 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0);
            _bVersionGreaterEqualV3202 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 2);
            _bVersionGreaterEqualV3211 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1);
            _bVersionGreaterEqualV33020 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20);
            _bVersionGreaterEqualV33220 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 20);
            _bVersionGreaterEqualV33270 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 70);
            _bVersionGreaterEqualV34000 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
            _bVersionGreaterEqualV34100 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);
            _bVersionGreaterEqualV34200 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0);
            _bVersionGreaterEqualV34300 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0);
            _bVersionGreaterEqualV34400 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0);
            _bVersionGreaterEqualV34420 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20);
            _bVersionGreaterEqualV34500 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0);
            _bVersionGreaterEqualV34570 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
            _bVersionGreaterEqualV35000 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            _bVersionGreaterEqualV35100 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
            _bVersionGreaterEqualV35200 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
            _bVersionGreaterEqualV35300 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0);
            _bVersionGreaterEqualV35340 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40);
            _bVersionGreaterEqualV35500 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
            _bVersionGreaterEqualV35600 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
            _bVersionGreaterEqualV35620 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20);
            _bVersionGreaterEqualV35700 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
            _bVersionGreaterEqualV35800 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
            _bVersionGreaterEqualV35910 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 10);
            _bVersionGreaterEqualV35960 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 60);
            _bVersionGreaterEqualV351000 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
            _bVersionGreaterEqualV351010 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10);
            _bVersionGreaterEqualV351080 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 80);
            _bVersionGreaterEqualV351100 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
            _bVersionGreaterEqualV351130 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 30);
        }

        /// <summary>
        /// Stores adapter and scope and builds the CPU emitter, so it has to run before any
        /// Generate call that uses m_cpu or Adapter.
        /// </summary>
        public void Initialize(ICodeAdapter codeadapter, IScope scope)
        {
            m_codeadapter = codeadapter;
            m_scope = scope;
            m_cpu = new CPU386(this, Adapter, m_bWindowsStackAllocation);

            // The LTICK define can only turn LTick on; if the setting already enabled it, a
            // missing define does not turn it off.
            if (_bVersionGreaterEqualV35620 && scope.IsDefined("LTICK"))
                m_bLTick = true;
        }

        public bool GenerateDisassembleCode
        {
            get
            {
                return m_bDisassemble;
            }
            set
            {
                m_bDisassemble = value;
            }
        }

        public bool bVersionGreaterEqualV3200
        {
            get { return _bVersionGreaterEqualV3200; }
        }

        public bool bVersionGreaterEqualV3202
        {
            get { return _bVersionGreaterEqualV3202; }
        }

        public bool bVersionGreaterEqualV3211
        {
            get { return _bVersionGreaterEqualV3211; }
        }

        public bool bVersionGreaterEqualV33020
        {
            get { return _bVersionGreaterEqualV33020; }
        }

        public bool bVersionGreaterEqualV33220
        {
            get { return _bVersionGreaterEqualV33220; }
        }

        public bool bVersionGreaterEqualV33270
        {
            get { return _bVersionGreaterEqualV33270; }
        }

        public bool bVersionGreaterEqualV34000
        {
            get { return _bVersionGreaterEqualV34000; }
        }

        public bool bVersionGreaterEqualV34100
        {
            get { return _bVersionGreaterEqualV34100; }
        }

        public bool bVersionGreaterEqualV34200
        {
            get { return _bVersionGreaterEqualV34200; }
        }

        public bool bVersionGreaterEqualV34300
        {
            get { return _bVersionGreaterEqualV34300; }
        }

        public bool bVersionGreaterEqualV34400
        {
            get { return _bVersionGreaterEqualV34400; }
        }

        public bool bVersionGreaterEqualV34420
        {
            get { return _bVersionGreaterEqualV34420; }
        }

        public bool bVersionGreaterEqualV34500
        {
            get { return _bVersionGreaterEqualV34500; }
        }

        public bool bVersionGreaterEqualV34570
        {
            get { return _bVersionGreaterEqualV34570; }
        }

        public bool bVersionGreaterEqualV35000
        {
            get { return _bVersionGreaterEqualV35000; }
        }

        public bool bVersionGreaterEqualV35100
        {
            get { return _bVersionGreaterEqualV35100; }
        }

        public bool bVersionGreaterEqualV35200
        {
            get { return _bVersionGreaterEqualV35200; }
        }

        public bool bVersionGreaterEqualV35300
        {
            get { return _bVersionGreaterEqualV35300; }
        }

        public bool bVersionGreaterEqualV35340
        {
            get { return _bVersionGreaterEqualV35340; }
        }

        public bool bVersionGreaterEqualV35500
        {
            get { return _bVersionGreaterEqualV35500; }
        }

        public bool bVersionGreaterEqualV35600
        {
            get { return _bVersionGreaterEqualV35600; }
        }

        public bool bVersionGreaterEqualV35700
        {
            get { return _bVersionGreaterEqualV35700; }
        }

        public bool bVersionGreaterEqualV35800
        {
            get { return _bVersionGreaterEqualV35800; }
        }

        public bool bVersionGreaterEqualV35910
        {
            get { return _bVersionGreaterEqualV35910; }
        }

        public bool bVersionGreaterEqualV35960
        {
            get { return _bVersionGreaterEqualV35960; }
        }

        public bool bVersionGreaterEqualV351000
        {
            get { return _bVersionGreaterEqualV351000; }
        }

        public bool bVersionGreaterEqualV351010
        {
            get { return _bVersionGreaterEqualV351010; }
        }

        public bool bVersion351080_OR351130
        {
            get { return (_bVersionGreaterEqualV351080 && !_bVersionGreaterEqualV351100) || _bVersionGreaterEqualV351130; }
        }

        public bool bVersionGreaterEqualV351100
        {
            get { return _bVersionGreaterEqualV351100; }
        }

        public bool bVersionGreaterEqualV351130
        {
            get { return _bVersionGreaterEqualV351130; }
        }

        public void StartGeneration()
        {
        }

        public void EndGeneration()
        {
        }

        /// <summary>
        /// The 386 target is little-endian, so no byte swapping is requested.
        /// </summary>
        public bool MotorolaByteOrder
        {
            get { return false; }
        }

        /// <summary>
        /// Each push must be matched by PopAttributes; Generate(ICompiledPOU) asserts the stack is
        /// empty after the POU, so an unmatched push shows up there.
        /// </summary>
        void PushAttributes()
        {
            m_AttributStack.Push(new Attributes());
        }

        void PushAttributes(bool bIsStatement)
        {
            m_AttributStack.Push(new Attributes(bIsStatement));
        }

        void PushAttributes(XMMRegister reg)
        {
            m_AttributStack.Push(new Attributes(reg));
        }

        void PopAttributes()
        {
            m_AttributStack.Pop();
        }

        /// <summary>
        /// Returns null on an empty stack instead of throwing, so callers must handle null.
        /// </summary>
        Attributes TopOfStack
        {
            get
            {
                if (m_AttributStack.Count == 0)
                    return null;
                return m_AttributStack.Peek() as Attributes;
            }
        }

        /// <summary>
        /// An empty stack counts as "not a statement"; otherwise the flag of the innermost
        /// Attributes decides.
        /// </summary>
        bool IsStatement()
        {
            if (m_AttributStack.Count == 0)
                return false;
            else
                return (m_AttributStack.Peek() as Attributes).IsStatement;
        }

        string DefineLabel(string stLabel)
        {
            return m_cpu.DefineLabel(stLabel);
        }

        string UseLabel(string stLabel)
        {
            return m_cpu.UseLabel(stLabel);
        }

        public void DebugAssert(bool bAssert, string stMessage)
        {
            m_cpu.DebugAssert(bAssert, stMessage);
        }

        int AppendComment(string stComment)
        {
            return m_cpu.AppendComment(stComment);
        }

        /// <summary>
        /// Generates one POU. The steps are: reset per-POU state, create and share the
        /// CompiledCode, emit the prolog, walk the parse tree, emit the epilog, close the CPU, and
        /// build the final code.
        /// </summary>
        public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
        {
            // Cleared first so entries left by an earlier aborted run cannot unbalance this POU.
            m_AttributStack.Clear();
            m_code = new CompiledCode(this, m_nBPLength);
            cpou.CompiledCode = m_code;
            m_cpu.CompiledCode = m_code;
            m_nScratchOffset = 0;
            m_cpu.StartGeneration();

            GeneratePOUProlog(cpou, false);

            Adapter.Generate(cpou.ParseTree);

            GeneratePOUEpilog(cpou, false);

            // Runs after the epilog so the CPU sees the complete instruction stream before
            // CompiledCode builds the result.
            m_cpu.EndGeneration(cpou as ICompiledPOU5);

            DebugAssert(m_AttributStack.Count == 0, "Attributstack not clear!");

            // Last step, after the CPU has finished, because it turns the code collected in m_code
            // into the compiled POU's output.
            m_code.Generate(cpou, bKeepCodeList);
        }

        /// <summary>
        /// Relies on m_code created by Generate(ICompiledPOU), so it can only run while a POU is
        /// being generated. The true flag passed to prolog and epilog marks this as a try
        /// subroutine, and the body is emitted through the sequence overload below.
        /// </summary>
        public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
        {
            m_code.DefineBreakpoint(seq, m_codeadapter);
            GeneratePOUProlog(cpou, true);
            Generate(seq);
            GeneratePOUEpilog(cpou, true);
        }

        public bool SupportsTryCatch
        {
            get { return true; }
        }

        /// <summary>
        /// Copies EBP into EAX; CodeMove takes the destination first, as in
        /// GenerateCallInstanceAccess.
        /// </summary>
        public void GenerateFramePointer()
        {
            m_cpu.CodeMove(Register.EAX, Register.EBP);
        }

        /// <summary>
        /// Returns -1 for every input regardless of index or variable.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            return -1;
        }

        public int StackDisplacement { get { return 8; } }  // + OldEBP + ReturnAdress
        public int ParameterDisplacement { get { return 0; } }

        /// <summary>
        /// Uses StatementList when the sequence implements ISequenceStatement3 and falls back to
        /// Statements otherwise.
        /// </summary>
        public void Generate(ISequenceStatement seq)
        {
            IEnumerable<IStatement> enumerable = null;
            if (seq is ISequenceStatement3)
            {
                enumerable = (seq as ISequenceStatement3).StatementList;
            }
            else
            {
                enumerable = seq.Statements;
            }
            foreach (IStatement statement in enumerable)
            {
                // The SSE2 register manager is checked before and after each statement, so
                // register leaks are caught at statement boundaries.
                if (bSSE2)
                    m_SSE2Unit.CheckRegisterManager();

                // A breakpoint position is defined before each statement's code so that it starts
                // at that statement.
                m_cpu.DefineBreakpoint(statement);
                // Any XMM register the statement leaves holding a value is released at once. The
                // x87 stack must also be empty after each statement, and the assertion reports it
                // if not.
                XMMRegister leftOverRegister = AdapterGenerate(statement);
                FreeLeftOverRegister(leftOverRegister);
                DebugAssert(m_cpu.FPUEntries == 0, "FPU stack not clear");

                if (bSSE2)
                    m_SSE2Unit.CheckRegisterManager();
            }
        }

        public bool Generate(IExpressionStatement expstat)
        {
            if (bSSE2)
                m_SSE2Unit.CheckRegisterManager();

            if (bVersionGreaterEqualV34100)
                PushAttributes(true);

            Adapter.Generate(expstat.Expr);

            // With SSE2 the expression result left in the top Attributes' XMM register is unused,
            // so it is freed before the entry is popped.
            if (m_bSSE2)
                FreeLeftOverRegister(TopOfStack.XMMRegister);

            if (bVersionGreaterEqualV34100)
                PopAttributes();

            // With the x87 FPU, an unused expression result stays on the FPU stack; one entry is
            // popped and the stack is then expected to be empty.
            if (m_cpu.FPUEntries > 0 && m_bFPU)
            {
                m_cpu.PopFPUEntry();
                DebugAssert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }

            if (bSSE2)
                m_SSE2Unit.CheckRegisterManager();

            return true;
        }

        public bool Generate(IBreakPointStatement bpstate)
        {
            m_cpu.DefineBreakpoint(bpstate);
            return true;
        }

        /// <summary>
        /// The this-expression itself produces no code; the replacement expression is generated in
        /// its place.
        /// </summary>
        public bool Generate(IThisExpression thisexp, IExpression expInstead)
        {
            AdapterGenerate(expInstead);
            return true;
        }

        bool IsLikeScalar(ICompiledType type)
        {
            if (Adapter is ICodeAdapter4)
            {
                if (!bVersionGreaterEqualV34100)
                    return false;
                if (Adapter.IsScalar(type.Class))
                    return false;
                return (Adapter as ICodeAdapter4).IsLikeScalar(type);
            }
            return false;
        }
        /// <summary>
        /// A write access saves the value from EAX in EDI and records EDI as the intermediate
        /// location, and a later read access copies it back from there into EAX. The write form
        /// must therefore run before the read form for the same expression.
        /// </summary>
        public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
        {
            if (callinstexp.WriteAccess)
            {
                // Marks EDI as in use before overwriting it, so the register is accounted for
                // while it holds the value.
                m_cpu.UseReg(Register.EDI);
                m_cpu.CodeMove(Register.EDI, Register.EAX);

                // The following line saves the temporary generated during ParseTree transformation into
                // the CodeGenerator-specific EDI Register.
                callinstexp.IntermediateValueLocation.ValueLocation = Register.EDI;
            }
            else
            {
                // The stored location is expected to be EDI from the write access; the assertion
                // reports it otherwise.
                Register r = (Register)callinstexp.IntermediateValueLocation.ValueLocation;
                DebugAssert(r == Register.EDI, "GenerateCallInstanceAccess");
                m_cpu.CodeMove(Register.EAX, Register.EDI);
            }
        }

    }
}
