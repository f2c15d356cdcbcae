/*
 * Emits scalar SSE/SSE2 floating-point machine code for REAL (single) and LREAL (double) values
 * into the code generator's instruction list. Register-to-register forms are passed straight to
 * Code as byte lists. Forms that address memory are first assembled in a shared MemoryStream
 * scratch buffer, so the ModRM bytes from CPU.CodeModRegRm can be appended before the instruction
 * is emitted; absolute forms then record a relocation against the returned instruction index,
 * relative forms do not. XMM registers come from an SSE2Registermanager, and abs, sin and cos make
 * a round trip through the machine stack to the x87 FPU. Every instruction passes through Code,
 * which flags it as an SSE instruction.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.Code386
{
  internal class SSE2Unit
  {
    /// <summary>
    /// Hands out and takes back the XMM registers returned by AllocateRegister and CodeConvert.
    /// </summary>
    private SSE2Registermanager _regMan;
    private Code386 _codegen;
    /// <summary>
    /// Scratch buffer for encoding one memory-operand instruction; each user truncates it with
    /// SetLength(0) first, so bytes from an earlier encoding never leak into the next one.
    /// </summary>
    private MemoryStream _ms;
    private BinaryWriter _bw;

    private ICodeAdapter Adapter { get { return _codegen.Adapter; } }
    private CPU386 CPU { get { return _codegen.CPU; } }

    public SSE2Unit(Code386 codegen)
    {
      _ms = new MemoryStream();
      _bw = new BinaryWriter(_ms);
      _codegen = codegen;
      _regMan = new SSE2Registermanager(codegen);
    }

    public int UsedRegisterCount { get { return _regMan.UsedRegisterCount; } }

    public List<XMMRegister> GetRegisterList() { return _regMan.Registers; }

    /// <summary>
    /// Emits movss (F3) or movsd (F2) 0F 10 with a register-direct ModRM: mod 11, reg field the
    /// destination, rm the source. For example RegDest 1 and RegSource 2 give 0xC0|0x08|0x02 =
    /// 0xCA. A type other than REAL or LREAL emits nothing.
    /// </summary>
    public void CodeMove(XMMRegister RegSource, XMMRegister RegDest, TypeClass tc)
    {
      byte byModRm = (byte)(0xC0 | RegDest.Num << 3 | RegSource.Num);

			if (tc == TypeClass.tREAL)
			{
        Code(0xF3, 0x0F, 0x10, byModRm);
			}
      else if (tc == TypeClass.tLREAL)
			{
        Code(0xF2, 0x0F, 0x10, byModRm);
			}
    }

    /// <summary>
    /// SSE has no immediate load, so the literal's bits are pushed onto the machine stack, loaded
    /// from [ESP], and the stack space is released again.
    /// </summary>
    public void LoadLiteral(XMMRegister RegDest, ILiteralValue literal, TypeClass tc)
    {
			_codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
			if (tc == TypeClass.tLREAL)
      {
        Int64Union iuBuffer = new Int64Union();
        iuBuffer.m_double = literal.Float;
        // m_uint1 is pushed first, so m_uint0 ends up at [ESP] and m_uint1 at [ESP+4], the layout
        // the 8-byte load reads as one value.
        CPU.CodePush(iuBuffer.m_uint1);
        CPU.CodePush(iuBuffer.m_uint0);
        CodeLoadRelative(RegDest, Register.ESP, TypeClass.tLREAL, 0, Register.NONE, -1);
        // Clearing must follow the load, because until then the value exists only in the pushed
        // bytes.
        CPU.CodeClearStack(8, true);
      }
      else
      {
        Int32Union iuBuffer = new Int32Union();
        // The literal's Float is narrowed to single precision before its 4 bytes are pushed.
        iuBuffer.m_float = (float)literal.Float;
        CPU.CodePush(iuBuffer.m_uint);
        CodeLoadRelative(RegDest, Register.ESP, TypeClass.tREAL, 0, Register.NONE, -1);
        CPU.CodeClearStack(4, true);
      }
    }

    /// <summary>
    /// RegDest is both the first operand and the result, Reg1 the second operand; F3 selects the
    /// single form and F2 the double form of each 0F opcode.
    /// </summary>
    public void CodeRROp(Operator op, TypeClass tc, XMMRegister RegDest, XMMRegister Reg1)
    {
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;

      byte byModRm = 0;
      // Without Reg1 the ModRM byte stays zero.
      if (Reg1 != null)
      {
        byModRm = (byte)(0xC0 | RegDest.Num << 3 | Reg1.Num);
      }

      switch (op)
      {
				case Operator.add:
        case Operator.plus:
          if (bReal) Code(0xF3, 0x0F, 0x58, byModRm);
          else Code(0xF2, 0x0F, 0x58, byModRm);
          break;

				case Operator.subtract:
        case Operator.minus:
          if (bReal) Code(0xF3, 0x0F, 0x5C, byModRm);
          else Code(0xF2, 0x0F, 0x5C, byModRm);
          break;

				case Operator.multiply:
        case Operator.mul:
          if (bReal) Code(0xF3, 0x0F, 0x59, byModRm);
          else Code(0xF2, 0x0F, 0x59, byModRm);
          break;

        case Operator.divide:
        case Operator.div:
          if (bReal) Code(0xF3, 0x0F, 0x5E, byModRm);
          else Code(0xF2, 0x0F, 0x5E, byModRm);
          break;

        case Operator.min:
          if (bReal) Code(0xF3, 0x0F, 0x5D, byModRm);
          else Code(0xF2, 0x0F, 0x5D, byModRm);
          break;

        case Operator.max:
          if (bReal) Code(0xF3, 0x0F, 0x5F, byModRm);
          else Code(0xF2, 0x0F, 0x5F, byModRm);
          break;

        // sqrtss/sqrtsd take the square root of Reg1 and write it into RegDest.
        case Operator.sqrt:
          if (bReal) Code(0xF3, 0x0F, 0x51, byModRm);
          else Code(0xF2, 0x0F, 0x51, byModRm);
          break;

        case Operator.equalTo:
        case Operator.lessThan:
        case Operator.lessThanOrEqualTo:
        case Operator.greaterThan:
        case Operator.greaterThanOrEqualTo:
        case Operator.notEqualTo:
        case Operator.eq:
        case Operator.ne:
        case Operator.lt:
        case Operator.le:
        case Operator.gt:
        case Operator.ge:
					// Comparisons write nothing to RegDest; the outcome is left in EFLAGS (ZF, PF,
					// CF) for the code that follows.
					bool bUnordered = false;
					// With this version flag, equality tests use the unordered forms, which raise
					// an invalid-operation exception only for signaling NaNs instead of for any
					// NaN.
					if (_codegen.bVersionGreaterEqualV35700)
					{
						if ((op == Operator.equalTo) || (op == Operator.notEqualTo) ||
							(op == Operator.eq) || (op == Operator.ne))
						{
							bUnordered = true;
						}
					}
					// The compare opcodes take no F3/F2 prefix; the double forms use 66 instead.
					if (tc == TypeClass.tREAL)
					{
						if (bUnordered) Code(0x0F, 0x2E, byModRm);    // ucomiss xmmreg, xmmreg/mem32
						else            Code(0x0F, 0x2F, byModRm);    // comiss xmmreg, xmmreg/mem32
					}
					else
					{
						if (bUnordered) Code(0x66, 0x0F, 0x2E, byModRm);    // ucomisd xmmreg, xmmreg/mem64
						else            Code(0x66, 0x0F, 0x2F, byModRm);    // comisd xmmreg, xmmreg/mem64
					}
					break;

        case Operator.abs:
        case Operator.sin:
        case Operator.cos:
        // Fall-Back auf FPU
				CodePushXMM(RegDest, tc);
        CPU.CodeLoadFPU(Register.ESP, tc, 0, Register.NONE, -1);
        CPU.CodeFPUOp(op, false);
        CPU.CodeStoreFPU(Register.ESP, tc, 0, Register.NONE, -1, true);
        CodePopXMM(RegDest, tc);
        break;


        default:
          _codegen.DebugAssert(false, "Invalid SSE operation");
          break;

      }
    }

    /// <summary>
    /// Same operators as CodeRROp, but the second operand is the absolute address nOffset inside
    /// data area usArea, so the encoding is built in _ms and a relocation is recorded for it.
    /// </summary>
    public void CodeRMemOp(Operator op, TypeClass tc, XMMRegister RegDest, ushort usArea, int nOffset)
    {
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;

      // Set to the number of opcode bytes written before the ModRM part: 3 when an F3, F2 or 66
      // prefix is present, 2 for comiss/ucomiss.
      int nRelocationOffset = -1;
      _ms.SetLength(0);
      switch (op)
      {
        case Operator.plus:
        case Operator.add:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x58);
          nRelocationOffset = 3;
          break;

        case Operator.minus:
        case Operator.subtract:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x5C);
          nRelocationOffset = 3;
          break;

        case Operator.multiply:
        case Operator.mul:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x59);
          nRelocationOffset = 3;
          break;
        case Operator.divide:
        case Operator.div:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x5E);
          nRelocationOffset = 3;
          break;

        case Operator.min:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x5D);
          nRelocationOffset = 3;
          break;

        case Operator.max:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x5F);
          nRelocationOffset = 3;
          break;

        case Operator.sqrt:
          if (bReal) _bw.Write((byte)0xF3);
          else _bw.Write((byte)0xF2);
          _bw.Write((byte)0x0F);
          _bw.Write((byte)0x51);
          nRelocationOffset = 3;
          break;

        case Operator.equalTo:
        case Operator.lessThan:
        case Operator.lessThanOrEqualTo:
        case Operator.greaterThan:
        case Operator.greaterThanOrEqualTo:
        case Operator.notEqualTo:
        case Operator.eq:
        case Operator.ne:
        case Operator.lt:
        case Operator.le:
        case Operator.gt:
        case Operator.ge:
					bool bUnordered = false;
					if (_codegen.bVersionGreaterEqualV35700)
					{
						if ((op == Operator.equalTo) || (op == Operator.notEqualTo) ||
							(op == Operator.eq) || (op == Operator.ne))
						{
							bUnordered = true;
						}
					}


					if (bReal)
          {
					  if (bUnordered)
					  {
				 		  _bw.Write((byte)0x0F);    // ucomiss xmmreg, xmmreg/mem32
 						_bw.Write((byte)0x2E);
						nRelocationOffset = 2;
					  }
            else
            {
					    _bw.Write((byte)0x0F);    // comiss xmmreg, xmmreg/mem32
 						_bw.Write((byte)0x2F);
						nRelocationOffset = 2;
					  }
         }
         else
         {
					  if (bUnordered)
            {
				 		  _bw.Write((byte)0x66);    // ucomisd xmmreg, xmmreg/mem64
							_bw.Write((byte)0x0F);
 							_bw.Write((byte)0x2E);
						nRelocationOffset = 3;
					  }
            else
            {
					    _bw.Write((byte)0x66);    // comisd xmmreg, xmmreg/mem64
							_bw.Write((byte)0x0F);
 							_bw.Write((byte)0x2F);
						nRelocationOffset = 3;
					  }
         }
         
         			break;

        default:
         _codegen.DebugAssert(false, "Invalid SSE operation");
          break;                                    
      }

      // Appends the ModRM part with no base or index register plus the displacement; the count it
      // returns is added, and the sum is the position inside the instruction given to
      // AddRelocation.
      nRelocationOffset += CPU.CodeModRegRm((byte)RegDest.Num, Register.NONE, Register.NONE, -1, nOffset, true, _bw);

      _bw.Flush();
      _ms.Flush();
      // Code returns the index of the emitted instruction, which AddRelocation needs to locate it.
      int nIndex = Code(_ms.ToArray());
      CPU.AddRelocation(nIndex, usArea, nRelocationOffset);
    }

    /// <summary>
    /// lädt Wert in Register
    /// nAddress enthält absolute Adresse + Offset
    /// </summary>
    public void CodeLoadAbsolute(int nAddress, int iArea, TypeClass tc, XMMRegister RegDest, Register byRegIndex, int nScale)
    {
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;
      _ms.SetLength(0);
			if (bReal)
			{
				_bw.Write((byte)0xF3);
			}
      else
			{
				_bw.Write((byte)0xF2);
			}
      _bw.Write((byte)0x0F);
      _bw.Write((byte)0x10);

      // Prefix plus the two opcode bytes 0F 10 (movss/movsd load) put the ModRM part at offset 3;
      // an index register and scale may be added to the absolute address.
      int nRelocationOffset = 3;
      nRelocationOffset += CPU.CodeModRegRm((byte)RegDest.Num, Register.NONE, byRegIndex, nScale, nAddress, true, _bw);

      _bw.Flush();
      _ms.Flush();
      int nIndex = Code(_ms.ToArray());
      CPU.AddRelocation(nIndex, iArea, nRelocationOffset);
    }

    /// <summary>
    /// speichert Registerwert im Variabelbereich
    /// nAddress enthält absolute Adresse + Offset
    /// </summary>
    public void CodeStoreAbsolute(int nAddress, int iArea, TypeClass tc, XMMRegister RegSource, Register byRegIndex, int nScale)
    {
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;
      _ms.SetLength(0);
			if (bReal)
			{
				_bw.Write((byte)0xF3);
			}
      else
			{
        _bw.Write((byte)0xF2);
      }
      _bw.Write((byte)0x0F);
      // 0F 11 is the store direction of movss/movsd, with the XMM register as source in the ModRM
      // reg field; relocation handling matches CodeLoadAbsolute.
      _bw.Write((byte)0x11);

      int nRelocationOffset = 3;
      nRelocationOffset += CPU.CodeModRegRm((byte)RegSource.Num, Register.NONE, byRegIndex, nScale, nAddress, true, _bw);

      _bw.Flush();
      _ms.Flush();
      int nIndex = Code(_ms.ToArray());
      CPU.AddRelocation(nIndex, iArea, nRelocationOffset);
    }

    /// <summary>
    /// lädt Wert in Register
    /// </summary>
    public void CodeLoadRelative(XMMRegister RegDest, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
    {
      // Memory is addressed as byRegBase plus index and nOffset, so no relocation is recorded and
      // the count from CodeModRegRm is discarded; LoadLiteral and CodePopXMM call this with ESP.
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;
      _ms.SetLength(0);
			if (bReal)
			{
        _bw.Write((byte)0xF3);
      }
			else
      {
        _bw.Write((byte)0xF2);
      }
      _bw.Write((byte)0x0F);
      _bw.Write((byte)0x10);

      CPU.CodeModRegRm((byte)RegDest.Num, byRegBase, byRegIndex, nScale, nOffset, false, _bw);

      _bw.Flush();
      _ms.Flush();
      Code(_ms.ToArray());
    }

    public void CodeStoreRelative(XMMRegister RegSrc, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
    {
      // Store counterpart of CodeLoadRelative, using 0F 11 with RegSrc in the ModRM reg field.
      _codegen.DebugAssert(Adapter.IsReal(tc), "Invalid SSE type");
      bool bReal = tc == TypeClass.tREAL;
      _ms.SetLength(0);
			if (bReal)
			{
        _bw.Write((byte)0xF3);
			}
      else
			{
        _bw.Write((byte)0xF2);
      }
      _bw.Write((byte)0x0F);
      _bw.Write((byte)0x11);

      CPU.CodeModRegRm((byte)RegSrc.Num, byRegBase, byRegIndex, nScale, nOffset, false, _bw);

      _bw.Flush();
      _ms.Flush();
      Code(_ms.ToArray());
    }

    /// <summary>
    /// Reserves 4 bytes for REAL or 8 for LREAL and stores the register at [ESP]; CodePopXMM undoes
    /// this and must get the same tc to keep the stack balanced.
    /// </summary>
    private void CodePushXMM(XMMRegister reg, TypeClass tc)
    {
			if (tc == TypeClass.tREAL)
			{
        CPU.CodeAllocateStack(4, true);
			}
      else if (tc == TypeClass.tLREAL)
			{
        CPU.CodeAllocateStack(8, true);
			}
      else
      {
        _codegen.DebugAssert(false, "Invalid SSE type");
      }
      CodeStoreRelative(reg, Register.ESP, tc, 0, Register.NONE, -1);
    }

    private void CodePopXMM(XMMRegister reg, TypeClass tc)
    {
      // The reload must come before the slot is released.
      CodeLoadRelative(reg, Register.ESP, tc, 0, Register.NONE, -1);
			if (tc == TypeClass.tREAL)
			{
        CPU.CodeClearStack(4, true);
			}
      else if (tc == TypeClass.tLREAL)
			{
        CPU.CodeClearStack(8, true);
			}
      else
      {
        _codegen.DebugAssert(false, "Invalid SSE type");
      }
    }

    public XMMRegister CodeConvert(XMMRegister RegSrc, TypeClass tcFrom, TypeClass tcTo)
    {
      // Same type: no code is emitted and the source register is returned as is.
      if (tcFrom == tcTo)
      {
        return RegSrc;
      }
			else if ((tcTo == TypeClass.tREAL) || (tcTo == TypeClass.tLREAL))
      {
        switch (tcFrom)
        {
          case TypeClass.tLREAL:
          case TypeClass.tREAL:
            // Real-to-real conversion works in place, with reg and rm both RegSrc: F3 0F 5A widens
            // single to double, F2 0F 5A narrows double to single.
            byte byModRm = (byte)(0xC0 | RegSrc.Num << 3 | RegSrc.Num);
            if (tcTo == TypeClass.tLREAL)
            {
              Code(0xF3, 0x0F, 0x5A, byModRm);
            }
						else if (tcTo == TypeClass.tREAL)
            {
              Code(0xF2, 0x0F, 0x5A, byModRm);
            }
            else
            {
              _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
            }
            return RegSrc;

          case TypeClass.tBOOL:
          case TypeClass.tBIT:
          case TypeClass.tBYTE:
          case TypeClass.tWORD:
          case TypeClass.tDWORD:
          case TypeClass.tSINT:
          case TypeClass.tINT:
          case TypeClass.tDINT:
          case TypeClass.tUSINT:
          case TypeClass.tUINT:
          case TypeClass.tUDINT:
          case TypeClass.tTIME:
          case TypeClass.tDATE:
          case TypeClass.tDT:
					case TypeClass.tTOD:
          case TypeClass.tREFERENCE:
          case TypeClass.tENUM:
						{
              // Integer sources are expected in a general register, not an XMM one, and only
              // signed types pass the assertion.
              _codegen.DebugAssert(RegSrc == null && Adapter.IsSigned(tcFrom), "Invalid SSE2 conversion!");
              XMMRegister reg = AllocateRegister();
              // An rm field of 0 with mod 11 names EAX as the source of cvtsi2ss/cvtsi2sd; for
              // example, new register 3 gives 0xC0|0x18 = 0xD8.
              byte byModRmReg = (byte)(0xC0 | reg.Num << 3);
              if (tcTo == TypeClass.tREAL)
              {
                if (Adapter.IsSigned(tcFrom))
                {
                  Code(0xF3, 0x0F, 0x2A, byModRmReg);
                }
                else
                {
                  _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
                }
              }
              else if (tcTo == TypeClass.tLREAL)
              {
                if (Adapter.IsSigned(tcFrom))
                {
                  Code(0xF2, 0x0F, 0x2A, byModRmReg);
                }
                else
                {
                  _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
                }
              }
              else
              {
                _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
              }
              // The result is a newly allocated register, not RegSrc; it stays allocated until
              // FreeRegister is called for it.
              return reg;
						}
          default:
            _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
            break;
        }
      }
      else
      {
        _codegen.DebugAssert(false, "Invalid SSE2 conversion!");
      }

      // Reached only after a failed assertion; null means no conversion was emitted.
      return null;
    }

    public XMMRegister AllocateRegister()
    {
      return _regMan.AllocateRegister();
    }

    public void FreeRegister(XMMRegister reg)
    {
      _regMan.FreeRegister(reg);
    }

    public void CheckRegisterManager()
    {
      // A false state only triggers a debug assertion; no exception is thrown here.
      bool bState = _regMan.CheckState();
      if (! bState)
      {
        _codegen.DebugAssert(false, "SSE2 registermanager: Invalid state");
      }
    }

    /// <summary>
    /// CPU.Code appends the bytes, the resulting entry is flagged IsSSEInstruction, and its index
    /// is returned for use in relocations.
    /// </summary>
    int Code(params byte[] by)
    {
      int i = CPU.Code(by);
      (CPU.CompiledCode[i] as CompiledCode.Instruction).IsSSEInstruction = true;
      return i;
    }
  }
}
