/*
 * Emits Cortex-M3 machine words for arithmetic, logic, shift, rotate, compare and min/max
 * operators, either with two registers or with one register and a constant. CodeOperator first
 * handles a few fixed-sequence operators. It then sends real types to the FPU routines and 64-bit
 * L types to CodeOperatorLType. Next it lets the m_16Bit encoder try a short form, and only then
 * builds a 32-bit word by filling the Rn, Rm and Rd fields and appending it. CodeOperatorConst
 * follows the same order, but returns false whenever the constant or operator cannot be encoded,
 * so the caller must fall back to the register form. Several paths call back into these two
 * methods, and some overwrite their operand registers in place.
 */
using System;
using System.Xml.XPath;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Component;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.PouAssign;

using PELTELOR.ElreVia.Core.DocumentView;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Imaging;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
  #region Class CodeCortexM3
  /// <summary>
  ///  Implementation of an ARM Cortex-M3 backend engine
  /// </summary>
  public partial class CodeCortexM3 :
    IRiscBackEnd11,
    IRiscBackEnd10,
    IRiscBackEnd9,
    IRiscBackEnd8,
    IRiscBackEnd7,
    IRiscBackEnd6,
    IRiscBackEnd5,
    IRiscBackEnd4,
    IRiscBackEnd3,
    IRiscBackEnd2,
    IRiscBackEnd,
    IRiscBackEndDirectCall,
    ICodeRelocater2, ICodeRelocater,

    IRiscBackEndExceptionInfo,
    ICPPCompatibleBackEnd,
    IRiscBackEndMisalignedAccess,
    IAtomicLoadStore64BackEnd
  {
    //Code-Routinen
    #region ICodeBackEnd Member

    public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
    {
      // Sonderbehandlung für BREAKPOINT
      if (op == Operator.BREAKPOINT)
      {
        // BREAKPOINT appends one fixed instruction word and uses none of the operand registers.
        AppendInstruction(0xF3BF8F5F, false);
        return;
      }
      if (op == Operator.__GETLTICK)
      {
        // __GETLTICK assembles a single instruction field by field; only bits 12..15 depend on
        // input, taking RegDest.Num, so the value lands in RegDest's low register.
        uint inst = 0xE0000000;
        BitHelper.SetBits(ref inst, 8, 4, 15);
        BitHelper.SetBits(ref inst, 12, 4, RegDest.Num);
        BitHelper.SetBits(ref inst, 16, 4, 9);
        BitHelper.SetBit(ref inst, 20, true);
        BitHelper.SetBits(ref inst, 24, 4, 14);
        BitHelper.SetBit(ref inst, 4, true);
        BitHelper.SetBits(ref inst, 0, 4, 13);

        AppendInstruction(inst, false);

        // The partner register is cleared, so RegDest must be a register pair and the result is a
        // 64-bit value whose upper 32 bits are zero.
        CodeLoadConstant(0, TypeClass.DWord, RegDest.PartnerReg);
        return;
      }


      // Every real operator except MOVE needs an FPU for tc; the Assert reports a missing one, but
      // execution still continues into CodeFPUOperator below.
      if (Adapter.IsReal(tc) && op != Operator.MOVE)
      {
        Assert(bFPU(tc), "Operator needs FPU");
      }
      if (Adapter.IsReal(tc))
      {
        // All real-type operators, MOVE included, are finished by the FPU routine.
        CodeFPUOperator(op, tc, Reg1, Reg2, RegDest);
        return;
      }
      else if (Adapter.IsLType(tc))
      {
        // 64-bit types leave here; RegDest is passed by ref because the L-type routine may replace
        // it.
        CodeOperatorLType(op, tc, Reg1, Reg2, ref RegDest);
        return;
      }

      //Vorgängige Versuche der 16-Bit Instruktionen
      if (m_16Bit.CodeOperator(op, tc, Reg1, Reg2, RegDest))
      {
        //Wurde mit 16Bit Instruktion realisiert
        return;
      }
      // Reaching the switch means the 16-bit encoder declined, so every case below emits 32-bit
      // words or delegates.
      switch (op)
      {
        case Operator.ABS:
          {
            // A fresh label per ABS keeps several expansions in one body from sharing a branch
            // target.
            string lbl = Adapter.MakeUniqueLabel("__ABS_END__");

            // RegDest takes Reg1 first, and the negation is skipped when Reg1 is not negative.
            CodeMove(Reg1, RegDest);
            // The branch skips the negation when Reg1 >= 0. Example: Reg1 = -5 falls through, and
            // the reverse subtract below gives RegDest = 5.
            CodeJump(Operator.GE, tc, Reg1, (long)0, lbl, false);
            CodeOperatorConst(PELTELOR.ElreVia.Core.LanguageModel.Operator.SUB, tc, Reg1, (long)0, ref RegDest, true); //RegDest := 0 - Reg1
            DefineLabel(lbl, false);
          }
          break;

        case Operator.ROR:
          {
            int iTypeSize = Adapter.GetTypeSize(tc);

            // For 1- and 2-byte types the value is masked first, so the 32-bit rotate sees zeros
            // above the type width; Reg1 is then redirected to the masked copy.
            if (iTypeSize < 4)
            {
              CodeMaskRegister(Reg1, RegDest, iTypeSize);
              Reg1 = RegDest;
            }

            uint inst;
            // Register-form rotate; the rotate amount comes from Reg2 and the rotate is done over
            // all 32 bits.
            inst = 0xFA60F000;
            SetRegN(ref inst, Reg1);
            SetRegD(ref inst, RegDest);
            SetRegM(ref inst, Reg2);
            AppendInstruction(inst, false);

            // Extension brings the 32-bit rotate result back into the range of tc.
            if (Adapter.IsSigned(tc))
              CodeSignExtend(RegDest, RegDest, tc);
            else
              CodeZeroExtend(RegDest, RegDest, tc);
          }
          break;

        case Operator.ROL:
          //ROL n is done as ROR (32 - n)
          CodeOperatorConst(PELTELOR.ElreVia.Core.LanguageModel.Operator.SUB, TypeClass.DInt, Reg2, 32, ref Reg2, true);
          // Reg2 has just been overwritten in place with 32 - Reg2, so the caller's count register
          // is changed. Example: a count of 3 becomes 29.
          CodeOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator.ROR, tc, Reg1, Reg2, ref RegDest);
          break;

        case Operator.SHL:
        case Operator.SHR:
          {
            bool bSigned = Adapter.IsSigned(tc);

            uint inst = 0;

            // SHR chooses arithmetic shift for signed types and logical shift for unsigned ones;
            // SHL is the same for both.
            if (op == Operator.SHL)
              inst = 0xFA00F000; //LSL
            else if (bSigned == true)
              inst = 0xFA40F000; //ASR
            else
              inst = 0xFA20F000; //LSR

            SetRegN(ref inst, Reg1);
            SetRegM(ref inst, Reg2);
            SetRegD(ref inst, RegDest);
            AppendInstruction(inst, false);

            // A signed left shift can move bits past the type width, so the result is
            // sign-extended back into tc; unsigned SHL gets no extension here.
            if (bSigned && op == Operator.SHL)
              CodeSignExtend(RegDest, RegDest, tc);
          }
          break;

        case Operator.TESTANDSET:
          // TESTANDSET has no native code; only the Assert is raised.
          Assert(false, "Operator TestAndSet not supported");
          break;
        case Operator.ADD:
        case Operator.SUB:
        case Operator.AND:
        case Operator.AND_BIT:
        case Operator.OR:
        case Operator.OR_BIT:
        case Operator.XOR:
        case Operator.XOR_BIT:
        case Operator.ADD_CHECK:
        case Operator.SUB_CHECK:
          {
            // These operators share one register-form layout and differ only in the base word; the
            // _CHECK and _BIT variants use the same word as the plain operator, and no overflow
            // test is emitted.
            uint inst = 0;

            switch (op)
            {
              case Operator.ADD:
              case Operator.ADD_CHECK:
                inst = 0xEB000000;
                break;
              case Operator.SUB:
              case Operator.SUB_CHECK:
                inst = 0xEBA00000;
                break;
              case Operator.AND:
              case Operator.AND_BIT:
                inst = 0xEA000000;
                break;
              case Operator.XOR:
              case Operator.XOR_BIT:
                inst = 0xEA800000;
                break;
              case Operator.OR:
              case Operator.OR_BIT:
                inst = 0xEA400000;
                break;
              default:
                Assert(false, "Unknown operator");
                break;
            }
            SetRegN(ref inst, Reg1);
            SetRegM(ref inst, Reg2);
            SetRegD(ref inst, RegDest);

            AppendInstruction(inst, false);

            break;
          }
        case Operator.NOT:
          // For Bool and Bit, NOT is XOR with 1, which swaps 0 and 1 instead of flipping all 32
          // bits.
          if (tc == TypeClass.Bool || tc == TypeClass.Bit)
          {
            CodeOperatorConst(Operator.XOR, tc, Reg1, (long)1, ref RegDest, false);
            break;
          }
          else
          {
            // Other types take the bitwise complement and then zero-extend. Example: byte 0x0F
            // becomes 0xFFFFFFF0, then 0xF0.
            uint inst = 0xEA6F0000;

            SetRegD(ref inst, RegDest);
            SetRegM(ref inst, Reg1);
            AppendInstruction(inst, false);

            CodeZeroExtend(RegDest, RegDest, tc);
          }
          break;
        case Operator.MUL:
        case Operator.MUL_CHECK:
          {
            // A single multiply keeps the low 32 bits of the product; MUL_CHECK emits nothing
            // extra.
            uint inst = 0xFB00F000;
            SetRegN(ref inst, Reg1);
            SetRegD(ref inst, RegDest);
            SetRegM(ref inst, Reg2);
            AppendInstruction(inst, false);
          }
          break;
        case Operator.DIV:
        case Operator.DIV_CHECK:
          {
            // _bDIV decides whether a hardware divide may be used; signedness of tc picks SDIV or
            // UDIV.
            if (_bDIV == true)
            {
              uint inst = 0;

              if (Adapter.IsSigned(tc))
              {
                inst = 0xFB90F0F0; //SDIV
              }
              else
              {
                inst = 0xFBB0F0F0; //UDIV
              }

              SetRegN(ref inst, Reg1);
              SetRegM(ref inst, Reg2);
              SetRegD(ref inst, RegDest);

              AppendInstruction(inst, false);
            }
            else
              Assert(false, "Can't divide");
          }
          break;
        case Operator.POW:
        case Operator.MOD:
          // POW and MOD only raise the Assert; no code is emitted for them here.
          Assert(false, "Operator not implemented native");
          break;
        case Operator.LT:
        case Operator.LE:
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LT_BIT:
        case Operator.LE_BIT:
        case Operator.EQ_BIT:
        case Operator.NE_BIT:
        case Operator.GE_BIT:
        case Operator.GT_BIT:
          {
            // String comparisons are delegated to the front end, which produces RegDest itself.
            if (Adapter.IsString(tc))
            {
              FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
              return;
            }

            //CMP R1, R2
            if(m_16Bit.CodeCompareRegister(Reg1, Reg2) == false)
            {          
              // Used only when the 16-bit compare was not possible; the compare sets flags and
              // writes no register.
              uint inst;
              inst = 0xEBB00F00; //32-bit
              SetRegN(ref inst, Reg1);
              SetRegM(ref inst, Reg2);
              AppendInstruction(inst, false);
            }

            // The condition depends on both the operator and signedness, so the same flags can
            // mean LT or LO.
            Condition cond = TranslateCondition(op, Adapter.IsSigned(tc));

            // RegDest is produced from the flags set by the compare just emitted, so nothing may
            // change the flags in between.
            CodeAssignCondition(cond, RegDest);
          }
          break;
        case Operator.MIN:
        case Operator.MAX:
          {
            // String MIN/MAX rewrites Reg1 itself, which is why the destination must be the same
            // register.
            if (Adapter.IsString(tc))
            {
              //return a modified Reg1 with value
              Assert(RegDest == Reg1, "Wrong destination register");
              FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
              return;
            }

            //CMP R1, R2
            if (m_16Bit.CodeCompareRegister(Reg1, Reg2) == false)
            {
              uint inst;
              inst = 0xEBB00F00; //32-bit
              SetRegN(ref inst, Reg1);
              SetRegM(ref inst, Reg2);
              AppendInstruction(inst, false);
            }

            // The AL default is always replaced. The chosen condition holds when Reg1 is the
            // wanted result: lower or less for MIN, higher or greater for MAX, unsigned or signed
            // as tc requires.
            Condition Test = Condition.AL;

            if (op == Operator.MIN)
              if (Adapter.IsSigned(tc) == false)
                Test = Condition.CCLO;
              else
                Test = Condition.LT;
            else
              if (Adapter.IsSigned(tc) == false)
                Test = Condition.HI;
              else
                Test = Condition.GT;

            CodeAssignCondition(Test, Reg1, Reg2, RegDest);
          }
          break;

        case Operator.ADD_ASSIGN:
          {
            // ADD_ASSIGN treats Reg1 as an address: it loads the DInt stored there, adds Reg2 and
            // stores the sum back. It works in 32 bits whatever tc is, and it frees its temporary
            // register.
            IRegister RegM1 = AllocateRegister(TypeClass.DInt);

            CodeLoad(TypeClass.DInt, Reg1, null, 0, RegM1, -1);
            CodeOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator.ADD, TypeClass.DInt, RegM1, Reg2, ref RegM1);
            CodeStore(TypeClass.DInt, Reg1, null, 0, RegM1, -1);

            FreeRegister(RegM1);
            break;
          }

        default:
          Assert(false, "Operator not defined");
          break;
      }
    }

    /// <summary>
    /// Returns true only when code was emitted. A false return at any check leaves no output, so
    /// the caller must emit the register form with l loaded.
    /// </summary>
    public bool CodeOperatorConst(PELTELOR.ElreVia.Core.LanguageModel.Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
    {
      // Sonderbehandlung mathematische Funktionen
      if (!Adapter.IsScalar(tc) || (Adapter.IsReal(tc) && !bFPU(tc)))
        return false;

      bool bLType;
      if (Adapter.IsReal(tc))
      {
        // The raw 64 bits of l are handed over through the union, so the FPU routine reads the
        // constant bit for bit.
        Int64Union test = new Int64Union();
        test.m_long = l;
        if(CodeFPUOperatorConst(op, tc, Reg1, test, RegDest, bOp1IsConst) )
          return true;

        return false;
      }

      // 16-Bit: Check, if stream can be generated with 16-Bit opcodes
      if (m_16Bit.CodeOperatorConst(op, tc, Reg1, l, ref RegDest, bOp1IsConst))
      {
        //Wurde mit 16Bit Instruktion realisiert
        return true;
      }

      //Check, if the operation with a const Op1 is possible
      if (bOp1IsConst && !Adapter.IsCommutative(op))
        if (op != Operator.SUB && op != Operator.SUB_CHECK)
          return false;

      // Past the 16-bit attempt and the commutativity check, a constant first operand is still
      // possible only for ADD and SUB.
      bLType = Adapter.IsLType(tc);

      switch (op)
      {
        case PELTELOR.ElreVia.Core.LanguageModel.Operator.ADD:
        case PELTELOR.ElreVia.Core.LanguageModel.Operator.SUB:
        case Operator.ADD_CHECK:
        case Operator.SUB_CHECK:
          //Regular ADD and SUB with immediate
          {
            // For 64-bit values only Reg op constant is accepted, with a constant of at most 8
            // bits. The low half sets the carry, and the high half adds or subtracts 0 with that
            // carry. Example: l = 5 gives low = Reg1 + 5, high = partner + carry.
            if (bLType)
            {
              //64-Bit Immediate
              if (bOp1IsConst)
                return false;

              //We only have a 8 bit immediate
              if (!FitsInImmediate8U(l))
                return false;
              // FitsInImmediate8U has already passed, so masking to one byte keeps the whole
              // constant.
              uint lowLImmediate = (uint)(l & 0xFF);

              uint inst;
              switch (op)
              {
                case Operator.ADD:
                case Operator.ADD_CHECK:
                  //ADDS Low Half
                  inst = 0xF1100000; //Modified immediate, 32-Bit
                  SetRegN(ref inst, Reg1);
                  SetImm12(ref inst, (uint)lowLImmediate);
                  SetRegD(ref inst, RegDest);
                  AppendInstruction(inst, false);

                  //ADC High Half
                  inst = 0xF1400000;
                  SetRegN(ref inst, Reg1.PartnerReg);
                  SetImm12(ref inst, (uint)(0));
                  SetRegD(ref inst, RegDest.PartnerReg);
                  AppendInstruction(inst, false);
                  break;

                case Operator.SUB:
                case Operator.SUB_CHECK:
                  //SUBS Low Half
                  inst = 0xF1B00000; //Modified immediate, 32-Bit
                  SetRegN(ref inst, Reg1);
                  SetImm12(ref inst, (uint)lowLImmediate);
                  SetRegD(ref inst, RegDest);
                  AppendInstruction(inst, false);

                  //SBC High Half
                  inst = 0xF1600000;
                  SetRegN(ref inst, Reg1.PartnerReg);
                  SetImm12(ref inst, (uint)(0));
                  SetRegD(ref inst, RegDest.PartnerReg);
                  AppendInstruction(inst, false);
                  break;

                default:
                  Assert(false, "Unknown operator");
                  break;
              }

            }
            else
            {
              //Normal 32-Bit immediate
              if (!FitsInImmediate12U(l))
                return false;
              // The plain 32-bit ADD and SUB forms carry a 12-bit unsigned immediate, checked just
              // above.
              uint uiImmediate = (uint)(l & 0xFFF);

              uint inst = 0;
              switch (op)
              {
                case Operator.ADD:
                case Operator.ADD_CHECK:
                  //ADD
                  inst = 0xF2000000; // ADD Rd, Rn, Immediate (12 Bit)
                  break;

                case Operator.SUB:
                case Operator.SUB_CHECK:
                  //Hint: As the SUB is flipped, use immediate 8 bit only.
                  if (bOp1IsConst)
                  {
                    if (!FitsInImmediate8U(l))
                      return false;
                    uiImmediate = (uint)(l & 0xFF);

                    inst = 0xF1C00000; // RSB Rd, Rn, Immediate (8 Bit)
                  }
                  else
                  {
                    inst = 0xF2A00000; // SUB Rd, Rn, Immediate (12 Bit)
                  }
                  break;

                default:
                  Assert(false, "Unknown operator");
                  break;
              }

              SetRegN(ref inst, Reg1);
              SetImm12(ref inst, uiImmediate);
              SetRegD(ref inst, RegDest);

              AppendInstruction(inst, false);
            }
          }

          break;

        case Operator.AND:
        case Operator.AND_BIT:
        case Operator.OR:
        case Operator.OR_BIT:
        case Operator.XOR:
        case Operator.XOR_BIT:
          {
            //We only have a 8 bit immediate
            if (!FitsInImmediate8U(l))
              return false;

            // The logical immediates are limited to one byte, which rejects larger masks before
            // any output.
            uint uiImmediate = (uint)(l & 0xFF);
            uint inst = 0;

            switch (op)
            {
              case Operator.AND:
              case Operator.AND_BIT:
                inst = 0xF0000000;
                break;
              case Operator.XOR:
              case Operator.XOR_BIT:
                inst = 0xF0800000;
                break;
              case Operator.OR:
              case Operator.OR_BIT:
                inst = 0xF0400000;
                break;
              default:
                Assert(false, "Unknown operator");
                break;
            }

            SetRegN(ref inst, Reg1);
            SetImm8(ref inst, uiImmediate);
            SetRegD(ref inst, RegDest);

            AppendInstruction(inst, false);

            // For L types the high half gets the same operation with constant 0: AND clears it,
            // while OR and XOR leave its value unchanged. The recursive call's return value is not
            // checked.
            if (bLType)
            {
              //Set also the upper 32 bits
              IRegister TempReg = RegDest.PartnerReg;
              CodeOperatorConst(op, TypeClass.DWord, Reg1.PartnerReg, 0, ref TempReg, false);
            }

            break;
          }
        case Operator.ROR:
          {
            if (bLType)
              return false;

            // Negative rotate counts are refused, so the register form handles them.
            if (l < 0)
              return false;

            // Only the count modulo 32 matters; example: 35 rotates by 3, and 32 becomes a plain
            // move.
            uint uiShift = (uint)(l % 32);

            if (uiShift == 0)
            {
              CodeMove(Reg1, RegDest);
            }
            else
            {
              int tcSize = Adapter.GetTypeSize(tc);

              if (tcSize < 4)
              {
                //we need to mask the input before operating on an 32-Bit operation
                CodeMaskRegister(Reg1, RegDest, tcSize);
                Reg1 = RegDest;
              }

              // Immediate-form rotate; the count goes into the 5-bit shift field.
              uint inst = 0xEA4F0030; //ROR

              SetRegM(ref inst, Reg1);
              SetRegD(ref inst, RegDest);
              SetImm5(ref inst, (uint)uiShift);
              AppendInstruction(inst, false);
            }

            //Sign extent the value again
            if (Adapter.IsSigned(tc))
              CodeSignExtend(RegDest, RegDest, tc);
            else
              CodeZeroExtend(RegDest, RegDest, tc);
          }
          break;
        case Operator.ROL:
          {
            if (bLType)
              return false;

            if (l < 0)
              return false;

            //ROL n is done as ROR (32 - n)
            long shift_width = 32L - (l % 32L);

            return CodeOperatorConst(PELTELOR.ElreVia.Core.LanguageModel.Operator.ROR, tc, 
                                      Reg1, shift_width, ref RegDest, false);
          }
        case Operator.SHL:
        case Operator.SHR:
          {
            uint shift_width = 0;

            // A zero count becomes a move before the L-type check, so it also succeeds for 64-bit
            // types.
            if (l == 0)
            {
              CodeMove(Reg1, RegDest); //No shift necessary
              return true;
            }
            if (bLType)
              return false;

            if (l < 0)
              return false;

            //Logische Schiebeoperation hat nur ein Operand
            bool bSigned = Adapter.IsSigned(tc);

            // Counts of 32 or more return false, so the caller shifts with the count in a
            // register.
            if (l >= 32)
              return false;
            // Here 0 < l < 32, so the modulo leaves the count unchanged.
            shift_width = (uint)(l % 32);

            uint uiInstruction = 0;

            if (op == Operator.SHL)
              uiInstruction = 0xEA4F0000; //LSL
            else if (bSigned == true)
              uiInstruction = 0xEA4F0020; //ASR
            else
              uiInstruction = 0xEA4F0010; //LSR

            SetRegM(ref uiInstruction, Reg1);
            SetRegD(ref uiInstruction, RegDest);
            SetImm5(ref uiInstruction, shift_width);

            AppendInstruction(uiInstruction, false);

            // Same reason as in the register form: a signed left shift is sign-extended back into
            // tc.
            if (bSigned == true && op == Operator.SHL)
              CodeSignExtend(RegDest, RegDest, tc);
          }
          break;
        case Operator.LT:
        case Operator.LE:
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LT_BIT:
        case Operator.LE_BIT:
        case Operator.EQ_BIT:
        case Operator.NE_BIT:
        case Operator.GE_BIT:
        case Operator.GT_BIT:
          {
            // 64-bit comparisons against a constant are refused here.
            if (bLType)
              return false;

            if (!FitsInImmediate8U(l))
              return false;
            // After the 8-bit check, (byte)l passes the same value to the 16-bit compare.
            uint sImmediate = (uint)(l & 0xFF);

            //16-Bit instruction with 8 Bit immediate
            //CMP R1, #03
            if(m_16Bit.CodeCompareImmediate(Reg1, (byte)l) == false)
            {          
              uint inst;
              // Used only when the 16-bit compare with immediate was not possible; it sets flags
              // only.
              inst = 0xF1B00F00; //32-bit
              SetRegN(ref inst, Reg1);
              SetImm12(ref inst, sImmediate);
              AppendInstruction(inst, false);
            }
            Condition cond = TranslateCondition(op, Adapter.IsSigned(tc));

            CodeAssignCondition(cond, RegDest);
          }
          break;

        default:
          // Every other operator has no immediate form here, so the caller uses registers.
          return false;
      }
      return true;
    }
    #endregion
  }
  #endregion
}
