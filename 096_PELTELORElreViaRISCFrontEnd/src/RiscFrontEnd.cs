/*
 * Turns the parse tree of each compiled program unit into machine code through an IRiscBackEnd,
 * serving as the callback target of the code adapter. Generate(ICompiledPOU) emits the prolog,
 * hands the tree to Adapter.Generate, which calls back into the statement, expression and
 * variable-access methods here, and then emits the epilog and collects the code. Nested calls pass
 * results through a stack of RiscAttributes. The caller pushes a frame, has a child generated,
 * reads TopOfStack.Register and pops; jump hints such as a target label and a jump-if-false flag
 * travel down the same way. Setup must run before Initialize and before any generation, because it
 * creates the back end that nearly every member delegates to. Many branches depend on the compiler
 * version and on which optional back-end interfaces the created back end implements. The class
 * also patches relocations, produces disassembly, and emits string and memory copy and compare
 * helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// This class is the host for a RISC back end.
  /// </summary>
  [TypeGuid("{901DECDD-9EB4-4a5b-951F-42FB21B27718}")]
  public class RiscFrontEnd
    : ICodegenerator10,
    ICodegenerator9,
    ICodegenerator8,
    ICodegenerator7,
    ICodegenerator6,
    ICodegenerator5,
    ICodegenerator4,
    ICodegenerator3,
    ICodegenerator2,
    ICodegenerator,
    IRiscFrontEnd3,
    IRiscFrontEnd2,
    IRiscFrontEnd,
    ICodeRelocater2,
    ICodeRelocater,
    IDisassembler2,
    IDisassembler,
    ICPPCompatibleCodegenerator
  {
    #region Members
    /// <summary>
    /// Stack of RiscAttributes frames, one per nested generation step. A child expression writes
    /// the register holding its value into the top frame. A comparison that has already branched
    /// clears the frame's Label and Register instead. Generate(ICompiledPOU) clears the stack first
    /// and asserts that it is empty again after the body.
    /// </summary>
    private Stack m_stackAttributes = new Stack();

    /// <summary>
    /// Set by Initialize. Every Adapter.Generate callback into the parse tree goes through this
    /// adapter.
    /// </summary>
    private ICodeAdapter m_codeadapter;
    /// <summary>
    /// Scope handed over by Initialize. It is used for type sizes, literal values, variable lookup
    /// and finding helper signatures such as __MEMCOPY.
    /// </summary>
    private IScope m_scope;
    /// <summary>
    /// Created in Setup from the back-end GUID in the target settings, and null until then. Almost
    /// all instruction emission is delegated to it, and optional features are detected by testing
    /// which further interfaces it implements.
    /// </summary>
    private IRiscBackEnd m_backend;

    /// <summary>
    /// Label that EXIT jumps to. It is null outside loops. Each loop saves it, sets its own end
    /// label for the body and restores it afterwards, so EXIT always leaves the innermost loop.
    /// </summary>
    string m_stExitLabel;
    /// <summary>
    /// Label that CONTINUE jumps to. Loops save and restore it the same way as the exit label; it
    /// points at the loop head, the condition check or the counter step.
    /// </summary>
    string m_stContinueLabel;
    /// <summary>
    /// Frame offset where the unit's scratch area starts, which Generate sets to the signature's
    /// CalleeSize. A non-scalar call result is copied to FramePointer minus (ScratchOffset +
    /// call.ScratchOffset).
    /// </summary>
    private int m_nScratchOffset;
    /// <summary>
    /// Frame offset of the saved instance pointer when the unit is a program instance, otherwise
    /// null. GenerateTrySubroutine reloads the instance pointer from this slot.
    /// </summary>
    private int? m_nInstancePointerOffset;
    /// <summary>
    /// Lowest runtime version for which SupportSetNextStatement can report true.
    /// </summary>
    private static Version s_runtimeVersion_351200 = new Version(3, 5, 12, 0);

    /// <summary>
    /// Shared scratch union that holds the bit pattern of a literal as a 64-bit value. Several
    /// methods overwrite it, so its contents are only valid until the next literal, MUX index or
    /// string-compare constant is built.
    /// </summary>
    private Int64Union m_Int64Union;
    /// <summary>
    /// When set, source text of statements and expressions is appended to the code as comments.
    /// </summary>
    private bool m_bDisassemble;
    /// <summary>
    /// Target setting that makes every external call be followed by CodeNops(-1) when the back end
    /// implements IRiscBackEnd8.
    /// </summary>
    private bool m_bGenerateBreakpointMarkAfterExternalCall;
    /// <summary>
    /// Target setting; one of the three conditions that SupportSetNextStatement checks.
    /// </summary>
    private bool m_bRuntimeFeatureSetNextStatement;
    /// <summary>
    /// Runtime version parsed from the target settings in Setup. It is compared against
    /// s_runtimeVersion_351200.
    /// </summary>
    private Version m_runtimeVersion;
    #endregion

    #region Access and Pushing Functions

    private ICodeAdapter Adapter
    {
      get
      {
        return m_codeadapter;
      }
    }

    private IScope Scope
    {
      get
      {
        return m_scope;
      }
    }

    private IRiscBackEnd BackEnd
    {
      get
      {
        return m_backend;
      }
    }

    /// <summary>
    /// As-cast views of the back end. Each is null when the back end does not implement that
    /// interface. Uses of BackEnd8 and BackEnd10 test for null first.
    /// </summary>
    private IRiscBackEnd8 BackEnd8
    {
      get
      {
        return m_backend as IRiscBackEnd8;
      }
    }

    private IRiscBackEnd9 BackEnd9
    {
      get
      {
        return m_backend as IRiscBackEnd9;
      }
    }

    private IRiscBackEnd10 BackEnd10
    {
      get
      {
        return m_backend as IRiscBackEnd10;
      }
    }

    /// <summary>
    /// Pushes a frame that already carries a value register. The scalar store path uses it: the
    /// value register goes down to the LValue generation, whose Write-mode access stores
    /// TopOfStack.Register.
    /// </summary>
    private void PushAttributes(IRegister Register)
    {
      RiscAttributes attr = new RiscAttributes();

      attr.Register = Register;

      m_stackAttributes.Push(attr);
    }

    /// <summary>
    /// Pushes a frame carrying a jump request. A comparison or short-circuit operator can then
    /// branch straight to stLabel and clear the frame's Label, instead of producing a boolean
    /// register.
    /// </summary>
    private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
    {
      RiscAttributes attr = new RiscAttributes();

      attr.OptimizeJump = bOptimizeJump;
      attr.Label = stLabel;
      attr.JumpIfFalse = bJumpIfFalse;

      m_stackAttributes.Push(attr);
    }

    /// <summary>
    /// Pushes an empty frame before generating a child. Afterwards the caller reads
    /// TopOfStack.Register to get the child's value.
    /// </summary>
    private void PushAttributes()
    {
      RiscAttributes attr = new RiscAttributes();

      m_stackAttributes.Push(attr);
    }

    /// <summary>
    /// Discards the top frame. Callers read TopOfStack.Register before popping, and from then on
    /// they own that register and must free it or pass it upward.
    /// </summary>
    private void PopAttributes()
    {
      m_stackAttributes.Pop();
    }

    /// <summary>
    /// Returns null on an empty stack. Most callers dereference it directly, which works because
    /// Generate(ICompiledPOU) keeps a root frame pushed for the whole tree.
    /// </summary>
    private RiscAttributes TopOfStack
    {
      get
      {
        if (m_stackAttributes.Count == 0)
          return null;

        return m_stackAttributes.Peek() as RiscAttributes;
      }
    }


    /// <summary>
    /// Wraps m_nScratchOffset; see that field.
    /// </summary>
    private int ScratchOffset
    {
      get
      {
        return m_nScratchOffset;
      }
      set
      {
        m_nScratchOffset = value;
      }
    }

    /// <summary>
    /// Controls whether source text is emitted as comments, checked as m_bDisassemble throughout.
    /// </summary>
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
    #endregion

    #region ICodegenerator Member

    #region Register Handling

    /// <summary>
    /// Builds a register manager over the current back end, so it gives a useful result only after
    /// Setup.
    /// </summary>
    public IRegisterManager CreateDefaultRegisterManager()
    {
      return new RegisterManager(BackEnd);
    }

    /// <summary>
    /// The adapter is passed as ICodeAdapter2; the as-cast yields null when the adapter does not
    /// implement that interface.
    /// </summary>
    public IRiscCompiledCode CreateDefaultCompiledCode()
    {
      return new CompiledCode(BackEnd, Adapter as ICodeAdapter2);
    }
    #endregion


    public ICompiledPOU CurrentPOU
    {
      get
      {
        return Adapter.CurrentPOU;
      }
    }

    public IExprement CurrentExpression
    {
      get
      {
        return Adapter.CurrentExpression;
      }
    }


    /// <summary>
    /// Returns false when there is no back end or it lacks IRiscBackEnd4. All property-driven
    /// behaviour, such as direct calls, DestIsSecondOperand and InstancePointerReused, is therefore
    /// off by default.
    /// </summary>
    public bool GetProperty(CodegeneratorProperties cgpProperty)
    {
      if (m_backend == null)
        return false;

      if (m_backend is IRiscBackEnd4)
      {
        return (m_backend as IRiscBackEnd4).GetProperty(cgpProperty);
      }
      return false;
    }

    /// <summary>
    /// Returns -1 when the back end cannot answer because it does not implement IRiscBackEnd7.
    /// </summary>
    public int GetExternalInputSize(int iIndexInput, IVariable varInput)
    {
      if (BackEnd is IRiscBackEnd7)
        return ((IRiscBackEnd7)BackEnd).GetExternalInputSize(
          iIndexInput,
          varInput);
      return -1;
    }

    /// <summary>
    /// Returns -1 unless the back end is C++-compatible and the compiler version is at least
    /// 3.5.3.40.
    /// </summary>
    public int GetExternalInputGranularity(
    IType type)
    {
      if (BackEnd is ICPPCompatibleBackEnd
        && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40))
        return ((ICPPCompatibleBackEnd)BackEnd).GetExternalInputGranularity(type);
      return -1;
    }


    /// <summary>
    /// Reads the target flags and the runtime version, then creates the back end from the GUID
    /// string and sets it up with the same settings. The Version and Guid constructors throw on
    /// malformed strings, so bad settings fail here. A back end created here is what Initialize and
    /// every later call rely on.
    /// </summary>
    public void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings)
    {
      m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
      m_runtimeVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
      m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);

      string backendGuid = LocalTargetSettings.BackendGuid.GetStringValue(targetSettings);
      Guid backendTypeGuid = new Guid(backendGuid);
      m_backend = APEnvironment.CreateRiscBackEnd(backendTypeGuid);
      m_backend.Setup(targetSettings);
    }

    /// <summary>
    /// Stores the adapter and scope for later callbacks and gives the back end this front end along
    /// with them. This must follow Setup, because m_backend is dereferenced.
    /// </summary>
    public void Initialize(ICodeAdapter codeadapter, IScope scope)
    {
      m_codeadapter = codeadapter;
      m_scope = scope;
      m_backend.Initialize(this, codeadapter, scope);
    }

    public void StartGeneration()
    {
    }

    public void EndGeneration()
    {
    }

    /// <summary>
    /// Reports the back end's byte-order flag. String byte building and the generic relocation path
    /// both depend on it.
    /// </summary>
    public bool MotorolaByteOrder
    {
      get
      {
        return BackEnd.MotorolaByteOrder;
      }
    }

    /// <summary>
    /// Emits one complete unit. It resets per-unit state, computes the frame, emits the prolog,
    /// loads the instance pointer for programs and generates the parse tree inside a root frame. It
    /// then emits the epilog, asks the back end for the code and stores it on cpou.
    /// Register-manager checks run on both sides of the body.
    /// </summary>
    public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
    {
      m_stackAttributes.Clear();
      // Per-unit state is reset so that nothing from a previously generated unit carries over into
      // this one.
      m_nInstancePointerOffset = null;

      ISignature sign = Adapter.FindSignature(cpou.SignatureId);

      // A frame is needed when the unit has local variables. Below, C++-compatible or C++-external
      // signatures also force one.
      bool bNeedsFrame = cpou.GetFlag(CompiledPOUFlags.LocalVariables);
      ScratchOffset = 0;
      int nTotalFrameSize = 0;
      if (sign != null)
      {
        // The frame holds the callee area followed by the scratch area. For example, CalleeSize 16
        // and ScratchSize 8 give a 24-byte frame with the scratch area starting at offset 16.
        nTotalFrameSize = sign.CalleeSize + cpou.ScratchSize;
        ScratchOffset = sign.CalleeSize;
        if (CPPCompatible(sign) || CPPExternal(sign))
        {
          bNeedsFrame = true;
        }
      }

      // No loop is open at the start of a unit, so EXIT has no target until a loop sets one.
      m_stExitLabel = null;

      int nFirstArea = Adapter.DataManager.FirstArea;

      // the first step
      BackEnd.GeneratePOUProlog(bNeedsFrame, nTotalFrameSize, nFirstArea, cpou);

      // For program instances the instance pointer is loaded from its frame slot into the back
      // end's InstancePointer register. GenerateInstanceAccess addresses members relative to that
      // register.
      if (sign != null && sign.POUType == Operator.ProgramInstance)
      {
        m_nInstancePointerOffset = Adapter.GetInstancePtrOffset(sign);
        BackEnd.CodeLoad(
          TypeClass.DWORD,
          BackEnd.FramePointer,
          null, // no index register
          m_nInstancePointerOffset.Value,
          BackEnd.InstancePointer, -1);

        // C++-compatible programs additionally need the back end's own instance-pointer setup. A
        // back end without C++ support triggers an assertion instead.
        if (CPPCompatible(sign))
        {
          if (BackEnd is ICPPCompatibleBackEnd)
          {
            (BackEnd as ICPPCompatibleBackEnd).InitCPPInstancePointer(m_nInstancePointerOffset.Value);
          }
          else
          {
            BackEnd.Assert(false, CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE + " not supported");
          }
        }

      }

      // Checks the register manager before the body, and again after it, around the generated
      // tree.
      BackEnd.CheckRegisterManager();

      // the language stuff in the middle
      PushAttributes();

      // The root frame pushed just above gives every top-level callback a non-null TopOfStack.
      Adapter.Generate(cpou.ParseTree);

      PopAttributes();

      // Every PushAttributes during the tree must have been matched by PopAttributes, leaving only
      // the root frame, which has just been popped.
      BackEnd.Assert(m_stackAttributes.Count == 0, "Attributstack not clear!");

      BackEnd.CheckRegisterManager();

      // the last step
      BackEnd.GeneratePOUEpilog(bNeedsFrame, nTotalFrameSize);

      // Generate Byte Array
      ICompiledCode code = BackEnd.GenerateCode(cpou);

      // The code object is attached to the unit before the optional clearing of listing entries
      // below.
      cpou.CompiledCode = code;

      // Listing entries are dropped only when the caller does not keep the code list, the code
      // object supports ICompiledCode3 and the compiler is at least 3.3.
      if ((!bKeepCodeList)
        && (code is ICompiledCode3)
        && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
      {
        (code as ICompiledCode3).ClearListEntries();
      }
    }

    /// <summary>
    /// Loads a literal into a freshly allocated register placed in the current frame; the assertion
    /// requires that the frame has no register yet. String literals are loaded as a prepared byte
    /// array when the adapter and back end support it, otherwise through the string overload of
    /// CodeLoadConstant. Other kinds are converted to a 64-bit bit pattern by GetLiteral.
    /// </summary>
    public void GenerateLiteral(ILiteralExpression literalexp)
    {
      BackEnd.Assert(TopOfStack.Register == null, "Register already allocated");

      TypeClass tc = literalexp.Type.Class;

      // From 3.4.2 the register class follows the dereferenced type, so a literal of a reference
      // type is loaded with the class of the referenced type.
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
      {
        tc = literalexp.Type.DeRefType.Class;
      }

      TopOfStack.Register = BackEnd.AllocateRegister(tc);

      ILiteralValue literal = literalexp.LiteralValue;

      if (literal.KindOf == KindOfLiteral.String)
      {
        // The byte-array path needs compiler 3.4.5 or later, an ICodeAdapter5 adapter to render
        // the bytes with the target byte order and alignment, and an IRiscBackEnd5 back end to
        // load them.
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0)
          && Adapter is ICodeAdapter5
          && BackEnd is IRiscBackEnd5)
        {
          IRiscBackEnd5 backEnd5 = BackEnd as IRiscBackEnd5;

          byte[] bytes = (Adapter as ICodeAdapter5).GetStringBytes(
            literal.String,
            tc,
            MotorolaByteOrder,
            backEnd5.StringConstantAlignment);

          backEnd5.CodeLoadStringByteArray(
            literal.String,
            bytes,
            tc,
            TopOfStack.Register);
        }
        else
        {
          BackEnd.CodeLoadConstant(literal.String, tc, TopOfStack.Register);
        }

        return;
      }

      // For a REAL literal 1.5, GetLiteral stores the single-precision bits in the union's low
      // bytes with the rest zeroed, and the whole 64-bit value is passed on as m_long.
      GetLiteral(literal, tc, ref m_Int64Union);

      BackEnd.CodeLoadConstant(m_Int64Union.m_long, tc, TopOfStack.Register);
    }

    /// <summary>
    /// Loads the known constant value of a variable, using the same steps as GenerateLiteral. The
    /// difference is that an existing register in the frame is reused instead of being rejected by
    /// an assertion.
    /// </summary>
    public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
    {
      TypeClass tc = varexp.Type.Class;

      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
      {
        tc = varexp.Type.DeRefType.Class;
      }

      if (TopOfStack.Register == null)
      {
        TopOfStack.Register = BackEnd.AllocateRegister(tc);
      }

      if (literal.KindOf == KindOfLiteral.String)
      {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0)
          && Adapter is ICodeAdapter5
          && BackEnd is IRiscBackEnd5)
        {
          IRiscBackEnd5 backEnd5 = BackEnd as IRiscBackEnd5;

          byte[] bytes = (Adapter as ICodeAdapter5).GetStringBytes(
            literal.String,
            tc,
            MotorolaByteOrder,
            backEnd5.StringConstantAlignment);

          backEnd5.CodeLoadStringByteArray(
            literal.String,
            bytes,
            tc,
            TopOfStack.Register);
        }
        else
        {
          BackEnd.CodeLoadConstant(literal.String, tc, TopOfStack.Register);
        }

        return;
      }

      GetLiteral(literal, tc, ref m_Int64Union);

      BackEnd.CodeLoadConstant(m_Int64Union.m_long, tc, TopOfStack.Register);
    }

    /// <summary>
    /// Forwards a direct address access as an absolute access without a variable expression or
    /// index. Because varexp is null, the atomic 64-bit paths in GenerateVarAbsolut are never taken
    /// for it.
    /// </summary>
    public void GenerateDirectAddress(
    IAddressExpression addr,
      int iArea,
      int nAddress,
      ICompiledType ctype,
      int nTypeSize,
      IAccessMode am)
    {
      GenerateVarAbsolut(
        null,
        iArea,
        nAddress,
        null,
        ctype,
        nTypeSize,
        am);
    }

    /// <summary>
    /// Accesses a variable at an absolute address in a data area. It generates the optional index,
    /// obtains a base register and offset for the global data, then branches on the access mode:
    /// Read as address or value, Write, Set/Reset, or an assertion for anything else. The index
    /// register is freed at the end.
    /// </summary>
    public void GenerateVarAbsolut(
      IVariableExpression varexp,
      int iArea,
      int nAddress,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      int nTypeSize,
      IAccessMode am)
    {
      IRegister RegIndex;
      int nScale;
      // The index expression is generated before the access, so its register stays live through
      // the load or store until HandleIndexPostLoad frees it.
      HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);

      int nOffset = 0;
      IRegister RegStruct;
      bool bMisaligned = false;

      TypeClass tc = ctype.Class;

      // When the address of a pointer variable is taken (compiler 3.4 or later), the base type's
      // class is used to look up the data pointer.
      if (am.GetAccessMode(AccessModeFlags.Address) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0) && tc == TypeClass.POINTER)
      {
        tc = ctype.BaseType.Class;
      }

      // Back-end variants are preferred in this order: misaligned-aware, then type-aware
      // IRiscBackEnd3, then the base call. Only the misaligned-aware variant can set bMisaligned,
      // so with the others it stays false.
      if (BackEnd is IRiscBackEndMisalignedAccess)
      {
        IRiscBackEndMisalignedAccess misalignedBackend = BackEnd as IRiscBackEndMisalignedAccess;
        RegStruct = misalignedBackend.GetGlobalDataPointer(
          tc,
          nAddress,
          iArea,
          out nOffset,
          out bMisaligned);
      }
      else if (BackEnd is IRiscBackEnd3)
      {
        RegStruct = (BackEnd as IRiscBackEnd3).GetGlobalDataPointer(
  tc,
  nAddress,
    iArea,
      out nOffset);
      }
      else
      {
        RegStruct = BackEnd.GetGlobalDataPointer(
          nAddress,
          iArea,
          out nOffset);
      }

      // Read with Address yields a new POINTER register holding base plus offset plus scaled
      // index, instead of the value.
      if (am.GetAccessMode(AccessModeFlags.Read))
      {
        if (am.GetAccessMode(AccessModeFlags.Address))
        {
          TopOfStack.Register =
            BackEnd.AllocateRegister(TypeClass.POINTER);

          BackEnd.CodeLoadAddress(
            RegStruct,
            RegIndex,
            nOffset,
            TopOfStack.Register,
            nScale);
        }
        else
        {
          bool bSpecialHandled = false;

          // An atomic 64-bit load is tried only with a variable expression, compiler 3.5.7 or
          // later and an atomic-capable back end, and only for L-types. Within that it applies
          // always for compilers from 3.5.11 up to but not including 3.5.12, from 3.5.12 only when
          // aligned, or whenever the variable carries the atomic-read-write attribute. For
          // example, under 3.5.12 a misaligned LWORD without the attribute takes the ordinary
          // misaligned load.
          if (varexp != null
            && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0)
            && BackEnd is IAtomicLoadStore64BackEnd)
          {
            IVariable variable = varexp.GetVariable(Scope);
            if (Adapter.IsLType(ctype.Class))
            {
              if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
                && !bMisaligned)
                || variable.HasAttribute("atomic-read-write"))
              {
                // The back end sets bSpecialHandled only when it actually emitted the atomic load;
                // only then is its returned register used as the result.
                IRegister reg = (BackEnd as IAtomicLoadStore64BackEnd).CodeLoadAbsoluteAtomic64(
                  ctype.Class,
                  RegStruct,
                  RegIndex,
                  nOffset,
                  nScale,
                  ref bSpecialHandled);

                if (bSpecialHandled)
                {
                  TopOfStack.Register = reg;
                }
              }
            }
          }

          // Fallback load into a register of the variable's own class, using the misaligned load
          // when the data pointer lookup reported misalignment.
          if (!bSpecialHandled)
          {
            TopOfStack.Register =
              BackEnd.AllocateRegister(ctype.Class);

            if (bMisaligned)
            {
              (BackEnd as IRiscBackEndMisalignedAccess).CodeLoadMisaligned(
                ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale
              );
            }
            else
            {
              BackEnd.CodeLoad(
                ctype.Class,
                RegStruct,
                RegIndex,
                nOffset,
                TopOfStack.Register,
                nScale
                );
            }
          }
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Write))
      {
        // On Write the value is already in TopOfStack.Register, put there by the caller through
        // PushAttributes(register). It is stored but not freed, because the caller keeps
        // ownership.
        bool bSpecialHandled = false;

        if (varexp != null
          && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0)
          && BackEnd is IAtomicLoadStore64BackEnd)
        {
          IVariable variable = varexp.GetVariable(Scope);
          if (Adapter.IsLType(ctype.Class))
          {
            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
              && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
              || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
              && !bMisaligned)
              || variable.HasAttribute("atomic-read-write"))
            {
              bSpecialHandled = (BackEnd as IAtomicLoadStore64BackEnd).CodeStoreAbsoluteAtomic64(
                ctype.Class,
                RegStruct,
                RegIndex,
                nOffset,
                nScale,
                TopOfStack.Register);
            }
          }
        }

        // The ordinary store runs only when the atomic 64-bit store was not attempted or the back
        // end reported that it did not handle it.
        if (!bSpecialHandled)
        {
          if (bMisaligned)
          {
            (BackEnd as IRiscBackEndMisalignedAccess).CodeStoreMisaligned(
              ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Set) ||
          am.GetAccessMode(AccessModeFlags.Reset))
      {
        // Set/Reset writes only when the frame's value is nonzero. A zero value jumps to the end
        // label and leaves memory unchanged. Set stores the frame's value itself; Reset stores a
        // constant 0. For example, a condition value of 1 with Reset writes 0, and a value of 0
        // writes nothing.
        string stLabelSS = Adapter.MakeUniqueLabel(
          "SETRESET_END");

        GenerateJump(
          Operator.Equal,
          ctype.Class,
          TopOfStack.Register,
          0,
          stLabelSS);

        if (am.GetAccessMode(AccessModeFlags.Set))
        {
          if (bMisaligned)
          {
            (BackEnd as IRiscBackEndMisalignedAccess).CodeStoreMisaligned(
              ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
        }
        else
        {
          // A temporary DWORD zero register supplies the value for Reset. It is freed right after
          // the store.
          IRegister reset = BackEnd.AllocateRegister(TypeClass.DWORD);

          BackEnd.CodeLoadConstant(0, TypeClass.DWORD, reset);

          if (bMisaligned)
          {
            (BackEnd as IRiscBackEndMisalignedAccess).CodeStoreMisaligned(
              ctype.Class, RegStruct, RegIndex, nOffset,
              reset, nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              RegStruct,
              RegIndex,
              nOffset,
              reset,
              nScale);
          }

          BackEnd.FreeRegister(reset);
        }

        BackEnd.DefineLabel(stLabelSS);
      }
      else
        BackEnd.Assert(false, "AccessMode not defined!");

      // Releases the index register that HandleIndexPreLoad created, if any.
      HandleIndexPostLoad(indexinfo, RegIndex);
    }

    public void GenerateVarRelative(
      IVariableExpression varexp,
      int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      int nTypeSize,
      IAccessMode am)
    {
      // Overload without the misaligned flag; it treats the access as aligned.
      GenerateVarRelative(
        varexp, nOffset, indexinfo, ctype,
        nTypeSize, am, false);
    }

    /// <summary>
    /// Accesses a variable at a fixed offset from the frame pointer, or from the stack pointer when
    /// the Local_Frame flag is set. The access-mode branches mirror GenerateVarAbsolut, but there
    /// is no atomic 64-bit path. A requested misaligned access is honoured only when the back end
    /// supports misaligned access.
    /// </summary>
    public void GenerateVarRelative(
      IVariableExpression varexp,
      int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      int nTypeSize,
      IAccessMode am,
      bool bMisaligned)
    {
      IRegister RegIndex;
      int nScale;

      // Misalignment is dropped when the back end cannot do misaligned access, so MBackEnd is only
      // dereferenced when it is non-null.
      bMisaligned = bMisaligned
        && BackEnd is IRiscBackEndMisalignedAccess;
      IRiscBackEndMisalignedAccess MBackEnd =
        BackEnd as IRiscBackEndMisalignedAccess;

      // load frame pointer
      IRegister RegFrame = BackEnd.FramePointer;
      HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);

      // With Local_Frame the offset is taken relative to the stack pointer instead of the frame
      // pointer.
      if (am.GetAccessMode(AccessModeFlags.Local_Frame))
      {
        RegFrame = BackEnd.StackPointer;
      }

      // Read with Address yields a POINTER register holding base plus offset plus scaled index;
      // otherwise a register of the variable's class receives the value.
      if (am.GetAccessMode(AccessModeFlags.Read))
      {
        if (am.GetAccessMode(AccessModeFlags.Address))
        {
          TopOfStack.Register =
            BackEnd.AllocateRegister(TypeClass.POINTER);

          BackEnd.CodeLoadAddress(
            RegFrame,
            RegIndex,
            nOffset,
            TopOfStack.Register,
            nScale);
        }
        else
        {
          TopOfStack.Register =
            BackEnd.AllocateRegister(ctype.Class);

          if (bMisaligned)
          {
            MBackEnd.CodeLoadMisaligned(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
          else
          {
            BackEnd.CodeLoad(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Write))
      {
        // Stores the frame's value register, which the caller keeps ownership of.
        if (bMisaligned)
        {
          MBackEnd.CodeStoreMisaligned(
            ctype.Class,
            RegFrame,
            RegIndex,
            nOffset,
            TopOfStack.Register,
            nScale);
        }
        else
        {
          BackEnd.CodeStore(
            ctype.Class,
            RegFrame,
            RegIndex,
            nOffset,
            TopOfStack.Register,
            nScale);
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Set) ||
        am.GetAccessMode(AccessModeFlags.Reset))
      {
        // Same Set/Reset scheme as in GenerateVarAbsolut: jump past the store when the frame's
        // value is 0, store that value for Set or a constant 0 for Reset.
        string stLabelSS = Adapter.MakeUniqueLabel(
          "SETRESET_END");

        GenerateJump(
          Operator.Equal,
          ctype.Class,
          TopOfStack.Register,
          0,
          stLabelSS);

        if (am.GetAccessMode(AccessModeFlags.Set))
        {
          if (bMisaligned)
          {
            MBackEnd.CodeStoreMisaligned(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
        }
        else
        {
          IRegister reset = BackEnd.AllocateRegister(TypeClass.DWORD);

          BackEnd.CodeLoadConstant(0, TypeClass.DWORD, reset);

          if (bMisaligned)
          {
            MBackEnd.CodeStoreMisaligned(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              reset,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              RegFrame,
              RegIndex,
              nOffset,
              reset,
              nScale);
          }

          BackEnd.FreeRegister(reset);
        }

        BackEnd.DefineLabel(stLabelSS);
      }
      else
        BackEnd.Assert(false, "AccessMode not defined!");

      // Releases the index register, if any.
      HandleIndexPostLoad(indexinfo, RegIndex);
    }

    /// <summary>
    /// Reads or changes bit nBitNr of the word that varexp denotes. With direct memory bit access,
    /// varexp is generated as an address and the back end works on memory. Otherwise varexp is
    /// loaded as a value, the bit is changed in that register, and for writes the whole word is
    /// stored back by generating varexp a second time in Write mode.
    /// </summary>
    public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
    {
      Access ac = Access.None;

      // The flags are tested in the order Set, Reset, Write, Read, so when several are present the
      // first match decides the kind of bit access.
      if (am.GetAccessMode(AccessModeFlags.Set))
      {
        ac = Access.Set;
      }
      else if (am.GetAccessMode(AccessModeFlags.Reset))
      {
        ac = Access.Reset;
      }
      else if (am.GetAccessMode(AccessModeFlags.Write))
      {
        ac = Access.Write;
      }
      else if (am.GetAccessMode(AccessModeFlags.Read))
      {
        ac = Access.Read;
      }
      else
        BackEnd.Assert(false, "Bit access mode?");

      if (BackEnd.HasDirectAccess(TypeClass.BIT, ac))
      {
        // Making the adapter generate varexp as Read plus Address hands over a pointer to the word
        // instead of its value.
        OverwriteAccessMode(varexp,
          AccessModeFlags.Read | AccessModeFlags.Address);
      }

      IRegister RegResult = null;
      if (ac == Access.Write || ac == Access.Set || ac == Access.Reset)
      {
        // For writes the new bit value comes from the caller's frame register, captured before a
        // nested frame is pushed.
        RegResult = TopOfStack.Register;
      }

      PushAttributes();

      Adapter.Generate(varexp);
      // RegAddress holds either the word's address (direct access) or the loaded word itself
      // (register access).
      IRegister RegAddress = TopOfStack.Register;

      PopAttributes();

      bool bTempResult = false;

      if (ac == Access.Read)
      {
        // For reads from 3.5.5 onwards, when the operand register is not void, the loaded operand
        // becomes the source and a fresh DWORD register receives the extracted bit. At the end the
        // source is freed and the fresh register is the result.
        RegResult = RegAddress;

        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)
          && RegAddress.Type != RegisterType.Void)
        {
          RegAddress = BackEnd.AllocateRegister(TypeClass.DWORD);
          bTempResult = true;
        }
      }

      if (BackEnd.HasDirectAccess(TypeClass.BIT, ac))
      {
          if (BackEnd is IRiscBackEnd2)
          {
              (BackEnd as IRiscBackEnd2).CodeMemoryBitAccess(RegResult, RegAddress, ac, nBitNr, ctype.Class);
          }
          else
          {
              BackEnd.CodeMemoryBitAccess(RegResult, RegAddress, ac, nBitNr);
          }
      }
      else
      {
        BackEnd.CodeRegisterBitAccess(RegResult, RegAddress, ac, nBitNr);

        // Register-level writes have only changed a copy of the word. The store-back generates
        // varexp again in Write mode, with the modified word pushed as the value to store.
        if (ac == Access.Write || ac == Access.Set || ac == Access.Reset)
        {
          // overwrite access mode
          OverwriteAccessMode(varexp,
            AccessModeFlags.Write);
          PushAttributes(RegAddress);

          Adapter.Generate(varexp);

          PopAttributes();
        }
      }

      // On reads via the temporary, the operand register is freed and the new register is the
      // result. On writes the address or word register is freed, and the caller's value register
      // is put back into the frame.
      if (bTempResult)
      {
        BackEnd.FreeRegister(RegResult);
        TopOfStack.Register = RegAddress;
      }
      else
      {
        if (ac == Access.Write || ac == Access.Set || ac == Access.Reset)
        {
          BackEnd.FreeRegister(RegAddress);
        }

        TopOfStack.Register = RegResult;
      }
    }
    #endregion

    #region ICodegenerator2 Memebers

    public int StackDisplacement
    {
      get
      {
        return BackEnd.StackDisplacement;
      }
    }

    public int ParameterDisplacement
    {
      get
      {
        return BackEnd.ParameterDisplacement;
      }
    }

    /// <summary>
    /// True only for a non-scalar type that an ICodeAdapter4 adapter, on compiler 3.4.1 or later,
    /// says behaves like a scalar. Call result handling then reads such an output as a plain DWORD.
    /// </summary>
    private bool IsLikeScalar(ICompiledType type)
    {
      if (!(Adapter is ICodeAdapter4))
      {
        return false;
      }

      if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
      {
        return false;
      }

      if (Adapter.IsScalar(type.Class))
      {
        return false;
      }

      return (Adapter as ICodeAdapter4).IsLikeScalar(type);
    }

    public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
    {
      if (callinstexp.WriteAccess)
      {
        BackEnd.Assert(TopOfStack.Register != null, "No register allocated");

        if (TopOfStack.Register.Type == RegisterType.Float
          && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 30))
        {
          IRegister reg = BackEnd.AllocateRegister(TypeClass.DWORD);

          BackEnd.CodeMove(TopOfStack.Register, reg);
          callinstexp.IntermediateValueLocation.ValueLocation =
    reg;
          BackEnd.FreeRegister(TopOfStack.Register);
        }
        else
        {
          callinstexp.IntermediateValueLocation.ValueLocation =
    TopOfStack.Register;
        }
      }
      else
      {
        IRegister reg = BackEnd.AllocateRegister(TypeClass.POINTER);

        BackEnd.CodeMove((IRegister)callinstexp.IntermediateValueLocation.ValueLocation, reg);

        BackEnd.Assert(TopOfStack.Register == null, "Register already allocated");

        TopOfStack.Register = reg;
      }
    }

    /// <summary>
    /// Emits a function block, method or program call whose instance is first produced by an
    /// instance assignment. Evaluating that assignment records the instance register through
    /// GenerateCallInstanceAccess, and that register is freed once the call is complete. Plain
    /// functions, or calls without such an assignment, go to GenerateCall.
    /// </summary>
    public void GenerateCall2(
      ICallExpression call, ISignature signToCall,
      KindOfCall calltype, IExpression expCallTarget,
      IAssignmentExpression expInstanceAssignment)
    {
      if (expInstanceAssignment == null || calltype == KindOfCall.Function)
      {
        GenerateCall(call, signToCall, calltype, expCallTarget);
        return;
      }

      if (m_bDisassemble)
      {
        string t = ((IExprement)call).ToString();
        AppendComment(t);
      }

      string stCondLabel = null;
      // A conditional call is skipped entirely when its condition is false. The jump-if-false
      // branch targets a label that is only defined after the whole call sequence.
      if (call.Condition != null)
      {
        stCondLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Condition));
        GenerateConditionalJump(call.Condition, stCondLabel, true);
      }

      bool bExternal = signToCall.GetFlag(SignatureFlag.External);

      PushAttributes();

      Adapter.Generate(expInstanceAssignment);

      // The instance register is taken from the assignment's left side after it has been
      // generated. It is kept until the end of the method and then freed.
      Register regInstance = (Register)
        ((expInstanceAssignment.LValue as ICallInstanceExpression).IntermediateValueLocation.ValueLocation);

      PopAttributes();

      switch (calltype)
      {
        case KindOfCall.FunctionBlock:
        case KindOfCall.Method:
        case KindOfCall.Program:
          // External calls use C conventions when the back end reports old retain memory handling,
          // or (from 3.5.6) when the callee has the C calling convention attribute.
          bool bExtC = bExternal &&
            (GetProperty(CodegeneratorProperties.OldRetainMemoryHandling) ||
            (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) &&
            signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)));

          bool bExtCPP = CPPCompatible(signToCall) || CPPExternal(signToCall);

          if (bExtCPP)
          {
            // A C++-compatible or C++-external callee requires a C++-compatible back end;
            // otherwise the assertion fires.
            BackEnd.Assert(BackEnd is ICPPCompatibleBackEnd,
              CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
          }

          // C and C++ external calls are emitted entirely by the back end, which returns the
          // result register; nothing else is pushed or read here.
          if (bExtCPP || bExtC)
          {
            IRegister reg;
            reg = (m_backend as IRiscBackEnd6).GenerateExternalFunctionCall(
              call, signToCall,
              expCallTarget);

            TopOfStack.Register = reg;
          }
          else
          {			// FB, PROG and Method call

            object oFinishPrepareCall = null;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
            {
              oFinishPrepareCall = BackEnd9.PrepareCall(bExternal);
            }

            // The callee's parameter area of signToCall.Size bytes is reserved before the inputs
            // are written. The output reads and the result copy below address it relative to the
            // stack pointer.
            BackEnd.CodeAllocateStack(signToCall.Size);

            for (int i = 0; i < call.InputAssigns.Length; i++)
            {
              PushAttributes();

              Adapter.Generate(call.InputAssigns[i]);

              // Each input assignment runs in its own frame, and any register it leaves behind is
              // freed, so registers do not accumulate across parameters.
              FreeLeftOverRegister();

              PopAttributes();
            }

            PushAttributes();

            IRegister reg2Call = null;
            // A direct call uses an absolute call relocation to the signature instead of
            // evaluating the call target. It applies only to non-external function blocks with the
            // direct-call attribute when the back end reports direct-call support.
            if ((calltype == KindOfCall.FunctionBlock)
              && !bExternal
              && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
              && GetProperty(CodegeneratorProperties.DirectCallBackend))
            {
              reg2Call = BackEnd.AllocateRegister(TypeClass.DWORD);
              (BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(reg2Call, signToCall.Id);
            }
            else
            {
              Adapter.Generate(expCallTarget);

              reg2Call = TopOfStack.Register;
            }

            PopAttributes();

            // The back end gets the external flag, and CodeCall may add exception information for
            // external callees.
            CodeCall(reg2Call, bExternal, signToCall);

            // A breakpoint position is recorded right after the call instruction.
            BackEnd.DefineBreakpoint(call);

            BackEnd.FreeRegister(reg2Call);

            // From 3.5.10 a callee without outputs releases its stack area and finishes the call
            // at once. A callee with outputs keeps the area until its first output has been read.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
              // Optimization: When there is no return value, the
              // stack can be freed immediately instead of at the end of the
              // caller function frame. This is not implemented yet for 
              // functionblocks with return-value because accessing the return-
              // value would require to free it beforhand, but the
              // functionblock may be accessed by accessing it's output variables
              if (signToCall.Outputs.Length == 0)
              {
                BackEnd.CodeFreeStack(signToCall.Size);
                BackEnd9.FinishCall(bExternal, oFinishPrepareCall);
              }
            }

            // Output assignments read from the callee area, which is still reserved at this point
            // when the callee has outputs.
            for (int i = 0; i < call.OutputAssigns.Length; i++)
            {
              PushAttributes();

              Adapter.Generate(call.OutputAssigns[i]);

              FreeLeftOverRegister();

              PopAttributes();
            }

            if (signToCall.Outputs.Length >= 1)
            {
              IVariable var = signToCall.Outputs[0];

              TypeClass tcVariable = var.CompiledType.DeRefType.Class;

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
              {
                tcVariable = var.CompiledType.Class;
              }

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40)
                && tcVariable != TypeClass.REFERENCETO)
              {
                tcVariable = var.CompiledType.DeRefType.Class;
              }

              TypeClass tcRegister = var.CompiledType.DeRefType.Class;


              // Like-scalar outputs are read as one DWORD in both the variable and the register
              // class.
              if (IsLikeScalar(var.CompiledType))
              {
                tcVariable = TypeClass.DWORD;
                tcRegister = TypeClass.DWORD;
              }

              IRegister regResult = null;

              // A non-scalar output is copied from the callee area into the caller's scratch area,
              // so it outlives the release of the stack area, and the result is the copy's
              // address. For example, ScratchOffset 16 and call.ScratchOffset 8 give a copy at
              // FramePointer minus 24.
              if (!Adapter.IsScalar(tcVariable))
              {
                regResult = BackEnd.AllocateRegister(TypeClass.POINTER);

                IRegister regSrcAddr = BackEnd.AllocateRegister(TypeClass.POINTER);

                BackEnd.CodeLoadAddress(
                  BackEnd.StackPointer,
                  null, // no index register
                  var.DataLocation.Offset + BackEnd.ParameterDisplacement,
                  regSrcAddr,
                  -1);

                BackEnd.CodeLoadAddress(
                  BackEnd.FramePointer,
                  null, // no index register
                  -(ScratchOffset + call.ScratchOffset),
                  regResult,
                  -1);

                // The copy length is the size of the doubly dereferenced type, in bytes.
                uint size = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);

                // String outputs go through CodeStringCopy, which also writes the terminating
                // character; other types are copied byte for byte.
                if (Adapter.IsString(tcVariable))
                {
                  BackEnd.CodeStringCopy(
                    regSrcAddr,
                    regResult,
                    size, tcVariable);
                }
                else
                {
                  // Memcopy?
                  BackEnd.CodeMemcopy(
                    regSrcAddr,
                    regResult,
                    size);
                }

                BackEnd.FreeRegister(regSrcAddr);
              }
              else
              {
                // A scalar output is loaded from its parameter offset plus ParameterDisplacement
                // into a register of its class.
                regResult =
                  BackEnd.AllocateRegister(tcVariable);

                int nVarOffset = var.DataLocation.Offset + BackEnd.ParameterDisplacement;

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                {
                  if (tcVariable == TypeClass.REFERENCETO)
                  {
                    BackEnd.CodeLoad(TypeClass.DWORD,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                  else
                  {
                    BackEnd.CodeLoad(tcRegister,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                }
                else
                {
                  if (var.CompiledType.Class == TypeClass.REFERENCETO)
                  {
                    BackEnd.CodeLoad(TypeClass.DWORD,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                  else
                  {
                    BackEnd.CodeLoad(tcVariable,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                }
              }

              TopOfStack.Register = regResult;
            }

            // From 3.5.10 this release pairs with the early release above, so the area is freed
            // once either way. Before 3.5.10 it is always freed here.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
              if (signToCall.Outputs.Length >= 1)
              {
                BackEnd.CodeFreeStack(signToCall.Size);
                BackEnd9.FinishCall(bExternal, oFinishPrepareCall);
              }
            }
            else
            {
              BackEnd.CodeFreeStack(signToCall.Size);
              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
              {
                BackEnd9.FinishCall(bExternal, oFinishPrepareCall);
              }

            }
          }

          break;
      }

      BackEnd.FreeRegister(regInstance);

      // With the target setting on and an IRiscBackEnd8 back end, external calls are followed by
      // CodeNops(-1).
      if (bExternal && BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
      {
        BackEnd8.CodeNops(-1);
      }

      // End of a conditional call; the jump for a false condition lands here.
      if (stCondLabel != null)
      {
        BackEnd.DefineLabel(stCondLabel);
      }
    }

    /// <summary>
    /// Generates an expression in its own frame and returns the register holding its value; the
    /// caller owns and must free it.
    /// </summary>
    public IRegister Generate(IExpression expr)
    {
      PushAttributes();
      Adapter.Generate(expr);

      IRegister value = TopOfStack.Register;

      PopAttributes();

      return value;
    }

    /// <summary>
    /// Marks the assignment as right-value only, so Generate(IAssignmentExpression) evaluates the
    /// right side but skips the store, and returns that register. The flag stays set on the
    /// expression's attributes afterwards.
    /// </summary>
    public IRegister GenerateRValue(IAssignmentExpression assign)
    {
      ExpressionAttribures attr = GetCGAttributes(assign);
      if (attr != null)
      {
        attr.RValueOnly = true;
      }
      else
      {
        attr = new ExpressionAttribures();
        attr.RValueOnly = true;
        SetCGAttributes(assign, attr);
      }
      PushAttributes();
      Adapter.Generate(assign);

      IRegister value = TopOfStack.Register;

      PopAttributes();

      return value;
    }

    /// <summary>
    /// Emits a call without an instance assignment. For functions the inputs are written, the
    /// target is called and the outputs are read, without stack allocation here. Function blocks,
    /// methods and programs follow the same sequence as GenerateCall2, except that the stack area
    /// is always freed after the first output is read.
    /// </summary>
    public void GenerateCall(
      ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
    {
      if (m_bDisassemble)
      {
        string t = ((IExprement)call).ToString();
        AppendComment(t);
      }

      string stCondLabel = null;
      if (call.Condition != null)
      {
        stCondLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Condition));
        GenerateConditionalJump(call.Condition, stCondLabel, true);
      }

      bool bExternal = signToCall.GetFlag(SignatureFlag.External);

      switch (calltype)
      {
        // Functions need no front-end stack area and no instance. Their value only reaches the
        // frame through the output assignments.
        case KindOfCall.Function:
          // just an Function, no stack, no instance
          object oFinishPrepareCall = null;
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
          {
            oFinishPrepareCall = BackEnd9.PrepareCall(bExternal);
          }

          for (int i = 0; i < call.InputAssigns.Length; i++)
          {
            PushAttributes();

            Adapter.Generate(call.InputAssigns[i]);

            FreeLeftOverRegister();

            PopAttributes();
          }

          PushAttributes();

          IRegister reg2Call = null;
          // Unlike the function-block branch below, this direct-call test does not require the
          // call kind to be FunctionBlock.
          if (!bExternal
            && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
            && GetProperty(CodegeneratorProperties.DirectCallBackend))
          {
            reg2Call = BackEnd.AllocateRegister(TypeClass.DWORD);
            (BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(reg2Call, signToCall.Id);
          }
          else
          {
            Adapter.Generate(expCallTarget);
            reg2Call = TopOfStack.Register;
          }

          PopAttributes();

          CodeCall(reg2Call, bExternal, signToCall);

          BackEnd.DefineBreakpoint(call);

          BackEnd.FreeRegister(reg2Call);

          for (int i = 0; i < call.OutputAssigns.Length; i++)
          {
            PushAttributes();

            Adapter.Generate(call.OutputAssigns[i]);

            FreeLeftOverRegister();

            PopAttributes();
          }

          // The call is finished only after the output assignments, so they are emitted before
          // FinishCall.
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
          {
            BackEnd9.FinishCall(bExternal, oFinishPrepareCall);
          }

          break;

        case KindOfCall.FunctionBlock:
        case KindOfCall.Method:
        case KindOfCall.Program:
          bool bExtC = bExternal &&
            (GetProperty(CodegeneratorProperties.OldRetainMemoryHandling) ||
            (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) &&
            signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)));

          bool bExtCPP = CPPCompatible(signToCall) || CPPExternal(signToCall);

          if (bExtCPP)
          {
            BackEnd.Assert(BackEnd is ICPPCompatibleBackEnd,
              CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
          }

          if (bExtCPP || bExtC)
          {
            IRegister reg;
            reg = (m_backend as IRiscBackEnd6).GenerateExternalFunctionCall(
              call, signToCall,
              expCallTarget);

            TopOfStack.Register = reg;
          }
          else
          {			// FB, PROG and Method call

            oFinishPrepareCall = null;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
            {
              oFinishPrepareCall = BackEnd9.PrepareCall(bExternal);
            }

            BackEnd.CodeAllocateStack(signToCall.Size);

            for (int i = 0; i < call.InputAssigns.Length; i++)
            {
              PushAttributes();

              Adapter.Generate(call.InputAssigns[i]);

              FreeLeftOverRegister();

              PopAttributes();
            }

            PushAttributes();

            reg2Call = null;
            if ((calltype == KindOfCall.FunctionBlock)
              && !bExternal
              && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL)
              && GetProperty(CodegeneratorProperties.DirectCallBackend))
            {
              reg2Call = BackEnd.AllocateRegister(TypeClass.DWORD);
              (BackEnd as IRiscBackEndDirectCall).CodeGenerateAbsoluteCallRelocation(reg2Call, signToCall.Id);
            }
            else
            {
              Adapter.Generate(expCallTarget);

              reg2Call = TopOfStack.Register;
            }

            PopAttributes();

            CodeCall(reg2Call, bExternal, signToCall);

            BackEnd.DefineBreakpoint(call);

            BackEnd.FreeRegister(reg2Call);

            for (int i = 0; i < call.OutputAssigns.Length; i++)
            {
              PushAttributes();

              Adapter.Generate(call.OutputAssigns[i]);

              FreeLeftOverRegister();

              PopAttributes();
            }

            if (signToCall.Outputs.Length >= 1)
            {
              IVariable var = signToCall.Outputs[0];

              TypeClass tcVariable = var.CompiledType.DeRefType.Class;

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
              {
                tcVariable = var.CompiledType.Class;
              }

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)
                && tcVariable != TypeClass.REFERENCETO)
              {
                tcVariable = var.CompiledType.DeRefType.Class;
              }

              TypeClass tcRegister = var.CompiledType.DeRefType.Class;

              if (IsLikeScalar(var.CompiledType))
              {
                tcVariable = TypeClass.DWORD;
                tcRegister = TypeClass.DWORD;
              }

              IRegister regResult = null;

              if (!Adapter.IsScalar(tcVariable))
              {
                regResult = BackEnd.AllocateRegister(TypeClass.POINTER);

                IRegister regSrcAddr = BackEnd.AllocateRegister(TypeClass.POINTER);

                BackEnd.CodeLoadAddress(
                  BackEnd.StackPointer,
                  null, // no index register
                  var.DataLocation.Offset + BackEnd.ParameterDisplacement,
                  regSrcAddr,
                  -1);

                BackEnd.CodeLoadAddress(
                  BackEnd.FramePointer,
                  null, // no index register
                  -(ScratchOffset + call.ScratchOffset),
                  regResult,
                  -1);

                uint size = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);

                if (Adapter.IsString(tcVariable))
                {
                  BackEnd.CodeStringCopy(
                    regSrcAddr,
                    regResult,
                    size, tcVariable);
                }
                else
                {
                  // Memcopy?
                  BackEnd.CodeMemcopy(
                    regSrcAddr,
                    regResult,
                    size);
                }

                BackEnd.FreeRegister(regSrcAddr);
              }
              else
              {
                regResult =
                  BackEnd.AllocateRegister(tcVariable);

                int nVarOffset = var.DataLocation.Offset + BackEnd.ParameterDisplacement;

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                {
                  if (tcVariable == TypeClass.REFERENCETO)
                  {
                    BackEnd.CodeLoad(TypeClass.DWORD,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                  else
                  {
                    BackEnd.CodeLoad(tcRegister,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                }
                else
                {
                  if (var.CompiledType.Class == TypeClass.REFERENCETO)
                  {
                    BackEnd.CodeLoad(TypeClass.DWORD,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                  else
                  {
                    BackEnd.CodeLoad(tcVariable,
                      BackEnd.StackPointer, null, // no index register
                      nVarOffset,
                      regResult, -1);
                  }
                }
              }

              TopOfStack.Register = regResult;
            }

            // The stack area is released only after the first output has been copied or loaded.
            BackEnd.CodeFreeStack(signToCall.Size);
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
            {
              BackEnd9.FinishCall(bExternal, oFinishPrepareCall);
            }
          }
          break;
      }

      if (bExternal && BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
      {
        BackEnd8.CodeNops(-1);
      }

      if (stCondLabel != null)
      {
        BackEnd.DefineLabel(stCondLabel);
      }
    }

    #endregion

    #region ICodegenerator Generate Statements

    /// <summary>
    /// Emits nothing and returns false, unlike the other statement overloads, which return true.
    /// </summary>
    public bool Generate(IEmptyStatement empty)
    {
      return false;
    }

    /// <summary>
    /// Generates each statement in turn. Each one gets a breakpoint position, its own frame and
    /// register-manager checks before and after. Leftover registers are freed per statement, so
    /// none carry from one statement to the next. The StatementList of ISequenceStatement3 is
    /// preferred when available.
    /// </summary>
    public void Generate(ISequenceStatement seq)
    {
      IEnumerable<IStatement> stats = null;

      if (seq is ISequenceStatement3)
      {
        stats = (seq as ISequenceStatement3).StatementList;
      }
      else
      {
        stats = seq.Statements;
      }

      foreach (IStatement x in stats)
      {
        BackEnd.CheckRegisterManager();

        PushAttributes();

        BackEnd.DefineBreakpoint(x);

        Adapter.Generate(x);

        FreeLeftOverRegister();

        PopAttributes();

        BackEnd.CheckRegisterManager();
      }
    }

    /// <summary>
    /// WHILE layout: head label, jump-if-false to the end label, body, jump back to the head, end
    /// label. Inside the body EXIT targets the end label and CONTINUE targets the head. Both
    /// targets are restored afterwards, so an enclosing loop's targets apply again.
    /// </summary>
    public bool Generate(IWhileStatement whilst)
    {
      string stKindOfWhile = Adapter.GetOperatorText(Operator.While);
      string stExit = Adapter.GetOperatorText(Operator.Exit);

      if (m_bDisassemble)
      {
        string t = string.Format("{0} ({1}) DO",
          stKindOfWhile,
          ((IExprement)whilst.Condition).ToString());
        AppendComment(t);
      }

      string stWhileLabel = BackEnd.DefineLabel(Adapter.MakeUniqueLabel(stKindOfWhile));

      string stEndWhile = Adapter.MakeUniqueLabel(
        stExit);

      GenerateConditionalJump(whilst.Condition, stEndWhile, true);

      string stRestoreExit = m_stExitLabel;
      m_stExitLabel = stEndWhile;
      string stRestoreCont = m_stContinueLabel;
      m_stContinueLabel = stWhileLabel;

      PushAttributes();

      Adapter.Generate(whilst.Controlled);

      PopAttributes();

      m_stExitLabel = stRestoreExit;
      m_stContinueLabel = stRestoreCont;

      BackEnd.CodeJump(stWhileLabel);

      BackEnd.DefineLabel(stEndWhile);
      if (m_bDisassemble)
      {
        AppendComment(stExit);
      }

      return true;
    }

    /// <summary>
    /// REPEAT layout: head label, body, condition label, jump back to the head while the condition
    /// is false, end label. EXIT targets the end label; CONTINUE targets the condition label, so
    /// the condition is still evaluated.
    /// </summary>
    public bool Generate(IRepeatStatement repeat)
    {
      string stKindOfRepeat = Adapter.GetOperatorText(Operator.Repeat);

      if (m_bDisassemble)
      {
        AppendComment(stKindOfRepeat);
      }

      string stRepeatLabel = BackEnd.DefineLabel(
        Adapter.MakeUniqueLabel(stKindOfRepeat));

      string stRepeatCondLabel = Adapter.MakeUniqueLabel(
        stKindOfRepeat + "__COND");

      string stUntil = Adapter.GetOperatorText(Operator.EndRepeat);

      string stEndRepeat = Adapter.MakeUniqueLabel(
        stUntil);

      string stRestoreExit = m_stExitLabel;
      m_stExitLabel = stEndRepeat;
      string stRestoreCont = m_stContinueLabel;
      m_stContinueLabel = stRepeatCondLabel;

      PushAttributes();

      Adapter.Generate(repeat.Controlled);

      PopAttributes();

      m_stExitLabel = stRestoreExit;
      m_stContinueLabel = stRestoreCont;

      if (m_bDisassemble)
      {
        string t = string.Format("{0} ({1})",
          Adapter.GetOperatorText(Operator.Until),
          ((IExprement)repeat.Condition).ToString());
        AppendComment(t);
      }

      // The breakpoint for the UNTIL condition is placed just before the condition label.
      BackEnd.DefineBreakpoint(repeat.Condition);

      BackEnd.DefineLabel(stRepeatCondLabel);

      GenerateConditionalJump(repeat.Condition, stRepeatLabel, true);

      AppendComment(stUntil);

      BackEnd.DefineLabel(stEndRepeat);

      return true;
    }

    /// <summary>
    /// FOR layout: counter start assignment, head label, jump-if-false on the loop condition to the
    /// end, body, counter label, counter step, jump back to the head, end label. CONTINUE targets
    /// the counter label, so the step still runs; EXIT targets the end label. The condition and the
    /// counter step are expressions supplied by the loop object.
    /// </summary>
    public bool Generate(IForStatement forloop)
    {
      string sFor = Adapter.GetOperatorText(Operator.For);
      string sEnd = Adapter.GetOperatorText(Operator.EndFor);


      if (m_bDisassemble)
      {
        string t = string.Format("{0} {1} TO {2}{3} DO",
          sFor,
          forloop.CounterStart.ToString(),
          forloop.UpperBound.ToString(),
          forloop.By != null ? " BY " + forloop.By.ToString() : string.Empty);
        AppendComment(t);
      }

      PushAttributes();

      Adapter.Generate(forloop.CounterStart);

      // The start assignment's leftover register is released, since nothing uses its value.
      FreeLeftOverRegister();

      PopAttributes();

      string stForEnd = Adapter.MakeUniqueLabel(sEnd);

      string stCounterLoop = Adapter.MakeUniqueLabel(
        sFor + "__COUNT");

      string stForLabel = BackEnd.DefineLabel(
        Adapter.MakeUniqueLabel(sFor));

      BackEnd.DefineBreakpoint(forloop.Condition);

      GenerateConditionalJump(forloop.Condition, stForEnd, true);

      string stRestoreExit = m_stExitLabel;
      m_stExitLabel = stForEnd;
      string stRestoreCont = m_stContinueLabel;
      m_stContinueLabel = stCounterLoop;

      PushAttributes();

      Adapter.Generate(forloop.Controlled);

      PopAttributes();

      m_stExitLabel = stRestoreExit;
      m_stContinueLabel = stRestoreCont;

      BackEnd.DefineLabel(stCounterLoop);

      if (forloop.By != null)
      {
        BackEnd.DefineBreakpoint(forloop.By);
      }

      PushAttributes();

      // The counter expression performs the step; its leftover register is freed like any
      // statement's.
      Adapter.Generate(forloop.Counter);

      FreeLeftOverRegister();

      PopAttributes();

      BackEnd.CodeJump(stForLabel);

      BackEnd.DefineLabel(stForEnd);
      AppendComment(sEnd);

      return true;
    }

    public bool Generate(IExitStatement exit)
    {
      // EXIT outside any loop leaves the label null and trips this assertion.
      BackEnd.Assert(m_stExitLabel != null, "Exit label not defined!");

      BackEnd.CodeJump(m_stExitLabel);

      return true;
    }

    public bool Generate(IContinueStatement cont)
    {
      // CONTINUE outside any loop leaves the label null and trips this assertion.
      BackEnd.Assert(m_stContinueLabel != null, "Continue label not defined!");

      BackEnd.CodeJump(m_stContinueLabel);

      return true;
    }

    /// <summary>
    /// Non-scalar assignments generate both sides as addresses and copy between them with the
    /// smaller of the two sizes, as a string copy for string types. Scalar assignments generate the
    /// right side and then the left side in Write mode with the value pushed. In both cases the
    /// right side's register is left in the frame as the expression's value.
    /// </summary>
    public bool Generate(IAssignmentExpression assign)
    {
      if (m_bDisassemble)
      {
        string t = ((IExprement)assign).ToString();
        AppendComment(t);
      }


      TypeClass tc = assign.LValue.Type.Class;

      IRegister regRead = null;
      IRegister regAddress = null;

      // RValueOnly is set by GenerateRValue; when it is set the store is skipped and only the
      // value is produced.
      bool bRValueOnly = false;

      ExpressionAttribures attr = GetCGAttributes(assign);
      if (attr != null)
      {
        bRValueOnly = attr.RValueOnly;
      }

      if (!Adapter.IsScalar(tc))
      {
        PushAttributes();

        Adapter.Generate(assign.RValue);
        regRead = TopOfStack.Register;

        PopAttributes();

        if (!bRValueOnly)
        {
          PushAttributes();

          Adapter.Generate(assign.LValue);
          regAddress = TopOfStack.Register;

          PopAttributes();

          // For example, STRING(80) (81 bytes) into STRING(20) (21 bytes) copies 21 bytes, and
          // CodeStringCopy then terminates at offset 20. In the opposite direction only the 21
          // source bytes are copied.
          uint sizeRead = (uint)assign.RValue.Type.DeRefType.Size(Scope);
          uint sizeWrite = (uint)assign.LValue.Type.DeRefType.Size(Scope);

          // the smallest size counts...
          if (sizeRead <= sizeWrite)
            sizeWrite = sizeRead;

          if (Adapter.IsString(tc))
          {
            BackEnd.CodeStringCopy(regRead, regAddress, sizeWrite, tc);
          }
          else
          {
            // Memcopy?
            BackEnd.CodeMemcopy(regRead, regAddress, sizeWrite);
          }

          // The destination address register is freed; the source register stays as the result.
          BackEnd.FreeRegister(regAddress);
        }
      }
      else
      {
        PushAttributes();

        Adapter.Generate(assign.RValue);

        regRead = TopOfStack.Register;

        PopAttributes();

        if (!bRValueOnly)
        {
          // The value register travels down in the new frame, so the LValue's Write-mode access
          // stores it, but ownership stays here.
          PushAttributes(regRead);

          Adapter.Generate(assign.LValue);

          PopAttributes();
        }
      }

      // The value stays in the frame. Statement-level callers release it through
      // FreeLeftOverRegister.
      TopOfStack.Register = regRead;

      return true;
    }

    public bool Generate(IJumpStatement gotost)
    {
      if (m_bDisassemble)
      {
        AppendComment(((IExprement)gotost).ToString());
      }

      // Without a condition the jump is unconditional; with one it is taken when the condition is
      // true, because jump-if-false is passed as false.
      if (gotost.Condition == null)
      {
        BackEnd.CodeJump(gotost.Label);
      }
      else
      {
        GenerateConditionalJump(gotost.Condition, gotost.Label, false);
      }

      return true;
    }

    /// <summary>
    /// Defines the label text as it stands, so jumps to that text resolve here.
    /// </summary>
    public bool Generate(ILabelStatement label)
    {
      BackEnd.DefineLabel(label.Text);

      return true;
    }

    public bool Generate(ICommentStatement comment)
    {
      if (m_bDisassemble)
      {
        // The comment text is wrapped in (* and *) before it is appended.
        AppendComment("(*" + comment.Text + "*)");
      }
      return true;
    }

    public bool Generate(IPragmaStatement pragma)
    {
      return true;
    }

    /// <summary>
    /// The expression is evaluated for its effects; whatever register remains is released.
    /// </summary>
    public bool Generate(IExpressionStatement expstat)
    {
      BackEnd.CheckRegisterManager();

      PushAttributes();

      Adapter.Generate(expstat.Expr);

      FreeLeftOverRegister();

      PopAttributes();

      BackEnd.CheckRegisterManager();

      return true;
    }
    #endregion

    #region ICodegeneraions Generate Expressios

    /// <summary>
    /// The Time operator always needs the external get_time function. Any other operator is decided
    /// by the back end. tcWithType defaults to ANY_REAL unless the back end changes it.
    /// </summary>
    public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type,
      ref string stFunctionName, ref TypeClass tcWithType)
    {
      tcWithType = TypeClass.ANY_REAL;

      // special handling for TIME_OF_DAY only available when runtime is loaded
      if (op.Code == Operator.Time)
      {
        stFunctionName = CGConstants.get_time;
        return true;
      }

      return BackEnd.NeedsExternalFunctionCall(
        op,
        type.Class,
        ref stFunctionName,
        ref tcWithType);
    }

    public string[] FunctionsToLinkAlways
    {
      get
      {
        return BackEnd.FunctionsToLinkAlways;
      }
    }

    /// <summary>
    /// Generates an operator expression and leaves its value register in the frame, or branches
    /// directly when a jump request allows it. The order is: assert that no external call is
    /// needed, handle Zero and Sizeof without operands, try a register-memory form, then dispatch
    /// on the operator. Returns false only for an unknown operator.
    /// </summary>
    public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
    {
      // it should not happen that these operations are sent to a RISC framework
      // they are converted by the code adapter to external functions
      string stFunctionName = "";
      TypeClass tc = TypeClass.ANY_REAL;
      BackEnd.Assert(
        !NeedsExternalFunctionCall(op,
           op.Type,
          ref stFunctionName,
          ref tc),
        "Operator needs external function call");

      // Zero and Sizeof produce their value from the back end with no operand registers, as ULINT
      // and DWORD respectively.
      if ((int)op.Code == (int)Operator.Zero)
      {
        IRegister reg = BackEnd.AllocateRegister(TypeClass.ULINT);
        BackEnd.CodeOperator(op.Code, TypeClass.ULINT, null, null, ref reg);
        TopOfStack.Register = reg;
        return true;
      }

      if ((int)op.Code == (int)Operator.Sizeof)
      {
        IRegister reg = BackEnd.AllocateRegister(TypeClass.DWORD);
        BackEnd.CodeOperator(op.Code, TypeClass.DWORD, null, null, ref reg);
        TopOfStack.Register = reg;
        return true;
      }

      // When the back end can use one operand directly from memory, GenerateRegMemOp emits the
      // whole operation and nothing below runs.
      if (GenerateRegMemOp(op, type))
        return true;

      // From 3.5.0 the operand class is taken from the dereferenced type of the first operand.
      TypeClass tcOp = op.Operands[0].Type.Class;

      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
      {
        tcOp = op.Operands[0].Type.DeRefType.Class;
      }

      int iCountOps = op.Operands.Length;

      switch (op.Code)
      {
        // The base and index registers are combined into the base register. The index register is
        // freed and the base register becomes the result.
        case Operator.Index:
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegIndexBase = TopOfStack.Register;

          PopAttributes();

          PushAttributes();

          Adapter.Generate(op.Operands[1]);

          IRegister RegIndexValue = TopOfStack.Register;

          PopAttributes();

          IRegister RegIndexDest = null;
          BackEnd.CodeOperator(op.Code, TypeClass.DINT, RegIndexBase, RegIndexValue, ref RegIndexDest);

          BackEnd.FreeRegister(RegIndexValue);

          TopOfStack.Register = RegIndexBase;
          break;

        // Assign passes the first operand's register through as its own value.
        case Operator.Assign:
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister reg = TopOfStack.Register;

          PopAttributes();

          TopOfStack.Register = reg;

          break;

        case Operator.NE: // <>
        case Operator.Equal: // =
        case Operator.GR: // >
        case Operator.GE: // >=
        case Operator.LE: // <=
        case Operator.LES: //<
        case Operator.Less:
        case Operator.Greater:
        case Operator.Less_Equal:
        case Operator.Greater_Equal:
        case Operator.EQ_BOOL:
        case Operator.NE_BOOL:
          {
            // The jump request is read from the current frame before any child frames are pushed.
            bool bOptimizeJump = TopOfStack.OptimizeJump;

            IExpression expr1 = op.Operands[0];
            IExpression expr2 = op.Operands[1];

            IExpression exprGenerated = null;
            IRegister regGenerated = null;
            // When one operand is a literal, GenerateOpConst may finish the comparison. If it
            // returns false it may still have generated the non-literal side, reported in
            // exprGenerated and regGenerated, and that side is not generated again below.
            if (GenerateOpConst(op.Code, tcOp, expr1, expr2, out exprGenerated, out regGenerated))
            {
              break;
            }

            // optimize non-commutative comparisons by swapping operands
            expr1 = op.Operands[0];
            expr2 = op.Operands[1];
            bool swapped = false;
            // The operand with the greater nesting depth is generated first, but each register
            // keeps its original position, so the comparison still means reg1 op reg2. For
            // example, a < (b + c*d) with depths 0 and 2 generates the sum first into reg2 and
            // then a into reg1.
            if (anNestingDepths[0] < anNestingDepths[1])
            {
              expr1 = op.Operands[1];
              expr2 = op.Operands[0];
              swapped = true;
            }

            IRegister reg1 = null;
            IRegister reg2 = null;

            if (expr1 != exprGenerated)
            {
              PushAttributes();

              Adapter.Generate(expr1);

              if (swapped)
              {
                reg2 = TopOfStack.Register;
              }
              else
              {
                reg1 = TopOfStack.Register;
              }

              PopAttributes();
            }
            else
            {
              if (swapped)
              {
                reg2 = regGenerated;
              }
              else
              {
                reg1 = regGenerated;
              }
            }

            if (expr2 != exprGenerated)
            {
              PushAttributes();

              Adapter.Generate(expr2);

              if (swapped)
              {
                reg1 = TopOfStack.Register;
              }
              else
              {
                reg2 = TopOfStack.Register;
              }

              PopAttributes();
            }
            else
            {
              if (swapped)
              {
                reg1 = regGenerated;
              }
              else
              {
                reg2 = regGenerated;
              }
            }

            // Under a jump request, the condition is negated for jump-if-false and the back end is
            // asked for a compare-and-branch. On success, clearing Label and Register tells
            // GenerateConditionalJump that the branch is already emitted.
            if (bOptimizeJump)
            {
              BackEnd.Assert(TopOfStack.Label != null, "Label not known");

              Operator opJump = op.Code;
              if (TopOfStack.JumpIfFalse)
              {
                opJump = Adapter.NegateCondition(opJump);
              }
              if (BackEnd.CodeJump(opJump, tcOp, reg1, reg2, TopOfStack.Label))
              {
                TopOfStack.Register = null;
                TopOfStack.Label = null;

                BackEnd.FreeRegister(reg1);
                BackEnd.FreeRegister(reg2);

                break;
              }
            }

            // Without a direct branch the result is materialised in reg1. Boolean operands, and
            // from 3.5.5 float operands, get a fresh BOOL register instead, since their register
            // classes do not fit the result.
            IRegister RegResult = reg1;

            if (reg1.Type == RegisterType.Boolean)
            {
              RegResult = BackEnd.AllocateRegister(TypeClass.BOOL);
            }
            if (reg1.Type == RegisterType.Float
              && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
              RegResult = BackEnd.AllocateRegister(TypeClass.BOOL);
            }

            BackEnd.CodeOperator(
              op.Code,
              tcOp,
              reg1,
              reg2,
              ref RegResult);

            // A boolean or float first operand is freed because the result lives elsewhere.
            // Otherwise a partner register still attached to the result is freed and detached,
            // because a comparison result needs only one register.
            if (reg1.Type == RegisterType.Boolean)
            {
              BackEnd.FreeRegister(reg1);
            }
            else if (RegResult.PartnerReg != null)
            {
              BackEnd.FreeRegister(RegResult.PartnerReg);
              RegResult.PartnerReg = null;
            }

            if (reg1.Type == RegisterType.Float
              && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
              BackEnd.FreeRegister(reg1);
            }

            BackEnd.FreeRegister(reg2);

            TopOfStack.Register = RegResult;
          }
          break;

        case Operator.Instruction_Iterator:
          // nothing to do
          break;

        // AND and OR variants with short-circuit evaluation; see GenerateShortCircuit.
        case Operator.And2: // ANDM, &
        case Operator.Or2: // ORM
          GenerateShortCircuit(op, type);
          break;
        case Operator.Min:
        case Operator.Max:
        case Operator.Mod:
        case Operator.Shl:
        case Operator.Shr:
        case Operator.Rol:
        case Operator.Ror:
        case Operator.Xor:
        case Operator.And:
        case Operator.AndN:
        case Operator.Or:
        case Operator.OrN:
        case Operator.XorN:
        case Operator.Sar:
        case Operator.Push:
        case Operator.Pop:
        case Operator.Swap:
        case Operator.Expt:
          // These operators are binary only, as the assertion checks; the literal shortcut and the
          // depth-based order are the same as for comparisons.
          BackEnd.Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

          TypeClass tRes = type.Class;
          IExpression exp1 = op.Operands[0];
          IExpression exp2 = op.Operands[1];

          IExpression exprGeneratedBitOps = null;
          IRegister regGeneratedBitOps = null;
          if (GenerateOpConst(op.Code, tRes, exp1, exp2, out exprGeneratedBitOps, out regGeneratedBitOps))
          {
            break;
          }

          // optimize non-commutative comparisons by swapping operands
          bool swappedBitOps = false;
          if (anNestingDepths[0] < anNestingDepths[1])
          {
            exp1 = op.Operands[1];
            exp2 = op.Operands[0];
            swappedBitOps = true;
          }

          IRegister regExp1 = null;
          IRegister regExp2 = null;

          if (exp1 != exprGeneratedBitOps)
          {
            PushAttributes();

            Adapter.Generate(exp1);

            if (swappedBitOps)
            {
              regExp2 = TopOfStack.Register;
            }
            else
            {
              regExp1 = TopOfStack.Register;
            }

            PopAttributes();
          }
          else
          {
            if (swappedBitOps)
            {
              regExp2 = regGeneratedBitOps;
            }
            else
            {
              regExp1 = regGeneratedBitOps;
            }
          }

          if (exp2 != exprGeneratedBitOps)
          {
            PushAttributes();

            Adapter.Generate(exp2);

            if (swappedBitOps)
            {
              regExp1 = TopOfStack.Register;
            }
            else
            {
              regExp2 = TopOfStack.Register;
            }

            PopAttributes();
          }
          else
          {
            if (swappedBitOps)
            {
              regExp1 = regGeneratedBitOps;
            }
            else
            {
              regExp2 = regGeneratedBitOps;
            }
          }

          // When the back end writes commutative results into the second operand, the result is
          // taken from regExp2 and regExp1 is freed. Otherwise the result is in regExp1. For
          // example, a + b on such a back end leaves the sum in b's register.
          if (DestIsSecondOp && Adapter.IsCommutative(op.Code))
          {
            BackEnd.CodeOperator(op.Code, tRes, regExp1, regExp2, ref regExp2);
            BackEnd.FreeRegister(regExp1);
            TopOfStack.Register = regExp2;
          }
          else
          {
            BackEnd.CodeOperator(op.Code, tRes, regExp1, regExp2, ref regExp1);
            BackEnd.FreeRegister(regExp2);
            TopOfStack.Register = regExp1;
          }

          break;

        // MOVE copies the operand into a new register of the result class and frees the source.
        case Operator.Move: // MOVE
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegMoveSrc = TopOfStack.Register;

          PopAttributes();

          IRegister RegMoveDest = BackEnd.AllocateRegister(type.Class);

          BackEnd.CodeOperator(op.Code, type.Class, RegMoveSrc, null, ref RegMoveDest);

          BackEnd.FreeRegister(RegMoveSrc);

          TopOfStack.Register = RegMoveDest;
          break;

        // Unary operators overwrite their operand register with the result.
        case Operator.Not: //NOT
        case Operator.Negate:
        case Operator.Sqrt:
        case Operator.Ln:
        case Operator.Log:
        case Operator.Exp:
        case Operator.Sin:
        case Operator.Cos:
        case Operator.Tan:
        case Operator.Asin:
        case Operator.Acos:
        case Operator.Atan:
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegOne = TopOfStack.Register;

          PopAttributes();

          BackEnd.CodeOperator(op.Code, type.Class, RegOne, null, ref RegOne);

          TopOfStack.Register = RegOne;
          break;

        case Operator.Abs: // ABS
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegAbs = TopOfStack.Register;

          PopAttributes();

          TopOfStack.Register = RegAbs;

          // only signed values have to be changed
          if (!Adapter.IsSigned(tcOp))
          {
            break;
          }

          BackEnd.CodeOperator(op.Code, type.Class, RegAbs, null, ref RegAbs);
          break;

        case Operator.InitialValue:
          BackEnd.Assert(false, "Operator INI not defined!");
          break;

        case Operator.Time:
          BackEnd.Assert(false, "Operator time needs external function call");
          break;

        case Operator.Add: // +
        case Operator.Multiply: // *
        case Operator.Substraction: // -
        case Operator.Division: // /
          // Arithmetic keeps source order because subtraction and division are not commutative;
          // the literal shortcut still applies.
          TypeClass tcUnary = type.Class;
          IExpression exprUnary = op.Operands[0];
          IExpression exprUnaryDummy = op.Operands[1];
          IExpression exprGeneratedUnary = null;
          IRegister regGeneratedUnary = null;
          if (GenerateOpConst(op.Code, tcUnary, exprUnary, exprUnaryDummy, out exprGeneratedUnary, out regGeneratedUnary))
          {
            break;
          }

          IRegister regUnary = null;
          IRegister regDummy = null;
          if (exprUnary != exprGeneratedUnary)
          {
            PushAttributes();

            Adapter.Generate(exprUnary);

            regUnary = TopOfStack.Register;

            PopAttributes();
            // A dividend that is an intermediate result is widened by CodeExtendRegister before
            // the division. That only has an effect on IRiscBackEnd6 back ends.
            if (op.Code == Operator.Division  // operator /
              && IsIntermediateResult(exprUnary))
            {
              CodeExtendRegister(tcUnary, regUnary);
            }
          }
          else
          {
            regUnary = regGeneratedUnary;
          }

          if (exprUnaryDummy != exprGeneratedUnary)
          {
            PushAttributes();

            Adapter.Generate(exprUnaryDummy);

            regDummy = TopOfStack.Register;

            PopAttributes();
          }
          else
          {
            regDummy = regGeneratedUnary;
          }

          BackEnd.CodeOperator(op.Code, tcUnary, regUnary, regDummy, ref regUnary);


          BackEnd.FreeRegister(regDummy);
          TopOfStack.Register = regUnary;
          break;

        // LIMIT(MN, IN, MX) is built as MIN(MAX(MN, IN), MX), with the result register chosen by
        // DestIsSecondOp. For example, MN 0, IN 150 and MX 100 give MAX 150 and then MIN 100.
        case Operator.Limit: // LIMIT
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegGInSel = TopOfStack.Register;

          PopAttributes();

          PushAttributes();

          Adapter.Generate(op.Operands[1]);

          IRegister RegIn0Sel = TopOfStack.Register;

          PopAttributes();

          if (DestIsSecondOp)
          {
            BackEnd.CodeOperator(Operator.Max, type.Class, RegGInSel, RegIn0Sel, ref RegIn0Sel);
            BackEnd.FreeRegister(RegGInSel);
          }
          else
          {
            BackEnd.CodeOperator(Operator.Max, type.Class, RegGInSel, RegIn0Sel, ref RegGInSel);
            BackEnd.FreeRegister(RegIn0Sel);
          }

          PushAttributes();

          Adapter.Generate(op.Operands[2]);

          IRegister RegIn1Sel = TopOfStack.Register;

          PopAttributes();

          if (DestIsSecondOp)
          {
            BackEnd.CodeOperator(Operator.Min, type.Class, RegIn0Sel, RegIn1Sel, ref RegIn1Sel);
            BackEnd.FreeRegister(RegIn0Sel);

            TopOfStack.Register = RegIn1Sel;
          }
          else
          {
            BackEnd.CodeOperator(Operator.Min, type.Class, RegGInSel, RegIn1Sel, ref RegGInSel);
            BackEnd.FreeRegister(RegIn1Sel);

            TopOfStack.Register = RegGInSel;
          }
          break;

        // MUX(K, v0, ..., vn) tests K against 0 up to n-1 in turn. On a mismatch it jumps to the
        // next test; on a match it moves that value into a shared result register and jumps to the
        // end. The last value needs no test and serves any other K. For example, MUX(K, a, b, c)
        // with K = 1 skips a and yields b, and K = 5 falls through to c.
        case Operator.Mux: // MUX
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister RegIn = TopOfStack.Register;

          PopAttributes();

          // because we dont know if we have to change the register state
          // alloc and copy
          string stMoveEnd = Adapter.MakeUniqueLabel(
            string.Concat(Operator.Mux.ToString(), "_END"));

          string stMoveNext = string.Concat(
            Operator.Mux.ToString(), "_NEXT");

          string stLabel = "";

          IRegister RegResultMove = BackEnd.AllocateRegister(type.Class);

          for (int i = 1; i < iCountOps; i++)
          {
            if (i > 1)
            {
              // The "next" label made in the previous iteration is defined at the start of this
              // one, where its mismatch jump lands.
              BackEnd.DefineLabel(stLabel);
            }
            if (i < iCountOps - 1)
            {
              stLabel = Adapter.MakeUniqueLabel(stMoveNext + i.ToString());

              IRegister RegResult = null;
              // From 3.5.10 the comparison register has the selector's class; earlier it is always
              // DINT.
              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
              {
                RegResult = BackEnd.AllocateRegister(tcOp);
              }
              else
              {
                RegResult = BackEnd.AllocateRegister(TypeClass.DINT);
              }

              m_Int64Union.m_long = i - 1;

              if (!BackEnd.CodeOperatorConst(Operator.NE, tcOp, RegIn, m_Int64Union.m_long, ref RegResult, false))
              {
                BackEnd.CodeLoadConstant(
                  m_Int64Union.m_long,
                  tcOp,
                  RegResult);

                BackEnd.CodeOperator(Operator.NE,
                  tcOp, RegIn, RegResult,
                  ref RegResult);
              }

              BackEnd.CodeJump(RegResult, stLabel, false);

              BackEnd.FreeRegister(RegResult);
            }

            PushAttributes();

            Adapter.Generate(op.Operands[i]);

            IRegister RegTResult = TopOfStack.Register;

            PopAttributes();

            BackEnd.CodeMove(
              RegTResult,
              RegResultMove);

            BackEnd.FreeRegister(RegTResult);

            if (i < iCountOps - 1)
            {
              BackEnd.CodeJump(stMoveEnd);
            }
          }

          BackEnd.DefineLabel(stMoveEnd);

          BackEnd.FreeRegister(RegIn);

          TopOfStack.Register = RegResultMove;
          break;

        // SEL(G, IN0, IN1) jumps to the IN1 branch when G is not 0 and otherwise evaluates IN0
        // into regresult. IN1's branch moves its value into regresult, so both paths end with the
        // value in the same register.
        case Operator.Sel: // SEL
          PushAttributes();

          Adapter.Generate(op.Operands[0]);

          IRegister Condition = TopOfStack.Register;

          PopAttributes();

          string labelindexend = Adapter.MakeUniqueLabel(string.Concat(Operator.Sel.ToString(), "_END"));
          string labelindexnext = Adapter.MakeUniqueLabel(string.Concat(Operator.Sel.ToString(), "_NEXT"));

          if (!BackEnd.CodeJump(Operator.NE, TypeClass.BOOL, Condition, 0, labelindexnext))
          {
            // Fallbacks when no compare-and-branch exists: compare against an immediate, or
            // against a loaded BOOL zero, then jump when the result is true.
            if (!BackEnd.CodeOperatorConst(Operator.NE, TypeClass.BOOL, Condition, 0, ref Condition, false))
            {
              IRegister regtemp = BackEnd.AllocateRegister(TypeClass.BOOL);
              BackEnd.CodeLoadConstant(0, TypeClass.BOOL, regtemp);
              BackEnd.CodeOperator(Operator.NE, TypeClass.BOOL, Condition, regtemp, ref Condition);
              BackEnd.FreeRegister(regtemp);
            }
            BackEnd.CodeJump(Condition, labelindexnext, false);
          }
          BackEnd.FreeRegister(Condition);

          PushAttributes();

          Adapter.Generate(op.Operands[1]);

          IRegister regresult = TopOfStack.Register;

          PopAttributes();

          BackEnd.CodeJump(labelindexend);

          BackEnd.DefineLabel(labelindexnext);

          PushAttributes();

          Adapter.Generate(op.Operands[2]);

          IRegister regresult2 = TopOfStack.Register;

          PopAttributes();

          BackEnd.CodeMove(regresult2, regresult);

          BackEnd.DefineLabel(labelindexend);

          BackEnd.FreeRegister(regresult2);

          TopOfStack.Register = regresult;

          break;

        default:
          BackEnd.Assert(false, "RiscFrontEnd: Unknown operator");
          return false;
      }

      return true;
    }

    /// <summary>
    /// Used only with an IRiscBackEndWithMemoryOperands2 back end, for binary operators without
    /// literal operands. The second operand is preferred as the memory operand. The first may take
    /// that role only when the operator is commutative. For example, a - b with only a in memory
    /// returns false. The register side must be scalar and have a data location.
    /// </summary>
    private bool GenerateRegMemOp(IOperatorExpression op, ICompiledType type)
    {
      switch (op.Code)
      {
        case Operator.Add: // ADD+
        case Operator.Multiply: // *
        case Operator.Substraction: // -
        case Operator.Division: // /

        case Operator.Shl:
        case Operator.Shr:
        case Operator.Rol:
        case Operator.Ror:
        case Operator.Xor:
        case Operator.And: // AND
        case Operator.AndN:
        case Operator.Or: // OR
        case Operator.OrN:
        case Operator.XorN:
        case Operator.Sar:
        case Operator.NE: // <>
        case Operator.Equal: // =
        case Operator.GR: // >
        case Operator.GE: // >=
        case Operator.LE: // <=
        case Operator.LES: //<
        case Operator.Push:
        case Operator.Pop:
        case Operator.Swap:
        case Operator.Expt:
        case Operator.Less:
        case Operator.Greater:
        case Operator.Less_Equal:
        case Operator.Greater_Equal:
        case Operator.EQ_BOOL:
        case Operator.NE_BOOL:

          IRiscBackEndWithMemoryOperands2 memBackend = BackEnd
            as IRiscBackEndWithMemoryOperands2;

          if (memBackend == null)
            return false;

          if (op.Operands.Length != 2)
            return false;

          // no literals in memory optimized ops
          if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
            return false;

          IExpression opReg = null;
          IExpression opMem = null;

          if (memBackend.IsMemoryOperand(op.Operands[1], op.Operands[1].Type.DeRefType.Class, op.Code))
          {
            opReg = op.Operands[0];
            opMem = op.Operands[1];
          }

          if (opReg == null && Adapter.IsCommutative(op.Code)
            && memBackend.IsMemoryOperand(op.Operands[0], op.Operands[0].Type.DeRefType.Class, op.Code))
          {
            opReg = op.Operands[1];
            opMem = op.Operands[0];
          }

          if (opReg == null)
            return false;

          TypeClass tc = opReg.Type.DeRefType.Class;

          // must be of a scalar type
          if (!Adapter.IsScalar(tc))
            return false;

          // must be able to retrieve offset
          if (opReg.DataLocation(Scope) == null)
            return false;

          PushAttributes();
          Adapter.Generate(opReg);

          IRegister reg = TopOfStack.Register;

          PopAttributes();

          // The back end combines the register operand with the memory operand and may return a
          // different register in reg, which becomes the result.
          memBackend.CodeRegisterMemoryOperatorEx(op.Code, tc, ref reg, opMem);

          TopOfStack.Register = reg;

          return true;

        default:
          return false;
      }
    }

    public bool NeedsExternalFunctionCall(IConversionExpression conv,
      ref string stFunctionName, ref TypeClass tcWithType)
    {
      return BackEnd.NeedsExternalFunctionCall(conv,
        ref stFunctionName,
        ref tcWithType);
    }

    /// <summary>
    /// Code-generation attributes of an expression are stored through an ICodeAdapter2 adapter when
    /// available, otherwise on the expression itself. Labels, switch registers, RValueOnly and
    /// overriding access modes are kept there.
    /// </summary>
    private ExpressionAttribures GetCGAttributes(IExprement expr)
    {
      if (m_codeadapter is ICodeAdapter2)
      {
        return (m_codeadapter as ICodeAdapter2).GetCGAttributes(expr) as ExpressionAttribures;
      }
      else
      {
        return expr.CGAttributes as ExpressionAttribures;
      }
    }

    private void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
    {
      if (m_codeadapter is ICodeAdapter2)
      {
        (m_codeadapter as ICodeAdapter2).SetCGAttributes(expr, attr);
      }
      else
      {
        expr.CGAttributes = attr;
      }
    }

    /// <summary>
    /// Conversions copy the outer expression's attributes to the inner one before generating it and
    /// copy them back afterwards, so values such as a call instance's location pass through the
    /// conversion. The inner expression writes the current frame's register, which CodeConvert then
    /// replaces with the converted register.
    /// </summary>
    public bool Generate(IConversionExpression conv)
    {
      string stFunctionName = "";
      TypeClass tcWithType = TypeClass.ANY_REAL;
      BackEnd.Assert(
        !NeedsExternalFunctionCall(conv,
        ref stFunctionName,
        ref tcWithType),
        "Conversion needs external function call");

      // copy intermediate value attributes from conv to exp
      SetCGAttributes(conv.Exp, GetCGAttributes(conv));

      // the Generate call may change ValueLocation of attribute ICallInstanceExpression.Attibutes
      Adapter.Generate(conv.Exp);


      // From 3.5.8, conversions between identical STRING, WSTRING, REAL or LREAL types emit
      // nothing and keep the inner register.
      bool bConversion = true;
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
      {
        if ((conv.From == TypeClass.STRING && conv.To == TypeClass.STRING)
          || (conv.From == TypeClass.WSTRING && conv.To == TypeClass.WSTRING)
          || (conv.From == TypeClass.REAL && conv.To == TypeClass.REAL)
          || (conv.From == TypeClass.LREAL && conv.To == TypeClass.LREAL))
        {
          bConversion = false;
        }
      }

      if (bConversion)
      {
        IRegister Reg = TopOfStack.Register;

        IRegister RegResult =
          BackEnd.CodeConvert(Reg,
          conv.From, conv.To, conv.Implicit);

        TopOfStack.Register = RegResult;
      }

      // copy intermediate value attributes back
      SetCGAttributes(conv, GetCGAttributes(conv.Exp));

      return true;
    }

    public bool Generate(IThisExpression thisexp, IExpression expInstead)
    {
      PushAttributes();

      Adapter.Generate(expInstead);

      PopAttributes();

      return true;
    }

    /// <summary>
    /// Overload without the misaligned flag; it treats the access as aligned.
    /// </summary>
    public bool GenerateInstanceAccess(
        IDeRefAccessExpression deref,
        int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
        IAccessMode am)
    {
      return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am, false);
    }

    /// <summary>
    /// Accesses a member at an offset from the InstancePointer register that Generate(ICompiledPOU)
    /// loaded. Reads, writes and Set/Reset follow GenerateVarRelative, and atomic 64-bit accesses
    /// are tried for L-types on capable back ends. The index register is freed at the end.
    /// </summary>
    public bool GenerateInstanceAccess(
      IDeRefAccessExpression deref,
      int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      IAccessMode am,
      bool bMisalignedParam)
    {
      IRegister RegIndex;
      int nScale;
      HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);

      // load instance pointer
      IRegister ptr = BackEnd.InstancePointer;

      // When the access mode includes Read together with Address, the result is the member's
      // address in a new POINTER register.
      if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
      {
        IRegister reg = BackEnd.AllocateRegister(TypeClass.POINTER);

        BackEnd.CodeLoadAddress(
          ptr,
          RegIndex,
          nOffset,
          reg,
          nScale);

        TopOfStack.Register = reg;
      }
      else
      {
        bool bMisaligned = false;
        IRiscBackEndMisalignedAccess MBackEnd = null;
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
        {
          // From 3.5.7 misalignment comes from the caller's flag and is dropped when the back end
          // cannot do misaligned access.
          bMisaligned = bMisalignedParam;
          MBackEnd = BackEnd as IRiscBackEndMisalignedAccess;

          //fallback if there is no MisalignedBackend, the variable will be
          // accessed via FramePointer and not via Instancepointer
          if (bMisaligned && MBackEnd == null)
          {
            bMisaligned = false;
          }
        }
        else
        {
          // pragma pack
          if (BackEnd is IRiscBackEndMisalignedAccess
            && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
          {
            // Before 3.5.7 (but from 3.4.3), misalignment is inferred from the pack mode of the
            // instance type's signature, and only for members larger than one byte. Pack mode 1
            // always counts; from 3.5.6 modes 0 to 3 count. For example, pack mode 2 with an INT
            // member counts under 3.5.6 but not under 3.5.0.
            IUserdefType userdeftype = deref.Type as IUserdefType;

            if (userdeftype != null)
            {
              ISignature4 sign =
                Adapter.FindSignature(userdeftype.SignatureId) as ISignature4;

              if (sign != null)
              {
                // only bigger types are handled
                if (Adapter.GetTypeSize(ctype.Class) > 1)
                {
                  if (sign.PackMode == 1
                    ||
                    (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                    && sign.PackMode >= 0 && sign.PackMode < 4))
                  {
                    MBackEnd = BackEnd as IRiscBackEndMisalignedAccess;
                    bMisaligned = true;
                  }
                }
              }
            }
          }
        }

        if (am.GetAccessMode(AccessModeFlags.Read))
        {
          bool bAtomic64NotNeededNitLoaded = false;
          if (Adapter.IsLType(ctype.Class)
            && BackEnd is IAtomicLoadStore64BackEnd)
          {
            // Atomic 64-bit loads apply always for compilers from 3.5.11 up to but not including
            // 3.5.12, and from 3.5.12 only for aligned members.
            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
              && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
              || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
              && !bMisaligned))
            {
              IRegister reg = (BackEnd as IAtomicLoadStore64BackEnd).CodeLoadAbsoluteAtomic64(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                nScale,
                ref bAtomic64NotNeededNitLoaded);

              if (bAtomic64NotNeededNitLoaded)
              {
                // A successful atomic load must never be combined with misalignment.
                BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
                TopOfStack.Register = reg;
              }
            }
          }

          if (!bAtomic64NotNeededNitLoaded)
          {
            IRegister reg = BackEnd.AllocateRegister(ctype.Class);

            if (bMisaligned)
            {
              MBackEnd.CodeLoadMisaligned(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reg,
                nScale
              );
            }
            else
            {
              BackEnd.CodeLoad(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reg,
                nScale
                );
            }

            TopOfStack.Register = reg;
          }
        }
        else if (am.GetAccessMode(AccessModeFlags.Write))
        {
          // Same version window as for loads. The back end returns true only when it emitted the
          // atomic store itself.
          bool bAtomic64NotNeededNotStored = false;
          if (Adapter.IsLType(ctype.Class)
            && BackEnd is IAtomicLoadStore64BackEnd)
          {
            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
              && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
              || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
              && !bMisaligned))
            {
              bAtomic64NotNeededNotStored = (BackEnd as IAtomicLoadStore64BackEnd).CodeStoreAbsoluteAtomic64(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                nScale,
                TopOfStack.Register);

              if (bAtomic64NotNeededNotStored)
              {
                BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
              }
            }
          }

          if (!bAtomic64NotNeededNotStored)
          {
            if (bMisaligned)
            {
              MBackEnd.CodeStoreMisaligned(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                TopOfStack.Register,
                nScale);
            }
            else
            {
              BackEnd.CodeStore(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                TopOfStack.Register,
                nScale);
            }
          }
        }
        else if (am.GetAccessMode(AccessModeFlags.Set) ||
          am.GetAccessMode(AccessModeFlags.Reset))
        {
          string stLabelSS = Adapter.MakeUniqueLabel(
            "SETRESET_END");

          // The frame's value decides Set/Reset. A value of 0 skips the store; otherwise Set
          // stores the value and Reset stores 0.
          IRegister reg = TopOfStack.Register;

          GenerateJump(
            Operator.Equal,
            ctype.Class,
            reg,
            0,
            stLabelSS);

          if (am.GetAccessMode(AccessModeFlags.Set))
          {
            if (bMisaligned)
            {
              MBackEnd.CodeStoreMisaligned(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reg,
                nScale);
            }
            else
            {
              BackEnd.CodeStore(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reg,
                nScale);
            }
          }
          else
          {
            IRegister reset = BackEnd.AllocateRegister(TypeClass.DWORD);

            BackEnd.CodeLoadConstant(0, TypeClass.DWORD, reset);

            if (bMisaligned)
            {
              MBackEnd.CodeStoreMisaligned(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reset,
                nScale);
            }
            else
            {
              BackEnd.CodeStore(
                ctype.Class,
                ptr,
                RegIndex,
                nOffset,
                reset,
                nScale);
            }

            BackEnd.FreeRegister(reset);
          }

          BackEnd.DefineLabel(stLabelSS);
        }
        else
          BackEnd.Assert(false, "AccessMode not defined!");
      }

      HandleIndexPostLoad(indexinfo, RegIndex);

      return true;
    }

    public bool Generate(
      IDeRefAccessExpression deref,
      int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      IAccessMode am)
    {
      return Generate(deref, nOffset, indexinfo, ctype, am, false);
    }

    /// <summary>
    /// Accesses memory at an offset from a pointer computed by generating deref.Base. Misalignment
    /// rules follow GenerateInstanceAccess, with an extra USERDEF check in the old path. The
    /// pointer register is freed at the end unless a POINTER load reused it as its destination.
    /// </summary>
    public bool Generate(
      IDeRefAccessExpression deref,
      int nOffset,
      IIndexInfo indexinfo,
      ICompiledType ctype,
      IAccessMode am,
      bool bMisalignedParam)
    {
      IRegister RegIndex;
      int nScale;
      HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale);

      PushAttributes();

      Adapter.Generate(deref.Base);

      IRegister regPointer = TopOfStack.Register;

      PopAttributes();

      // Address-only access returns early after freeing the pointer and index registers; the
      // computed address is the result.
      if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
      {
        IRegister reg = BackEnd.AllocateRegister(TypeClass.POINTER);

        BackEnd.CodeLoadAddress(
          regPointer,
          RegIndex,
          nOffset,
          reg,
          nScale);

        BackEnd.FreeRegister(regPointer);

        HandleIndexPostLoad(indexinfo, RegIndex);

        TopOfStack.Register = reg;

        return true;
      }

      bool bMisaligned = false;
      IRiscBackEndMisalignedAccess MBackEnd = null;
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
      {
        bMisaligned = bMisalignedParam;
        MBackEnd = BackEnd as IRiscBackEndMisalignedAccess;

        //fallback if there is no MisalignedBackend, the variable will be
        // accessed via FramePointer and not via Instancepointer
        if (bMisaligned && MBackEnd == null)
        {
          bMisaligned = false;
        }
      }
      else
      {
        // pragma pack
        if (BackEnd is IRiscBackEndMisalignedAccess
          && deref.Type.Class == TypeClass.USERDEF
          && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
        {
          IUserdefType userdeftype = deref.Type as IUserdefType;
          if (userdeftype != null)
          {
            ISignature4 sign =
              Adapter.FindSignature(userdeftype.SignatureId) as ISignature4;

            if (sign != null)
            {
              // only bigger types are handled
              if (Adapter.GetTypeSize(ctype.Class) > 1)
              {
                if (sign.PackMode == 1
                  ||
                  (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                  && sign.PackMode >= 0 && sign.PackMode < 4))
                {
                  MBackEnd = BackEnd as IRiscBackEndMisalignedAccess;
                  bMisaligned = true;
                }
              }
            }
          }
        }
      }

      bool bFreeInstancePointer = true;
      if (am.GetAccessMode(AccessModeFlags.Read))
      {
        bool bAtomic64NotNeededNitLoaded = false;
        if (Adapter.IsLType(ctype.Class)
          && BackEnd is IAtomicLoadStore64BackEnd)
        {
          if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
            && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
            || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
            && !bMisaligned))
          {
            IRegister reg = (BackEnd as IAtomicLoadStore64BackEnd).CodeLoadAbsoluteAtomic64(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              nScale,
              ref bAtomic64NotNeededNitLoaded);

            if (bAtomic64NotNeededNitLoaded)
            {
              BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
              TopOfStack.Register = reg;
            }
          }
        }

        if (!bAtomic64NotNeededNitLoaded)
        {
          IRegister reg = null;
          // When the back end reports the InstancePointerReused property, a POINTER member is
          // loaded into the pointer register itself. That register then holds the result and must
          // not be freed below.
          if (ctype.Class == TypeClass.POINTER
            && BackEnd is IRiscBackEnd4
            && (BackEnd as IRiscBackEnd4).GetProperty(CodegeneratorProperties.InstancePointerReused))
          {
            reg = regPointer;
            bFreeInstancePointer = false;
          }
          else
          {
            reg =
              BackEnd.AllocateRegister(ctype.Class);
          }

          if (bMisaligned)
          {
            MBackEnd.CodeLoadMisaligned(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reg,
              nScale);
          }
          else
          {
            BackEnd.CodeLoad(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reg,
              nScale);
          }

          TopOfStack.Register = reg;
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Write))
      {
        bool bAtomic64NotNeededNotStored = false;
        if (Adapter.IsLType(ctype.Class)
          && BackEnd is IAtomicLoadStore64BackEnd)
        {
          if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)
            && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
            || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)
            && !bMisaligned))
          {
            bAtomic64NotNeededNotStored = (BackEnd as IAtomicLoadStore64BackEnd).CodeStoreAbsoluteAtomic64(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              nScale,
              TopOfStack.Register);

            if (bAtomic64NotNeededNotStored)
            {
              BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
            }
          }
        }

        if (!bAtomic64NotNeededNotStored)
        {
          if (bMisaligned)
          {
            MBackEnd.CodeStoreMisaligned(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              TopOfStack.Register,
              nScale);
          }
        }
      }
      else if (am.GetAccessMode(AccessModeFlags.Set) ||
        am.GetAccessMode(AccessModeFlags.Reset))
      {
        string stLabelSS = Adapter.MakeUniqueLabel(
          "SETRESET_END");

        IRegister reg = TopOfStack.Register;

        GenerateJump(
          Operator.Equal,
          ctype.Class,
          reg,
          0,
          stLabelSS);

        if (am.GetAccessMode(AccessModeFlags.Set))
        {
          if (bMisaligned)
          {
            MBackEnd.CodeStoreMisaligned(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reg,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reg,
              nScale);
          }
        }
        else
        {
          IRegister reset = BackEnd.AllocateRegister(TypeClass.DWORD);

          BackEnd.CodeLoadConstant(0, TypeClass.DWORD, reset);

          if (bMisaligned)
          {
            MBackEnd.CodeStoreMisaligned(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reset,
              nScale);
          }
          else
          {
            BackEnd.CodeStore(
              ctype.Class,
              regPointer,
              RegIndex,
              nOffset,
              reset,
              nScale);
          }

          BackEnd.FreeRegister(reset);
        }

        BackEnd.DefineLabel(stLabelSS);
      }
      else
        BackEnd.Assert(false, "AccessMode not defined!");

      HandleIndexPostLoad(indexinfo, RegIndex);

      if (bFreeInstancePointer)
      {
        BackEnd.FreeRegister(regPointer);
      }

      return true;
    }

    /// <summary>
    /// One range entry in a CASE label list. It jumps past itself when the switch value is below
    /// Low or above High, and otherwise jumps to the CASE body label. The switch register and body
    /// label come from the attributes that Generate(ICaseLabelStatement) set on this expression.
    /// For example, with range 3..7 and switch value 9, the greater-than test on 7 skips the entry.
    /// </summary>
    public bool Generate(ICaseRangeExpression caserange)
    {
      string stCaseRangeEnd = Adapter.MakeUniqueLabel("__CaseRangeEnd__");

      TypeClass tcLow = caserange.Low.Type.Class;

      IRegister regSwitch = GetRegSwitch(caserange);
      string stRealLabel = GetLabel(caserange);

      BackEnd.Assert(regSwitch != null, "Case range switch register == null");
      BackEnd.Assert(stRealLabel != null, "Case range switch label == null");

      // Despite its name, bNeedReg turns true when the literal bound has been handled with an
      // immediate compare, and then the register compare below is skipped.
      bool bNeedReg = false;

      if (caserange.Low.IsLiteral)
      {
        Int64Union int64union = Int64Union.Empty();

        if (GetLiteral(caserange.Low.Literal(m_scope), tcLow, ref int64union))
        {
          if (BackEnd.CodeJump(Operator.LES, tcLow, regSwitch, int64union.m_long, stCaseRangeEnd))
          {
            bNeedReg = true;
          }
          else
          {
            IRegister RegResult = BackEnd.AllocateRegister(tcLow);
            if (BackEnd.CodeOperatorConst(
              Operator.LES,
              tcLow,
              regSwitch,
              int64union.m_long,
              ref RegResult, false))
            {
              BackEnd.CodeJump(RegResult, stCaseRangeEnd, false);
              BackEnd.FreeRegister(RegResult);
              bNeedReg = true;
            }
            else
            {
              BackEnd.FreeRegister(RegResult);
            }
          }
        }
      }

      if (!bNeedReg)
      {
        // if pushing and poping attributes means slower code!
        PushAttributes();
        Adapter.Generate(caserange.Low);

        IRegister regCond = TopOfStack.Register;

        PopAttributes();

        // The comparison result overwrites the bound's register, which is freed after the jump.
        BackEnd.CodeOperator(Operator.LES, tcLow, regSwitch, regCond, ref regCond);

        BackEnd.CodeJump(regCond, stCaseRangeEnd, false);

        BackEnd.FreeRegister(regCond);
      }

      bool bNeedReg2 = false;

      TypeClass tcHigh = caserange.High.Type.Class;
      if (caserange.High.IsLiteral)
      {
        Int64Union int64union = Int64Union.Empty();

        if (GetLiteral(caserange.High.Literal(m_scope), tcHigh, ref int64union))
        {
          if (BackEnd.CodeJump(
            Operator.GR,
            tcHigh,
            regSwitch, int64union.m_long,
            stCaseRangeEnd))
          {
            bNeedReg2 = true;
          }
          else
          {
            IRegister RegResult =
              BackEnd.AllocateRegister(tcHigh);
            if (BackEnd.CodeOperatorConst(
              Operator.GR,
              tcHigh,
              regSwitch,
              int64union.m_long,
              ref RegResult, false))
            {
              BackEnd.CodeJump(RegResult, stCaseRangeEnd, false);
              BackEnd.FreeRegister(RegResult);
              bNeedReg2 = true;
            }
            else
            {
              BackEnd.FreeRegister(RegResult);
            }
          }
        }
      }

      if (!bNeedReg2)
      {
        PushAttributes();
        Adapter.Generate(caserange.High);

        IRegister regCond = TopOfStack.Register;
        PopAttributes();

        BackEnd.CodeOperator(Operator.GR, tcHigh, regSwitch, regCond, ref regCond);

        BackEnd.CodeJump(regCond, stCaseRangeEnd, false);

        BackEnd.FreeRegister(regCond);
      }

      // Both bound tests passed, so control goes to the case body.
      BackEnd.CodeJump(stRealLabel);
      BackEnd.DefineLabel(stCaseRangeEnd);

      return true;
    }

    /// <summary>
    /// One CASE entry with one or more alternatives, all branching to a single body label.
    /// Alternatives already labelled by a jump table are skipped. A literal is compared with an
    /// immediate when the back end allows it. Anything else gets the switch register and body label
    /// attached and is generated; a range emits its own jumps. Otherwise an equality compare
    /// follows.
    /// </summary>
    public bool Generate(ICaseLabelStatement caselabel)
    {
      IRegister regswitch = GetRegSwitch(caselabel);

      BackEnd.Assert(regswitch != null, "Case label switch register == null");

      bool bJumped = false;
      string stRealLabel = Adapter.MakeUniqueLabel("CASE");

      for (int i = 0; i < caselabel.cases.Length; i++)
      {
        IExpression cond = caselabel.cases[i];

        TypeClass tcIndex = cond.Type.Class;
        // optimize single labels
        if (GetLabel(caselabel.cases[i]) == null)
        {
          if (m_bDisassemble)
          {
            string t = ((IExprement)caselabel.cases[i]).ToString();
            AppendComment(t);
          }
          if (caselabel.cases[i].IsLiteral)
          {
            Int64Union int64union = Int64Union.Empty();

            if (GetLiteral(caselabel.cases[i].Literal(m_scope), tcIndex, ref int64union))
            {
              // Once any alternative can branch to the body, bJumped makes the body label get
              // recorded on the entry, so Generate(ICaseStatement) defines it.
              bJumped = true;
              if (BackEnd.CodeJump(Operator.Equal, tcIndex, regswitch, int64union.m_long, stRealLabel))
              {
                continue;
              }
              IRegister RegResult = BackEnd.AllocateRegister(tcIndex);
              if (BackEnd.CodeOperatorConst(Operator.Equal, tcIndex, regswitch, int64union.m_long, ref RegResult, false))
              {
                BackEnd.CodeJump(RegResult, stRealLabel, false);
                BackEnd.FreeRegister(RegResult);
                continue;
              }
              BackEnd.FreeRegister(RegResult);
            }
          }
          SetRegSwitch(caselabel.cases[i], regswitch);
          SetLabel(caselabel.cases[i], stRealLabel);

          PushAttributes();

          Adapter.Generate(caselabel.cases[i]);

          IRegister regCond = TopOfStack.Register;

          PopAttributes();

          bJumped = true;

          // A null register means the generated alternative emitted its own jumps, as a range
          // does, so no equality compare follows.
          if (regCond != null)
          {
            if (BackEnd.CodeJump(Operator.Equal, tcIndex, regCond, regswitch, stRealLabel))
            {
              BackEnd.FreeRegister(regCond);
            }
            else
            {
              BackEnd.CodeOperator(Operator.Equal, tcIndex, regCond, regswitch, ref regCond);
              BackEnd.CodeJump(regCond, stRealLabel, false);
              BackEnd.FreeRegister(regCond);
            }
          }
        }
      }

      if (bJumped)
      {
        SetLabel(caselabel, stRealLabel);
      }

      return true;
    }

    /// <summary>
    /// The adapter groups dense literal case values into jump tables, needing at least 5 entries
    /// each. Each value gets a label stored on its literal, which makes
    /// Generate(ICaseLabelStatement) skip it. Each table is emitted as an indexed jump on the
    /// switch register. If the back end cannot build a table, the method returns and the values
    /// without a table are handled by compares.
    /// </summary>
    private void GenerateJumpTable(ICaseStatement casest, IRegister RegSwitch)
    {
      TypeClass tc = casest.Switch.Type.Class;

      IJumpTable[] jumptables =
        Adapter.MakeJumpTables(casest, 5); // minimum benefit of 5 entries

      int i;
      for (i = 0; i < jumptables.Length; i++)
      {
        IRiscJumpTable j = BackEnd.CreateJumpTable(tc, jumptables[i].Start, jumptables[i].End);

        if (j == null) // if one fails return
          return;

        int n;
        for (n = 0; n < jumptables[i].Count; n++)
        {
          // The label is unique and carries the table number as a suffix; every value in the table
          // gets its own label.
          string stLable = Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();

          Int64Union int64union =
            Int64Union.Empty();

          if (!GetLiteral(
            jumptables[i][n].Literal(m_scope),
            tc,
            ref int64union))
          {
            BackEnd.Assert(false, "Literal value expected");
          }

          // Every literal must lie within the table's Start..End range.
          BackEnd.Assert(
            (int64union.m_long >= jumptables[i].Start)
            &&
            (int64union.m_long <= jumptables[i].End),
            "Unknown jumptable entry");

          SetLabel(jumptables[i][n], stLable);

          j.AddLabel(stLable, int64union.m_long);
        }

        BackEnd.CodeJumpTable(RegSwitch, j);
      }
    }

    /// <summary>
    /// CASE layout: evaluate the switch value, emit jump tables, emit the compare chains of every
    /// entry, free the switch register, run ELSE inline and jump to the end. Then come the bodies,
    /// each preceded by its labels and, except for the last, followed by a jump to the end. The end
    /// label is defined last.
    /// </summary>
    public bool Generate(ICaseStatement casest)
    {
      string stSwitch = Adapter.GetOperatorText(Operator.Switch);
      string stEndSwitch = Adapter.GetOperatorText(Operator.EndSwitch);

      if (m_bDisassemble)
      {
        string t = string.Format("{0} ({1}) {2}",
          stSwitch,
          ((IExprement)casest.Switch).ToString(),
          stEndSwitch);
        AppendComment(t);
      }

      string stOf = Adapter.GetOperatorText(Operator.Of);

      string stCaseEnd = Adapter.MakeUniqueLabel(stOf);

      //-------------------------------------------------

      PushAttributes();

      Adapter.Generate(casest.Switch);

      IRegister RegSwitch = TopOfStack.Register;

      PopAttributes();

      GenerateJumpTable(casest, RegSwitch);

      ICase[] cases = casest.Cases;

      foreach (ICase c in cases)
      {
        SetRegSwitch(c.Label, RegSwitch);
        PushAttributes();

        Adapter.Generate(c.Label);

        PopAttributes();
      }

      // All tests are done at this point, so the switch register is released before the ELSE and
      // case bodies are generated.
      BackEnd.FreeRegister(RegSwitch);

      // else-handling
      if (casest.Else != null)
      {
        if (m_bDisassemble)
        {
          AppendComment(Adapter.GetOperatorText(Operator.Else));
        }

        BackEnd.DefineBreakpoint(casest.Else);

        PushAttributes();

        Adapter.Generate(casest.Else);

        PopAttributes();

        // With or without an ELSE branch, the path that matched no case jumps over all case bodies
        // to the end.
        BackEnd.CodeJump(stCaseEnd); // end switch
      }
      else
      {
        BackEnd.CodeJump(stCaseEnd); // end switch
      }

      for (int i = 0; i < cases.Length; i++)
      {
        ICase a = cases[i];
        string stLabel = GetLabel(a.Label);

        if (stLabel != null)
        {
          // The entry's body label exists only when some alternative used compares. Labels from
          // jump tables are defined per alternative in the loop below.
          BackEnd.DefineLabel(stLabel);
        }

        // generate Jump labels of multiple cases
        for (int c = 0; c < a.Label.cases.Length; c++)
        {
          string stJumpLabel = GetLabel(a.Label.cases[c]);
          if (stJumpLabel != null)
            BackEnd.DefineLabel(stJumpLabel);
        }
        BackEnd.DefineBreakpoint(a.Controlled);

        PushAttributes();

        Adapter.Generate(a.Controlled);

        PopAttributes();

        // The last body needs no jump, because the end label follows directly.
        if (i != cases.Length - 1)
        {
          BackEnd.CodeJump(stCaseEnd);
        }
      }

      if (m_bDisassemble)
      {
        AppendComment(stOf);
      }

      BackEnd.DefineLabel(stCaseEnd);

      return true;
    }

    public bool Generate(IBreakPointStatement bpstate)
    {
      BackEnd.DefineBreakpoint(bpstate);

      return true;
    }
    #endregion

    #region String and Memory Helpers

    /// <summary>
    /// Prefers a call to __MEMCOPY followed by an explicit terminator. When that call is not
    /// available, an inline character loop is emitted.
    /// </summary>
    public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
    {
      if (CodeCallStringCopy(RegSrc, RegDest, uiSize, tc))
      {
        return;
      }

      CodeInlineStringCopy(RegSrc, RegDest, uiSize, tc);
    }

    /// <summary>
    /// uiSize is the full buffer size in bytes, including the terminator. The whole buffer is
    /// copied by the call, then a zero character is stored at uiSize-1 for STRING or uiSize-2 for
    /// WSTRING. For example, STRING(10) has 11 bytes: 11 are copied and a zero byte is written at
    /// offset 10.
    /// </summary>
    private bool CodeCallStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0)
        && CodeCallMemcopy(RegSrc, RegDest, uiSize))
      {
        TypeClass tcChar = TypeClass.BYTE;

        switch (tc)
        {
          case TypeClass.STRING:
            uiSize--;
            break;
          case TypeClass.WSTRING:
            tcChar = TypeClass.WORD;
            uiSize -= 2;
            break;
          default:
            BackEnd.Assert(false, "Type STRING expected");
            break;
        }

        // terminate the copied string
        IRegister regZero = BackEnd.AllocateRegister(TypeClass.DWORD);

        BackEnd.CodeLoadConstant(0, TypeClass.DWORD, regZero);

        BackEnd.CodeStore(tcChar, RegDest, null, (int)uiSize, regZero, -1);

        BackEnd.FreeRegister(regZero);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Copies a fixed number of characters rather than stopping at the source's terminator, then
    /// writes a zero character at the final index. For example, WSTRING with 22 bytes stops at
    /// index 20 after 10 words and writes a zero word at offset 20.
    /// </summary>
    public void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
    {
      if (m_bDisassemble)
      {
        BackEnd.AppendComment("stringcopy");
      }

      byte byIncrement = 1;
      TypeClass tcChar = TypeClass.BYTE;

      switch (tc)
      {
        case TypeClass.STRING:
          uiSize--;
          break;
        case TypeClass.WSTRING:
          byIncrement = 2;
          tcChar = TypeClass.WORD;
          uiSize -= 2;
          break;
        default:
          BackEnd.Assert(false, "Type STRING expected");
          break;
      }

      IRegister regTemp = BackEnd.AllocateRegister(TypeClass.DWORD);
      IRegister regIndex = BackEnd.AllocateRegister(TypeClass.BYTE);

      BackEnd.CodeLoadConstant(0, TypeClass.DINT, regIndex);

      string stStart = Adapter.MakeUniqueLabel("__StringCopyStart__");
      string stEnd = Adapter.MakeUniqueLabel("__StringCopyEnd__");

      BackEnd.DefineLabel(stStart);

      // The loop exits once the byte index reaches the limit. It falls back to comparing against
      // an immediate, or against a loaded constant, when the back end has no compare-and-branch
      // with an immediate.
      if (!BackEnd.CodeJump(Operator.GE, TypeClass.DINT, regIndex, uiSize, stEnd))
      {
        if (!BackEnd.CodeOperatorConst(Operator.GE, TypeClass.DINT, regIndex, uiSize, ref regTemp, false))
        {
          BackEnd.CodeLoadConstant(uiSize, TypeClass.DINT, regTemp);
          BackEnd.CodeOperator(Operator.GE, TypeClass.DINT, regIndex, regTemp, ref regTemp);
        }
        BackEnd.CodeJump(regTemp, stEnd, false);
      }

      BackEnd.CodeLoad(tcChar, RegSrc, regIndex, 0, regTemp, -1);
      BackEnd.CodeStore(tcChar, RegDest, regIndex, 0, regTemp, -1);

      // The index counts bytes, so it grows by 2 per WSTRING character.
      BackEnd.CodeIncrement(regIndex, byIncrement);

      BackEnd.CodeJump(stStart);

      BackEnd.DefineLabel(stEnd);

      // terminate the copied string
      BackEnd.CodeLoadConstant(0, TypeClass.DWORD, regTemp);
      BackEnd.CodeStore(tcChar, RegDest, regIndex, 0, regTemp, -1);

      BackEnd.FreeRegister(regIndex);
      BackEnd.FreeRegister(regTemp);
    }

    /// <summary>
    /// Uses the __MEMCOPY call when it can be set up, otherwise an inline byte loop.
    /// </summary>
    public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
    {
      if (CodeCallMemcopy(RegSrc, RegDest, count))
      {
        return;
      }

      CodeInlineMemcopy(RegSrc, RegDest, count);
    }

    /// <summary>
    /// From 3.5.4 it looks up a unique __MEMCOPY signature and a unique IMPLICIT_FUNCTION_POINTERS
    /// holder. The holder's variable named SIGNATURE__&lt;id&gt;__FP__ADDRESS supplies the function
    /// pointer. If any lookup fails it returns false and nothing is emitted.
    /// </summary>
    private bool CodeCallMemcopy(IRegister RegSrc, IRegister RegDest, uint uiCount)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
      {
        ISignature signMemcopy = null;
        ISignature[] signatures = Scope.FindSignature("__MEMCOPY");
        if (signatures != null && signatures.Length == 1)
        {
          signMemcopy = signatures[0];
        }

        if (signMemcopy != null)
        {
          ISignature signPointers = null;
          signatures = Scope.FindSignature("IMPLICIT_FUNCTION_POINTERS");
          if (signatures != null && signatures.Length == 1)
          {
            signPointers = signatures[0];
          }

          if (signPointers != null)
          {
            string stVarName = string.Concat("SIGNATURE__", signMemcopy.Id, "__FP__ADDRESS");
            IVariable varFunctionPointer = signPointers[stVarName];

            if (varFunctionPointer != null)
            {
              if (m_bDisassemble)
              {
                BackEnd.AppendComment("call __memcopy");
              }

              object oFinishPrepareCall = null;
              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
              {
                oFinishPrepareCall = BackEnd9.PrepareCall(true);
              }

              BackEnd.CodeAllocateStack(signMemcopy.Size);

              int nPointerSize = varFunctionPointer.CompiledType.Size(Scope);

              // parameters: destination, source, count
              BackEnd.CodeStore(TypeClass.POINTER, BackEnd.StackPointer, null, ParameterDisplacement, RegDest, -1);
              // Parameters are stored in pointer-size steps after ParameterDisplacement:
              // destination, then source, then the byte count as a DWORD. With 4-byte pointers and
              // displacement D they sit at D, D+4 and D+8.
              BackEnd.CodeStore(TypeClass.POINTER, BackEnd.StackPointer, null, ParameterDisplacement + nPointerSize, RegSrc, -1);

              IRegister regTemp = BackEnd.AllocateRegister(TypeClass.POINTER);

              BackEnd.CodeLoadConstant(uiCount, TypeClass.DWORD, regTemp);
              BackEnd.CodeStore(TypeClass.DWORD, BackEnd.StackPointer, null, ParameterDisplacement + 2 * nPointerSize, regTemp, -1);

              int nAddress = varFunctionPointer.DataLocation.Offset;
              int iArea = varFunctionPointer.DataLocation.Area;
              int nOffset = 0;
              IRegister regData = null;

              if (BackEnd is IRiscBackEnd3)
              {
                regData = (BackEnd as IRiscBackEnd3).GetGlobalDataPointer(TypeClass.POINTER, nAddress, iArea, out nOffset);
              }
              else
              {
                regData = BackEnd.GetGlobalDataPointer(nAddress, iArea, out nOffset);
              }

              // The function pointer is read from global data and called as an external function.
              BackEnd.CodeLoad(TypeClass.POINTER, regData, null, nOffset, regTemp, -1);

              CodeCall(regTemp, true, signMemcopy);

              BackEnd.CodeFreeStack(signMemcopy.Size);

              BackEnd.FreeRegister(regTemp);

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
              {
                BackEnd9.FinishCall(true, oFinishPrepareCall);
              }

              if (BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
              {
                BackEnd8.CodeNops(-1);
              }

              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Copies exactly count bytes with a byte index from 0 and adds no terminator.
    /// </summary>
    public void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
    {
      if (m_bDisassemble)
      {
        BackEnd.AppendComment("memcopy");
      }

      IRegister regTemp = BackEnd.AllocateRegister(TypeClass.BYTE);
      IRegister regIndex = BackEnd.AllocateRegister(TypeClass.BYTE);

      BackEnd.CodeLoadConstant(0, TypeClass.DINT, regIndex);

      string stStart = Adapter.MakeUniqueLabel("__MemcopyStart__");
      string stEnd = Adapter.MakeUniqueLabel("__MemcopyEnd__");

      BackEnd.DefineLabel(stStart);

      if (!BackEnd.CodeJump(Operator.GE, TypeClass.DINT, regIndex, count, stEnd))
      {
        if (!BackEnd.CodeOperatorConst(Operator.GE, TypeClass.DINT, regIndex, count, ref regTemp, false))
        {
          BackEnd.CodeLoadConstant(count, TypeClass.DINT, regTemp);
          BackEnd.CodeOperator(Operator.GE, TypeClass.DINT, regIndex, regTemp, ref regTemp);
        }
        BackEnd.CodeJump(regTemp, stEnd, false);
      }

      BackEnd.CodeLoad(TypeClass.BYTE, RegSrc, regIndex, 0, regTemp, -1);
      BackEnd.CodeStore(TypeClass.BYTE, RegDest, regIndex, 0, regTemp, -1);

      BackEnd.CodeIncrement(regIndex, 1);

      BackEnd.CodeJump(stStart);

      BackEnd.DefineLabel(stEnd);

      BackEnd.FreeRegister(regIndex);
      BackEnd.FreeRegister(regTemp);
    }

    /// <summary>
    /// Uses the external compare function when available, otherwise an inline character loop.
    /// </summary>
    public void CodeStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
    {
      if (CodeCallStringCompare(oc, tc, Reg1, Reg2, ref RegDest))
      {
        return;
      }

      CodeInlineStringCompare(oc, tc, Reg1, Reg2, ref RegDest);
    }

    /// <summary>
    /// Calls __STRINGCOMPARE or __WSTRINGCOMPARE with two string pointers. It reads the DWORD at
    /// the third parameter slot after the call and applies oc to that value against 0 as DINT, so
    /// RegDest holds the final comparison.
    /// </summary>
    private bool CodeCallStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
    {
      BackEnd.Assert(tc == TypeClass.STRING || tc == TypeClass.WSTRING, "String type expected for string compare");

      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
      {
        ISignature signCompare = null;
        ISignature[] signatures = null;

        if (tc == TypeClass.STRING)
        {
          signatures = Scope.FindSignature("__STRINGCOMPARE");
        }
        else
        {
          signatures = Scope.FindSignature("__WSTRINGCOMPARE");
        }

        if (signatures != null && signatures.Length == 1)
        {
          signCompare = signatures[0];
        }

        if (signCompare != null)
        {
          ISignature signPointers = null;
          signatures = Scope.FindSignature("IMPLICIT_FUNCTION_POINTERS");
          if (signatures != null && signatures.Length == 1)
          {
            signPointers = signatures[0];
          }

          if (signPointers != null)
          {
            string stVarName = string.Concat("SIGNATURE__", signCompare.Id, "__FP__ADDRESS");
            IVariable varFunctionPointer = signPointers[stVarName];

            if (varFunctionPointer != null)
            {
              if (m_bDisassemble)
              {
                if (tc == TypeClass.STRING)
                {
                  BackEnd.AppendComment("call __stringcompare");
                }
                else
                {
                  BackEnd.AppendComment("call __wstringcompare");
                }
              }

              object oFinishPrepareCall = null;
              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
              {
                oFinishPrepareCall = BackEnd9.PrepareCall(true);
              }

              BackEnd.CodeAllocateStack(signCompare.Size);

              int nPointerSize = varFunctionPointer.CompiledType.Size(Scope);

              BackEnd.CodeStore(TypeClass.POINTER, BackEnd.StackPointer, null, ParameterDisplacement, Reg1, -1);
              BackEnd.CodeStore(TypeClass.POINTER, BackEnd.StackPointer, null, ParameterDisplacement + nPointerSize, Reg2, -1);

              int nAddress = varFunctionPointer.DataLocation.Offset;
              int iArea = varFunctionPointer.DataLocation.Area;
              int nOffset = 0;
              IRegister regData = null;

              if (BackEnd is IRiscBackEnd3)
              {
                regData = (BackEnd as IRiscBackEnd3).GetGlobalDataPointer(TypeClass.POINTER, nAddress, iArea, out nOffset);
              }
              else
              {
                regData = BackEnd.GetGlobalDataPointer(nAddress, iArea, out nOffset);
              }

              IRegister regTemp = BackEnd.AllocateRegister(TypeClass.POINTER);

              BackEnd.CodeLoad(TypeClass.POINTER, regData, null, nOffset, regTemp, -1);

              CodeCall(regTemp, true, signCompare);

              // load the result of the compare function
              BackEnd.CodeLoad(TypeClass.DWORD, BackEnd.StackPointer, null, ParameterDisplacement + 2 * nPointerSize, regTemp, -1);

              // The result is read from the parameter area before it is released.
              BackEnd.CodeFreeStack(signCompare.Size);

              if (!BackEnd.CodeOperatorConst(oc, TypeClass.DINT, regTemp, 0, ref RegDest, false))
              {
                IRegister regZero = BackEnd.AllocateRegister(TypeClass.DWORD);
                BackEnd.CodeLoadConstant(0, TypeClass.DWORD, regZero);
                BackEnd.CodeOperator(oc, TypeClass.DINT, regTemp, regZero, ref RegDest);
                BackEnd.FreeRegister(regZero);
              }

              BackEnd.FreeRegister(regTemp);

              if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
              {
                BackEnd9.FinishCall(true, oFinishPrepareCall);
              }

              if (BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
              {
                BackEnd8.CodeNops(-1);
              }

              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Walks both strings with a shared byte index. It leaves the loop when either current
    /// character is zero or the characters differ, then applies oc to the last two characters
    /// loaded. For example, "AB" vs "AC" stops at index 1, and LES on B and C gives true.
    /// </summary>
    public void CodeInlineStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
    {
      IRegister regChar1 = BackEnd.AllocateRegister(TypeClass.WORD);
      IRegister regChar2 = BackEnd.AllocateRegister(TypeClass.WORD);
      IRegister regCond = BackEnd.AllocateRegister(TypeClass.BOOL);
      IRegister regIndex = BackEnd.AllocateRegister(TypeClass.DWORD);

      TypeClass tcChar = TypeClass.BYTE;
      byte byIncrement = 1;

      if (tc == TypeClass.WSTRING)
      {
        tcChar = TypeClass.WORD;
        byIncrement = 2;
      }

      m_Int64Union.m_ulong = 0;

      BackEnd.CodeLoadConstant(m_Int64Union.m_long, TypeClass.DWORD, regIndex);

      string stStart = Adapter.MakeUniqueLabel("__STRCMPSTART__");
      string stEnd = Adapter.MakeUniqueLabel("__STRCMPEND__");

      BackEnd.DefineLabel(stStart);

      BackEnd.CodeLoad(tcChar, Reg1, regIndex, 0, regChar1, -1);
      BackEnd.CodeLoad(tcChar, Reg2, regIndex, 0, regChar2, -1);

      // end of one of the strings reached
      BackEnd.CodeJump(regChar1, stEnd, true);
      // The second jump ends the loop when the second string's current character is zero.
      BackEnd.CodeJump(regChar2, stEnd, true);

      // The index is advanced before the equality test, so the loaded characters stay the ones
      // that oc is applied to at the end.
      BackEnd.CodeIncrement(regIndex, byIncrement);

      BackEnd.CodeOperator(Operator.EQ_BOOL, tcChar, regChar1, regChar2, ref regCond);
      BackEnd.CodeJump(regCond, stStart, false);

      BackEnd.DefineLabel(stEnd);

      BackEnd.CodeOperator(oc, tcChar, regChar1, regChar2, ref RegDest);

      BackEnd.FreeRegister(regIndex);
      BackEnd.FreeRegister(regCond);
      BackEnd.FreeRegister(regChar2);
      BackEnd.FreeRegister(regChar1);
    }

    /// <summary>
    /// Leaves MIN or MAX of the two registers in Reg1. It compares Reg1 &gt; Reg2; MIN skips the
    /// move when that is false and MAX skips it when true, otherwise Reg2 is moved into Reg1. For
    /// example, MIN(7, 3) finds 7 &gt; 3 and moves 3 into Reg1.
    /// </summary>
    public void CodeMinMax(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2)
    {
      string stLabel = Adapter.MakeUniqueLabel("__MINMAXLABEL");

      IRegister regCond = BackEnd.AllocateRegister(TypeClass.BOOL);

      BackEnd.CodeOperator(Operator.GR, tc, Reg1, Reg2, ref regCond);

      BackEnd.CodeJump(regCond, stLabel, op == Operator.Min);

      BackEnd.CodeMove(Reg2, Reg1);

      BackEnd.DefineLabel(stLabel);

      BackEnd.FreeRegister(regCond);
    }

    /// <summary>
    /// Replaces Reg1 with the test Reg1 = 1. When that holds, RegDest keeps its value; otherwise
    /// RegDest receives Reg2. Reg1 is overwritten in the process.
    /// </summary>
    public void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
    {
      string stLabel = Adapter.MakeUniqueLabel(
        string.Concat(Operator.Sel.ToString(), "_END"));

      m_Int64Union.m_ulong = 1;

      if (!BackEnd.CodeOperatorConst(Operator.Equal, TypeClass.BOOL, Reg1, m_Int64Union.m_long, ref Reg1, false))
      {
        IRegister regTemp = BackEnd.AllocateRegister(TypeClass.BOOL);
        BackEnd.CodeLoadConstant(m_Int64Union.m_long, TypeClass.BOOL, regTemp);
        BackEnd.CodeOperator(Operator.Equal, TypeClass.BOOL, Reg1, regTemp, ref Reg1);
        BackEnd.FreeRegister(regTemp);
      }

      BackEnd.CodeJump(Reg1, stLabel, false);

      BackEnd.CodeMove(Reg2, RegDest);

      BackEnd.DefineLabel(stLabel);
    }

    /// <summary>
    /// Compares 64-bit integers held as register pairs, with the main register as the low half and
    /// PartnerReg as the high half. Equality combines both half results with AND, inequality with
    /// OR. Ordering compares the high halves (signed for signed types) unless they are equal, in
    /// which case the low halves decide, compared unsigned as DWORD.
    /// </summary>
    public void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
    {
      BackEnd.Assert(Adapter.IsLType(tc) && !Adapter.IsReal(tc), "Invalid type for LCompare");

      switch (op)
      {
        case Operator.Equal:
        case Operator.NE:
        case Operator.EQ_BOOL:
        case Operator.NE_BOOL:
          IRegister regLow = BackEnd.AllocateRegister(TypeClass.DWORD);

          // compare low and high part
          BackEnd.CodeOperator(op, TypeClass.DWORD, Reg1, Reg2, ref regLow);
          // The high-half result goes straight into RegDest and is then combined with the low-half
          // result.
          BackEnd.CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref RegDest);

          if (op == Operator.Equal || op == Operator.EQ_BOOL)
          {
            BackEnd.CodeOperator(Operator.And, TypeClass.BOOL, RegDest, regLow, ref RegDest);
          }
          else
          {
            BackEnd.CodeOperator(Operator.Or, TypeClass.BOOL, RegDest, regLow, ref RegDest);
          }

          BackEnd.FreeRegister(regLow);
          break;

        case Operator.GE:
        case Operator.GR:
        case Operator.LE:
        case Operator.LES:
        case Operator.Less:
        case Operator.Greater:
        case Operator.Less_Equal:
        case Operator.Greater_Equal:
          // This sequence always yields a register value, so the caller must not take the
          // direct-branch path.
          TopOfStack.OptimizeJump = false;

          TypeClass tcHigh = TypeClass.DWORD;
          if (Adapter.IsSigned(tc))
          {
            tcHigh = TypeClass.DINT;
          }

          bool bTempResult = false;
          IRegister regResult = RegDest;

          // When RegDest is also an input, the first compare would destroy that input, so a
          // temporary BOOL register receives the result and replaces RegDest at the end.
          if (Reg1 == RegDest || Reg2 == RegDest)
          {
            bTempResult = true;
            regResult = BackEnd.AllocateRegister(TypeClass.BOOL);
          }

          string stEnd = Adapter.MakeUniqueLabel("__LCompareEnd__");
          string stLow = Adapter.MakeUniqueLabel("__LCompareLow__");

          // high parts equal -> the low parts decide
          BackEnd.CodeOperator(Operator.Equal, tcHigh, Reg1.PartnerReg, Reg2.PartnerReg, ref regResult);
          // Equal high halves jump to the low-half compare. For example, 5 versus 2^32 + 1 has
          // high halves 0 and 1, so the result comes from the high compare alone.
          BackEnd.CodeJump(regResult, stLow, false);

          BackEnd.CodeOperator(op, tcHigh, Reg1.PartnerReg, Reg2.PartnerReg, ref regResult);
          BackEnd.CodeJump(stEnd);

          BackEnd.DefineLabel(stLow);
          BackEnd.CodeOperator(op, TypeClass.DWORD, Reg1, Reg2, ref regResult);

          BackEnd.DefineLabel(stEnd);

          if (bTempResult)
          {
            BackEnd.FreeRegister(RegDest);
            RegDest = regResult;
          }
          break;
      }
    }
    #endregion

    #region ICodeRelocater Members

    /// <summary>
    /// Prefers the back end's own relocation. Otherwise a direct-call relocation first has its 4
    /// bytes zeroed, and the generic path then adds the data base address, so the field ends up
    /// holding exactly that base address.
    /// </summary>
    public void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress)
    {
      ICodeRelocater2 relocater = BackEnd as ICodeRelocater2;
      if (relocater != null)
      {
        relocater.DoRelocation(bytestream, reloc, uiDataBaseAddress);
        return;
      }

      if (reloc is IDirectCallRelocation)
      {
        byte[] abyZero = new byte[4];

        long lPosition = bytestream.Position;
        bytestream.Position = reloc.Offset;
        bytestream.Write(abyZero, 0, 4);
        bytestream.Position = lPosition;
      }

      DoRelocation(bytestream, reloc.Offset, uiDataBaseAddress);
    }

    /// <summary>
    /// Generic relocation: read the 4 bytes at the offset, bring them into host order when the
    /// byte-order flag is set, add the data base address, restore the order and write them back.
    /// For example, a stored 0x20 with base 0x8000 becomes 0x8020. The stream position is restored
    /// afterwards.
    /// </summary>
    public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
    {
      ICodeRelocater relocater = BackEnd as ICodeRelocater;
      if (relocater != null)
      {
        relocater.DoRelocation(bytestream, uiCodeOffset, uiDataBaseAddress);
        return;
      }

      long lPosition = bytestream.Position;

      byte[] abyValue = new byte[4];
      Int32Union int32union = Int32Union.Empty();

      bytestream.Position = uiCodeOffset;
      bytestream.Read(abyValue, 0, 4);

      int32union.SetBytes(abyValue);

      if (BackEnd.MotorolaByteOrder)
      {
        BitHelper.Swap(ref int32union.m_uint);
      }

      int32union.m_uint = int32union.m_uint + (uint)uiDataBaseAddress;

      if (BackEnd.MotorolaByteOrder)
      {
        BitHelper.Swap(ref int32union.m_uint);
      }

      int32union.GetBytes(abyValue);

      bytestream.Position = uiCodeOffset;
      bytestream.Write(abyValue, 0, 4);

      bytestream.Position = lPosition;
    }
    #endregion

    #region Bit String helper

    private void AppendComment(string stComment)
    {
      BackEnd.AppendComment(stComment);
    }

    /// <summary>
    /// When there is index info, nScale becomes the element size and the index expression is
    /// generated into RegIndex. Without it, RegIndex is null and nScale is 0. The description
    /// comment is appended even when disassembly output is off. Each call must be paired with
    /// HandleIndexPostLoad.
    /// </summary>
    private void HandleIndexPreLoad(
      IIndexInfo indexinfo,
      IAccessMode am,
      out IRegister RegIndex,
      out int nScale
      )
    {
      RegIndex = null;
      nScale = 0;

      IExpression expr = null;

      if (indexinfo != null)
      {
        expr = indexinfo.IndexExpression;
        nScale = indexinfo.BaseSize;

        AppendComment(
          String.Format(
          "IndexExpression: {0}, nScale: {1}",
          expr,
          nScale)
          );
      }

      if (expr != null)
      {
        PushAttributes();
        Adapter.Generate(expr);

        RegIndex = TopOfStack.Register;

        PopAttributes();
      }
    }

    /// <summary>
    /// Frees the index register only when an index expression existed, asserting that it was
    /// actually generated.
    /// </summary>
    private void HandleIndexPostLoad(
      IIndexInfo indexinfo,
      IRegister RegIndex
      )
    {
      if (indexinfo != null && indexinfo.IndexExpression != null)
      {
        BackEnd.Assert(RegIndex != null, "No index register!");

        BackEnd.FreeRegister(RegIndex);
      }
    }

    /// <summary>
    /// Stores an access mode that overrides the one used the next time the adapter generates expr,
    /// creating the attribute object if needed.
    /// </summary>
    private void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
    {
      ExpressionAttribures attr = GetCGAttributes(expr);

      if (attr == null)
      {
        attr = new ExpressionAttribures();
        SetCGAttributes(expr, attr);
      }

      attr.OverwriteAM = am;
    }

    /// <summary>
    /// Stores the branch label on an expression. Jump tables and case labels use it to tell
    /// Generate(ICaseStatement) where bodies start.
    /// </summary>
    private void SetLabel(IExprement expr, string stLabel)
    {
      ExpressionAttribures attr = GetCGAttributes(expr);
      if (attr == null)
      {
        attr = new ExpressionAttribures();
        SetCGAttributes(expr, attr);
      }
      attr.Label = stLabel;
    }

    /// <summary>
    /// Returns null when no attribute object or no label exists.
    /// </summary>
    private string GetLabel(IExprement expr)
    {
      ExpressionAttribures attr = GetCGAttributes(expr);
      if (attr == null)
      {
        return null;
      }

      return attr.Label;
    }

    /// <summary>
    /// Attaches the switch register to a case expression so that nested alternatives can compare
    /// against it.
    /// </summary>
    private void SetRegSwitch(IExprement expr, IRegister RegSwitch)
    {
      ExpressionAttribures attr = GetCGAttributes(expr);
      if (attr == null)
      {
        attr = new ExpressionAttribures();
        SetCGAttributes(expr, attr);
      }
      attr.RegSwitch = RegSwitch;
    }

    /// <summary>
    /// Returns null when no attribute object exists; case generation asserts on that.
    /// </summary>
    private IRegister GetRegSwitch(IExprement expr)
    {
      ExpressionAttribures attr = GetCGAttributes(expr);
      if (attr == null)
      {
        return null;
      }

      return attr.RegSwitch;
    }

    /// <summary>
    /// Generates a condition under a jump request. If the condition branched itself, it cleared the
    /// label and nothing more is emitted. Otherwise its value register is tested here, jumping to
    /// stLabel when false or true as requested, and freed.
    /// </summary>
    private void GenerateConditionalJump(IExpression exprCond,
      string stLabel, bool bJumpIfFalse)
    {
      PushAttributes(true, stLabel, bJumpIfFalse);

      Adapter.Generate(exprCond);

      IRegister result = TopOfStack.Register;

      string stLabelReal = TopOfStack.Label;

      PopAttributes();

      if (stLabelReal == null)
      {
        return;
      }

      BackEnd.Assert(stLabelReal == stLabel, "Label redefined");
      BackEnd.Assert(result != null, "Condition register not defined!");

      BackEnd.CodeJump(result, stLabel, bJumpIfFalse);

      BackEnd.FreeRegister(result);
    }

    /// <summary>
    /// AND and OR with short-circuit evaluation on BOOL or BIT operands, asserting otherwise.
    /// Without a jump request, the left value is kept when it already decides the result (FALSE for
    /// AND, TRUE for OR); otherwise the right value is moved into it. Under a jump request both
    /// operands are tested and control jumps straight to the requested label.
    /// </summary>
    private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
    {
      TypeClass tc = type.Class;
      TypeClass tc0 = op.Operands[0].Type.DeRefType.Class;
      TypeClass tc1 = op.Operands[1].Type.DeRefType.Class;

      if ((tc != TypeClass.BOOL && tc != TypeClass.BIT)
        || (tc0 != TypeClass.BOOL && tc0 != TypeClass.BIT)
        || (tc1 != TypeClass.BOOL && tc1 != TypeClass.BIT))
      {
        BackEnd.Assert(false, "Invalid type for short-circuit evaluation");
        return;
      }

      Operator opMove = Operator.NE;
      Operator opJump = Operator.Equal;

      switch (op.Code)
      {
        case Operator.And2:		// ANDM
          // evaluate left hand operand
          PushAttributes();
          Adapter.Generate(op.Operands[0]);
          IRegister Register1 = TopOfStack.Register;
          PopAttributes();

          // The outer frame's jump request is read after the left operand's own frame has been
          // popped.
          bool bOptimizeJump1 = TopOfStack.OptimizeJump;
          string stLabel = Adapter.MakeUniqueLabel("ShortCircuit");
          if (bOptimizeJump1)
          {
            BackEnd.Assert(TopOfStack.Label != null, "Label not known");

            if (TopOfStack.JumpIfFalse)
            {
              // AND, jump-if-false: a zero left operand already makes the result false, so it
              // jumps to the requested target.
              CodeJump(opJump, Register1, 0, TopOfStack.Label);
            }
            else
            {
              // first op is true -> then check second operand
              CodeJump(opJump, Register1, 0, stLabel);
            }

          }
          else
          {
            CodeJump(opJump, Register1, 0, stLabel);
          }

          PushAttributes();
          Adapter.Generate(op.Operands[1]);
          IRegister Register2 = TopOfStack.Register;
          PopAttributes();

          if (bOptimizeJump1)
          {
            if (TopOfStack.JumpIfFalse)
            {
              CodeJump(opJump, Register2, 0, TopOfStack.Label);
            }
            else
            {
              // AND, jump-if-true: the target is reached only when the right operand is nonzero; a
              // false left operand lands on the local label after this test.
              CodeJump(opMove, Register2, 0, TopOfStack.Label);
              BackEnd.DefineLabel(stLabel);
            }

            // Clearing the frame tells GenerateConditionalJump that the branches are emitted, and
            // both operand registers are released.
            TopOfStack.Register = null;
            TopOfStack.Label = null;
            BackEnd.FreeRegister(Register1);
            BackEnd.FreeRegister(Register2);
          }
          else
          {
            // When the left operand was nonzero, the right operand's value becomes the result. For
            // example, FALSE AND x jumps over this move and yields FALSE without evaluating x at
            // run time.
            BackEnd.CodeMove(Register2, Register1);
            BackEnd.DefineLabel(stLabel);
            BackEnd.FreeRegister(Register2);

            TopOfStack.Register = Register1;
          }

          break;

        case Operator.Or2:  // ORM
          // evaluate left hand operand
          PushAttributes();
          Adapter.Generate(op.Operands[0]);
          IRegister Register3 = TopOfStack.Register;
          PopAttributes();

          bool bOptimizeJump2 = TopOfStack.OptimizeJump;
          string stLabel2 = Adapter.MakeUniqueLabel("ShortCircuit");

          if (bOptimizeJump2)
          {
            BackEnd.Assert(TopOfStack.Label != null, "Label not known");
            if (TopOfStack.JumpIfFalse)
            {
              // OR, jump-if-false: a nonzero left operand makes the result true, so it skips to
              // the local label past the right operand's test.
              CodeJump(opMove, Register3, 0, stLabel2);
            }
            else
            {
              // first op is true -> then check second operand
              CodeJump(opMove, Register3, 0, TopOfStack.Label);
            }
          }
          else
          {
            CodeJump(opMove, Register3, 0, stLabel2);
          }

          PushAttributes();
          Adapter.Generate(op.Operands[1]);
          IRegister Register4 = TopOfStack.Register;
          PopAttributes();

          if (bOptimizeJump2)
          {
            if (TopOfStack.JumpIfFalse)
            {
              // OR, jump-if-false: reaching the right operand means the left was zero, so a zero
              // right operand jumps to the requested target.
              CodeJump(opJump, Register4, 0, TopOfStack.Label);
              BackEnd.DefineLabel(stLabel2);
            }
            else
            {
              CodeJump(opMove, Register4, 0, TopOfStack.Label);
            }

            TopOfStack.Register = null;
            TopOfStack.Label = null;
            BackEnd.FreeRegister(Register3);
            BackEnd.FreeRegister(Register4);
          }
          else
          {
            // When the left operand was zero, the right operand's value becomes the result. TRUE
            // OR x keeps TRUE.
            BackEnd.CodeMove(Register4, Register3);
            BackEnd.DefineLabel(stLabel2);

            BackEnd.FreeRegister(Register4);

            TopOfStack.Register = Register3;
          }
          break;

        default:
          BackEnd.Assert(false, "Invalid operator for short-circuit evaluation");
          break;
      }
    }

    /// <summary>
    /// Jump to stEndLabel if Reg has lValue
    /// If not possible with direct jump, then load Reg with lValue
    /// and make (conditional) jump
    /// </summary>
    /// <param name="opCondition">the jump operator</param>
    /// <param name="Reg">the register to be checked</param>
    /// <param name="lValue">immediate value if possible</param>
    /// <param name="stEndLabel">the jump label</param>
    private void CodeJump(Operator opCondition, IRegister Reg, long lValue, string stEndLabel)
    {
      // Falls back to loading lValue into a temporary BOOL register and comparing register to
      // register, and finally to computing the test and jumping when it is true.
      if (!BackEnd.CodeJump(opCondition, TypeClass.BOOL, Reg, lValue, stEndLabel))
      {
        IRegister RegTemp = BackEnd.AllocateRegister(TypeClass.BOOL);
        BackEnd.CodeLoadConstant(lValue, TypeClass.BOOL, RegTemp);
        if (!BackEnd.CodeJump(opCondition, TypeClass.BOOL, Reg, RegTemp, stEndLabel))
        {
          BackEnd.CodeOperator(opCondition, TypeClass.BOOL, Reg, RegTemp, ref RegTemp);
          BackEnd.CodeJump(RegTemp, stEndLabel, false);
        }
        BackEnd.FreeRegister(RegTemp);
      }
    }

    /// <summary>
    /// Frees and clears any register left in the current frame by a child whose value is not
    /// needed.
    /// </summary>
    private void FreeLeftOverRegister()
    {
      if (TopOfStack.Register != null)
      {
        BackEnd.FreeRegister(TopOfStack.Register);
        TopOfStack.Register = null;
      }
    }

    /// <summary>
    /// Builds the literal's bit pattern in the union and returns whether it is numeric. The union
    /// is zeroed first, so narrow values have clean upper bytes. TRUE sets only the lowest byte to
    /// 1. REAL stores single-precision bits and every other float class stores double precision.
    /// Returns false for strings.
    /// </summary>
    private bool GetLiteral(
      ILiteralValue literal,
      TypeClass tc,
      ref Int64Union int64union)
    {
      int64union.m_ulong = 0;

      switch (literal.KindOf)
      {
        case KindOfLiteral.Bool:

          if (literal.Bool)
          {
            int64union.m_byte0 = 1;
          }

          return true;

        case KindOfLiteral.Signed:

          int64union.m_long = literal.SignedLong;

          return true;

        case KindOfLiteral.Unsigned:

          int64union.m_ulong = literal.UnsignedLong;

          return true;

        case KindOfLiteral.Float:


          if (tc == TypeClass.REAL)
          {
            int64union.m_float = (float)literal.Float;
          }
          else
          {
            int64union.m_double = literal.Float;
          }

          return true;

        //this case should never happen
        case KindOfLiteral.String:
          return false;

        default:
          BackEnd.Assert(false, "Unknown literal!");

          return false;
      }
    }

    /// <summary>
    /// Handles an operator with one literal operand. It generates the other operand, mirrors
    /// comparisons whose literal is on the left (5 &lt; x becomes x &gt; 5) and tries a direct
    /// branch under a jump request. Then it tries an operation with an immediate, where bInv tells
    /// the back end that the literal was the left operand, as in 10 - x. On failure it returns
    /// false but reports the generated operand and register for the caller to reuse.
    /// </summary>
    private bool GenerateOpConst(
      Operator op,
      TypeClass tc,
      IExpression op0,
      IExpression op1,
      out IExpression opGenerated,
      out IRegister regGenerated)
    {
      opGenerated = null;
      regGenerated = null;

      Int64Union int64union;
      int64union = default(Int64Union);

      bool bInv = false;
      if (op1.IsLiteral && GetLiteral(op1.Literal(m_scope), tc, ref int64union))
      {
        bInv = false;
        opGenerated = op0;
      }
      else if (op0.IsLiteral && GetLiteral(op0.Literal(m_scope), tc, ref int64union))
      {
        bInv = true;
        opGenerated = op1;
      }
      else
      {
        opGenerated = null;
        regGenerated = null;
        return false;
      }

      if (opGenerated != null)
      {
        PushAttributes();
        Adapter.Generate(opGenerated);
        regGenerated = TopOfStack.Register;
        PopAttributes();

        // A non-literal dividend that is an intermediate result is widened before dividing by the
        // immediate.
        if (op == Operator.Division && !bInv && IsIntermediateResult(opGenerated))
        {
          CodeExtendRegister(tc, regGenerated);
        }

        bool bComparison = Adapter.IsComparison(op);

        // possible optimization for <, <=, > and =>: swap operands
        // this is used in a lot of switch operations...
        if (bComparison)
        {
          if (bInv)
          {
            switch (op)
            {
              case Operator.LES:
              case Operator.Less:
                op = Operator.GR;
                break;
              case Operator.LE:
              case Operator.Less_Equal:
                op = Operator.GE;
                break;
              case Operator.GR:
              case Operator.Greater:
                op = Operator.LES;
                break;
              case Operator.GE:
              case Operator.Greater_Equal:
                op = Operator.LE;
                break;
            }
            bInv = false;
          }

          if (TopOfStack.OptimizeJump)
          {
            bool bNeg = TopOfStack.JumpIfFalse;
            Operator opJump = op;

            if (bNeg)
            {
              opJump = Adapter.NegateCondition(opJump);
            }

            // On a successful branch the operand register is freed and the frame cleared. The out
            // values are nulled so the caller generates nothing more.
            if (BackEnd.CodeJump(opJump, tc, regGenerated, int64union.m_long, TopOfStack.Label))
            {
              BackEnd.FreeRegister(regGenerated);

              TopOfStack.Label = null;
              TopOfStack.Register = null;

              opGenerated = null;
              regGenerated = null;

              return true;
            }
          }
        }

        IRegister RegSwitch = regGenerated;

        // A comparison on a boolean register gets a fresh BOOL destination instead of overwriting
        // its operand.
        if (bComparison && regGenerated.Type == RegisterType.Boolean)
        {
          RegSwitch = BackEnd.AllocateRegister(TypeClass.BOOL);
        }

        if (BackEnd.CodeOperatorConst(op, tc, regGenerated, int64union.m_long, ref RegSwitch, bInv))
        {
          // After a successful immediate comparison, a boolean source is freed, or a partner
          // register attached to the result is released, since the result needs one register.
          if (bComparison)
          {
            if (regGenerated.Type == RegisterType.Boolean)
            {
              BackEnd.FreeRegister(regGenerated);
            }
            else if (RegSwitch.PartnerReg != null)
            {
              BackEnd.FreeRegister(RegSwitch.PartnerReg);
              RegSwitch.PartnerReg = null;
            }
          }


          TopOfStack.Register = RegSwitch;

          opGenerated = null;
          regGenerated = null;

          return true;
        }

        // On failure the temporary destination is freed. The generated operand register stays
        // alive for the caller, who reads it through the out values.
        if (bComparison && regGenerated.Type == RegisterType.Boolean)
        {
          BackEnd.FreeRegister(RegSwitch);
        }

      }
      return false;
    }

    /// <summary>
    /// Branches when Reg relates to lImm by opCond. It tries, in turn: a compare-and-branch with an
    /// immediate, an immediate compare followed by a jump when true, a register compare-and-branch
    /// against the loaded constant, and finally a register compare followed by a jump.
    /// </summary>
    private void GenerateJump(Operator opCond, TypeClass tc, IRegister Reg,
      long lImm, string stLabel)
    {
      if (BackEnd.CodeJump(opCond, tc, Reg, lImm, stLabel))
      {
        return;
      }

      IRegister RegZero = BackEnd.AllocateRegister(tc);
      if (BackEnd.CodeOperatorConst(opCond, tc, Reg, lImm, ref RegZero, false))
      {
        BackEnd.CodeJump(RegZero, stLabel, false);
        BackEnd.FreeRegister(RegZero);
      }
      else
      {
        BackEnd.CodeLoadConstant(lImm, tc, RegZero);
        if (BackEnd.CodeJump(opCond, tc, Reg, RegZero, stLabel))
        {
          BackEnd.FreeRegister(RegZero);
        }
        else
        {
          BackEnd.CodeOperator(opCond, tc, Reg, RegZero, ref RegZero);
          BackEnd.CodeJump(RegZero, stLabel, false);
          BackEnd.FreeRegister(RegZero);
        }
      }
    }
    #endregion

    #region ICodegenerator2 Members

    /// <summary>
    /// Fixed at 4 regardless of the back end.
    /// </summary>
    public int RegisterSize
    {
      get
      {
        return 4;
      }
    }

    #region ICPPCompatibleCodegenerator Members

    /// <summary>
    /// True only when the target setting enables it, the runtime version is at least
    /// s_runtimeVersion_351200 and an IRiscBackEnd11 back end reports support. For example, a
    /// runtime at 3.5.11 gives false.
    /// </summary>
    public bool SupportSetNextStatement
    {
      get
      {
        if (!m_bRuntimeFeatureSetNextStatement)
          return false;
        if (m_runtimeVersion < s_runtimeVersion_351200)
          return false;
        IRiscBackEnd11 backEnd11 = m_backend as IRiscBackEnd11;
        return backEnd11 != null && backEnd11.SupportSetNextStatement;
      }
    }

    #endregion

    #region ICPPCompatibleCodegenerator Members


    /// <summary>
    /// Returns -1 when the back end does not implement IRiscBackEnd11.
    /// </summary>
    public int FloatingGPRegister
    {
      get
      {
        IRiscBackEnd11 backEnd11 = m_backend as IRiscBackEnd11;
        if (backEnd11 != null)
        {
          return backEnd11.FloatingGPRegister;
        }
        return -1;
      }
    }

    #endregion

    #endregion

    #region IRiscFrontEnd3 Members
    /// <summary>
    /// Tries the code object's own disassembly first and falls back to the back end's disassembler
    /// over the raw code stream. It returns true even when neither produced output.
    /// </summary>
    public bool DisassembleCode(
      ICompiledCode2 code,
      IBreakpointList2 bplist,
      ICompiledPOU5 cpou,
      TextWriter textwriter)
    {
      if (!code.GenerateDisassembly(textwriter))
      {
        if (BackEnd is IRiscBackEndDisassembler)
        {
          Stream stream = code.GetCode();

          (BackEnd as IRiscBackEndDisassembler)
            .DisassembleCodeBuffer(stream, bplist, cpou, textwriter);
        }
      }
      return true;
    }

    /// <summary>
    /// Asks an ICodeAdapter6 adapter, from 3.5.1, whether the expression is an intermediate result.
    /// Any other case, including a non-bool answer, gives false.
    /// </summary>
    public bool IsIntermediateResult(IExpression expr)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
      {
        if (m_codeadapter is ICodeAdapter6)
        {
          object oProp = (m_codeadapter as ICodeAdapter6).GetExpressionProperty(
            ExpressionProperties.IsIntermediateResult,
            expr);
          if (oProp != null && oProp is bool)
          {
            return (bool)oProp;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// From 3.5.1, with an ICodeAdapter6 adapter and an exception-info back end, the call carries
    /// an exception-info flag. That flag is forced only for external calls whose signature the
    /// adapter selects. Otherwise the plain CodeCall is used.
    /// </summary>
    private void CodeCall(IRegister RegAddress, bool bExternal, ISignature signToCall)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)
        && (m_codeadapter is ICodeAdapter6)
        && (BackEnd is IRiscBackEndExceptionInfo))
      {
        bool bForceExceptionInfo = false;
        if (bExternal)
        {
          bForceExceptionInfo = (m_codeadapter as ICodeAdapter6)
            .GenerateExceptionInfo(signToCall);
        }
        (BackEnd as IRiscBackEndExceptionInfo).CodeCall(
          RegAddress, bExternal, bForceExceptionInfo);
      }
      else
      {
        BackEnd.CodeCall(RegAddress, bExternal); // fallback
      }
    }

    /// <summary>
    /// Emits nothing unless the back end implements IRiscBackEnd6.
    /// </summary>
    public void CodeExtendRegister(TypeClass tc, IRegister Reg)
    {
      if (BackEnd is IRiscBackEnd6)
      {
        (BackEnd as IRiscBackEnd6).CodeExtendRegister(tc, Reg);
      }
    }
    #endregion

    #region Helpers for CPPExternal and CPPCompatible

    /// <summary>
    /// True only for program instances and functions that carry the C++-compatible attribute, and
    /// only from 3.5.3.40.
    /// </summary>
    private bool CPPCompatible(ISignature sign)
    {
      if (sign.POUType == Operator.ProgramInstance
        || sign.POUType == Operator.Function
        )
      {
        if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE)
          && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40))
        {
          return true;
        }
      }
      return false;
    }

    private bool CPPExternal(ISignature sign)
    {
      // FB, Program are missing, but no request for this so far...
      if (sign.POUType == Operator.ProgramInstance
        || sign.POUType == Operator.Function
        )
      {
        // Same restrictions as CPPCompatible, but for the C++-external attribute.
        if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL)
          && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40))
        {
          return true;
        }
      }
      return false;
    }
    #endregion

    #region ICodegenerator3 Members

    /// <summary>
    /// Emits the body of a try block between the back end's try prolog and epilog, asserting when
    /// try/catch is unsupported. For program instances the instance pointer is reloaded from its
    /// frame slot before the body. The body is generated through Generate(ISequenceStatement), so
    /// every statement gets its own frame and breakpoint.
    /// </summary>
    public void GenerateTrySubroutine(
      ICompiledPOU cpou,
      ISequenceStatement seq)
    {
      ITryCatchBackEnd backend = BackEnd as ITryCatchBackEnd;
      if (backend == null)
      {
        BackEnd.Assert(false, "Try/Catch not implemented");
        return;
      }

      BackEnd.DefineBreakpoint(seq);
      AppendComment("Begin of TryBlock");

      backend.GenerateTryProlog();

      if (m_nInstancePointerOffset != null)
      {
        BackEnd.CodeLoad(
          TypeClass.DWORD,
          BackEnd.FramePointer,
          null,
          m_nInstancePointerOffset.Value,
          BackEnd.InstancePointer, -1);
      }

      PushAttributes();

      Generate(seq);

      PopAttributes();

      backend.GenerateTryEpilog();
      AppendComment("End of TryBlock");
    }

    public bool SupportsTryCatch
    {
      get
      {
        // Reflects whether the back end's runtime type implements ITryCatchBackEnd.
        return typeof(ITryCatchBackEnd).IsAssignableFrom
          (BackEnd.GetType());
      }
    }
    #endregion

    #region ICodegenerator4 Members


    /// <summary>
    /// The frame pointer is copied into a new register, so the caller can free the result without
    /// affecting the frame pointer.
    /// </summary>
    public void GenerateFramePointer()
    {
      IRegister reg = BackEnd.AllocateRegister(TypeClass.POINTER);

      BackEnd.CodeMove(BackEnd.FramePointer, reg);

      TopOfStack.Register = reg;
    }

    /// <summary>
    /// Emits no code and leaves the frame's register unchanged.
    /// </summary>
    public void GenerateProgramCounter()
    {
      //not supported
    }

    #endregion

    #region ICodegenerator5 Members


    public bool FPUSupport
    {
      get
      {
        // False unless the back end implements IRiscBackEnd8 and reports FPU support.
        return (BackEnd is IRiscBackEnd8)
          && (BackEnd as IRiscBackEnd8).FPUSupport;
      }
    }

    /// <summary>
    /// Code generator implementation specific flag: 
    /// Destination of commutative binary operator is the second operand.
    /// I.e. .	reg1 = BinaryOp(reg0, reg1)
    /// Else .	reg0 = BinaryOp(reg0, reg1)
    /// </summary>
    private bool DestIsSecondOp
    {
      get
      {
        // False when there is no back end or it lacks IRiscBackEnd4, so results then go into the
        // first operand.
        return (m_backend != null && m_backend is IRiscBackEnd4
          && (m_backend as IRiscBackEnd4).GetProperty(CodegeneratorProperties.DestIsSecondOperand));
      }
    }
    #endregion

    #region ICodegenerator6 Members

    public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
    {
      // False unless the back end implements IRiscBackEnd10, which then decides per type class and
      // direction.
      if (BackEnd10 != null)
      {
        return BackEnd10.NeedsAtomicAccessCall(tc, bWrite);
      }
      return false;
    }
    #endregion

  }
}
