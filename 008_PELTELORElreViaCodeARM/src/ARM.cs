/*
 * Generates ARM machine code for the compiler back end: most methods build 32-bit instruction
 * words from MakeEmptyInstruction plus InsertBits or BitHelper field writes and append them with
 * AppendInstruction. CodeCall wraps an indirect call through a register. For external calls it
 * also saves in-use caller-saved general and floating registers, passes SP in R_PRM0, optionally
 * builds an exception frame, and undoes all of this in reverse order after the call. The register
 * moves, stack adjustments and constant loads defined here are the helpers CodeCall itself uses.
 * Constants that do not fit an 8-bit immediate become PC-relative literal loads registered through
 * InsertConstantReference. Stack changes are tracked either in m_nStack or through
 * RecordCodegenStack. DisassembleCodeBuffer walks an emitted buffer word by word and prints source
 * expressions at breakpoint positions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// Backend class for RISC processor
    /// </summary>
    public partial class ARM : IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
    {
        #region Implementation of IRiscBackEndDirectCall
        /// <summary>
        /// IRiscBackEndDirectCall interface member
        /// </summary>
        /// <param name="RegAddressParam"></param>
        /// <param name="bExternal"></param>
        public void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo)
        {
            // used is a bit mask with one bit per general register number; it becomes the
            // register-list field of the push and pop instructions below.
            ushort used = 0;
            // uint.MaxValue marks "no floating register found"; later steps test the first/last
            // pair against it to decide whether any FPU save happens.
            uint uiFirstUsedFPU = uint.MaxValue;
            uint uiLastUsedFPU = uint.MaxValue;
            uint uiNumUsedFPU = 0;
            uint uiNumUsedGPR = 0;

            // RegAddress may be redirected to the spill copy if the call target was passed in
            // R_PRM0, because R_PRM0 is overwritten with SP below.
            IRegister RegAddress = RegAddressParam;
            IRegister RegSpilledR_PRM0 = null;
            IRegister R_PRM0PartnerReg = null;

            if (bExternal)
            {
                // If R_PRM0 already holds a live value, it is copied to a fresh DWORD register and
                // released so it can carry SP into the external code; the copy is moved back after
                // the call.
                if (bVersionGreaterEqualV35100 && R_PRM0.Usage > 0)
                {
                    RegSpilledR_PRM0 = AllocateRegister(TypeClass.DWORD);
                    // The partner link is detached so R_PRM0 is handled as a single 32-bit
                    // register while it is borrowed, then reattached in the restore block at the
                    // end.
                    if (R_PRM0.PartnerReg != null && bVersionGreaterEqualV35540)
                    {
                        R_PRM0PartnerReg = R_PRM0.PartnerReg;
                        R_PRM0.PartnerReg = null;
                    }

                    CodeMove(R_PRM0, RegSpilledR_PRM0);
                    R_PRM0.Free();
                    if (RegAddressParam == R_PRM0)
                    {
                        RegAddress = RegSpilledR_PRM0;
                    }
                }

                // Begin external code
                // Move SP to R_PRM0
                if (bVersionGreaterEqualV35600)
                {
                    // The Use/Free pair brackets only this move, so R_PRM0's usage count
                    // afterwards is the same as before it; the register scan below therefore sees
                    // only genuine uses.
                    R_PRM0.Use();
                }

                // SP is copied before any registers are pushed, so the external code receives the
                // stack pointer value as it was just before the call sequence.
                CodeMove(R_SP, R_PRM0);

                if (bVersionGreaterEqualV35600)
                {
                    R_PRM0.Free();
                }

                // Create used GPR list to be saved
                foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.General))
                {
                    // Only registers in use that the callee would not preserve are saved;
                    // callee-saved registers survive the call anyway.
                    if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                    {
                        SetRegister(ref used, reg);
                        uiNumUsedGPR += 1;
                    }
                }

                // Floating registers are scanned only when REAL or LREAL is handled by the FPU;
                // otherwise floats live in general registers and were covered above.
                if ((bFPU(TypeClass.LREAL)) || (bFPU(TypeClass.REAL)))
                {
                    // Create used FPR list to be saved
                    foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.Floating))
                    {
                        // The FPU save covers one contiguous range, from the first to the last
                        // matching register number, including unused registers in between. For
                        // example, if registers 2 and 5 are in use, first is 2, last is 5 and the
                        // count is 5 - 2 + 1 = 4.
                        if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                        {
                            if (uiFirstUsedFPU == uint.MaxValue)
                            {
                                uiFirstUsedFPU = reg.Num;
                            }
                            uiLastUsedFPU = reg.Num;
                        }
                    }

                    if (bVersionGreaterEqualV35120)
                    {
                        // With this flag set, the count stays 0 when no floating register needs
                        // saving, because first and last are still uint.MaxValue.
                        if (uiFirstUsedFPU != uint.MaxValue)
                        {
                            uiNumUsedFPU = (uiLastUsedFPU - uiFirstUsedFPU + 1);
                        }
                    }
                    else
                    {
                        uiNumUsedFPU = (uiLastUsedFPU - uiFirstUsedFPU + 1);
                    }

                    // An inverted range means the list yielded a higher number before a lower one;
                    // instead of a partial range, the full block 0..31 is saved.
                    if (bVersionGreaterEqualV34000 && uiFirstUsedFPU > uiLastUsedFPU)
                    {
                        // At least one of the values has been overridden, save all FPU registers
                        uiFirstUsedFPU = 0;
                        uiLastUsedFPU = 31;
                        uiNumUsedFPU = 32;
                    }
                }

                // Keep 64 bit frame alignment
                if (m_nStackAlignment > 4 && ((uiNumUsedGPR + uiNumUsedFPU) % 2 != 0))
                {
                    if (bVersionGreaterEqualV35100)
                    {
                        used |= (ushort)(1 << (int)R_GP.Num);
                    }
                    else
                    {
                        used |= (ushort)(1 << (int)R_PRM0.Num);
                    }
                    uiNumUsedGPR += 1;
                }

                // Push/Pop STMDB/LDMIA [SP]!, list
                if (used != 0)
                {
                    // The 16-bit mask fills the register-list field of a store-multiple with SP
                    // write-back; the recorded stack growth is 4 bytes per counted general
                    // register.
                    uint push = BitHelper.MakeLong(used, (ushort)0xE92D);
                    AppendInstruction(push);
                    RecordCodegenStack((int)uiNumUsedGPR * 4);
                }

                // Floating registers are pushed after the general registers, and the restore block
                // pops them before the general registers, keeping the two saves in last-in,
                // first-out order.
                if (uiFirstUsedFPU != uint.MaxValue)
                {
                    AppendInstruction(GetPushPopFPURegs(true, R_SP, uiFirstUsedFPU, uiNumUsedFPU));
                }

                if (bGenerateExceptionInfo)
                {
                    // Two words are pushed: first the original R_FP, then the marker slot. The two
                    // CodePop calls after the call take them off in reverse order, so the second
                    // pop leaves R_FP with its pre-call value.
                    CodePush(R_FP);         // Create structure pointer on stack
                    CodeLoadConstant(CodegeneratorConstants.STACKMARKER32, TypeClass.DWORD, R_FP);   // Store stack marker in R_FP
                    CodePush(R_FP);               // Store external frame structure pointer (dummy NULL, will be filled wit SP in exception test)
                    CodeLoadConstant(0, TypeClass.DWORD, R_FP);  // Store NULL in R_FP       (End of stack variables chain)
                }
            }

            uint uiCallCommand = 0;
            // The call command is a register-to-register move from R_PC into the link register, or
            // into R_LRSave for the _bCEStack path with bVersionGreaterEqualV35700. It uses the
            // same field layout as the general-register CodeMove below (destination at bit 12,
            // source at bit 0).
            if (_bCEStack && bVersionGreaterEqualV35700)
            {
                uiCallCommand = (uint)(0xe1a00000 | (R_LRSave.Num << 12) | R_PC.Num);
            }
            else
            {
                uiCallCommand = (uint)(0xe1a00000 | (R_LR.Num << 12) | R_PC.Num);
            }
            // In the external exception-info case on the _bCEStack path, the move into R_LRSave is
            // followed by a second instruction on R_LRSave. R_LRSave is then pushed so its value
            // survives the call, and it is popped again right after the call.
            if (bExternal & bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
            {
                AppendInstruction(uiCallCommand, 16);
                AppendInstruction(MakeEmptyInstruction(SA_COP_AL) | (R_LRSave.Num << 12) | (R_LRSave.Num << 16) | 8 | 0x02800000);
                PushGPRRegisters(new IRegister[] { R_LRSave });
            }
            else
            {
                // Every other case emits only the single move; the jump itself is the CodeMove
                // into R_PC that follows.
                AppendInstruction(uiCallCommand, 8);
            }
            // Instruction after call
            CodeMove(RegAddress, R_PC);    // N. B: We use instuction MOV PC, regAdress to select the register to execute
            // -> Invalidate Global Variable lazy loads addresses
            m_globaldatainfo.Invalidate();

            // When the call command wrote R_LR directly (the _bCEStack path without
            // bVersionGreaterEqualV35700), R_LR is reloaded from R_LRSave after the return.
            if (_bCEStack && !bVersionGreaterEqualV35700)
            {
                CodeMove(R_LRSave, R_LR);
            }

            if (bExternal & bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
            {
                // This pop matches the R_LRSave push emitted before the jump under the same
                // condition.
                PopGPRRegisters(new IRegister[] { R_LRSave });
            }

            if (bExternal)
            {
                // End external code

                if (bGenerateExceptionInfo)
                {
                    CodePop(R_FP);
                    CodePop(R_FP);
                }

                // The FPU range is restored first, mirroring the push order, and uses the same
                // first index and count that were computed before the call.
                if (uiFirstUsedFPU != uint.MaxValue && bVersionGreaterEqualV34000)
                {
                    AppendInstruction(GetPushPopFPURegs(false, R_SP, uiFirstUsedFPU, uiNumUsedFPU));
                }

                if (used != 0)
                {
                    // Same register mask as the push, so exactly the registers saved, including
                    // any padding register, are reloaded; the stack record is reduced by the same
                    // amount.
                    uint pop = BitHelper.MakeLong(used, (ushort)0xE8BD);
                    AppendInstruction(pop);
                    RecordCodegenStack(-((int)uiNumUsedGPR * 4));
                }

                // Restores the borrowed R_PRM0. If the call target itself came in R_PRM0, the
                // spilled value is not copied back.
                if (RegSpilledR_PRM0 != null)
                {
                    R_PRM0.Use();
                    if (RegAddressParam != R_PRM0)
                    {
                        CodeMove(RegSpilledR_PRM0, R_PRM0);
                    }
                    if (R_PRM0PartnerReg != null)
                    {
                        R_PRM0.PartnerReg = R_PRM0PartnerReg;
                    }
                    FreeRegister(RegSpilledR_PRM0);
                }
            }
        }

        #endregion

        /// <summary>
        /// IRiscBackEndDisassembler interface member
        /// </summary>
        public void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw)
        {
            // Disassembly always starts at offset 0 of the stream, whatever its current position.
            stream.Position = 0;
            BinaryReader br = new System.IO.BinaryReader(stream);
            try
            {
                uint uiOffset = 0;
                // The loop has no explicit exit. ReadUInt32 throws EndOfStreamException when fewer
                // than 4 bytes remain, and the empty catch ends the walk there; a trailing partial
                // word is never printed.
                while (true)
                {
                    uint instructionValue = br.ReadUInt32();

                    // bpTable is queried for every word, so it must not be null; cpou may be null,
                    // in which case no source text is printed.
                    IBreakpoint bp = bpTable.GetByCodePosition((int)uiOffset);
                    if (cpou != null && bp != null)
                    {
                        // For a breakpoint position, the matching program-part expression is
                        // printed on its own line above the instruction it maps to.
                        ISourcePosition posBreakpoint = cpou.GetSourcePositionOfBreakpoint(bp);
                        IPreCompileContext pcc = null;
                        IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(posBreakpoint, WhatToFind.ProgramPart, ref pcc);
                        if (expr != null)
                        {
                            tw.WriteLine(expr.ToString());
                        }
                    }

                    InstructionEntry ie = new InstructionEntry(instructionValue, uiOffset);
                    StringBuilder sb = new StringBuilder();
                    ie.Breakpoint = bp;
                    // Disassemble writes into sb and reports success. Output that already ends in
                    // CRLF is written as is to avoid a blank line; otherwise a line break is
                    // added.
                    if (ie.Disassemble(uiOffset, sb, this))
                    {
                        if (sb.ToString().EndsWith("\r\n"))
                        {
                            tw.Write("{0}", sb.ToString());
                        }
                        else
                        {
                            tw.WriteLine("{0}", sb.ToString());
                        }
                    }
                    else
                    {
                        // On failure, whatever text was produced is still printed, followed by a
                        // marker line.
                        tw.WriteLine("{0}", sb.ToString());
                        tw.WriteLine("{0}", "INVALID INSTRUCTION!");
                    }
                    // Offsets are byte offsets in steps of 4, the same unit used to look up
                    // breakpoints by code position.
                    uiOffset += 4;
                }
            }
            catch (EndOfStreamException)
            {
            }
        }

        /// <summary>
        /// Code a conditional move. We do this only between identic register types.
        /// (General to general and floating to floating)
        /// </summary>
        /// <param name="byCondition"></param>
        /// <param name="RegSource"></param>
        /// <param name="RegDest"></param>
        public void CodeMove(byte byCondition, IRegister RegSource, IRegister RegDest)
        {
            // Same-register moves emit nothing, so callers may call CodeMove without checking
            // whether source and destination differ.
            if (RegDest == RegSource)
            {
                // Do not generate superflous instructions
                return;
            }

            // Floating moves are built as one FPU instruction. A non-null PartnerReg on the source
            // selects double precision, and the destination must then also be a pair.
            if (RegSource.Type == RegisterType.Floating && RegDest.Type == RegisterType.Floating)
            {
                // Floating register types
                uint instruction = MakeEmptyInstruction(byCondition);
                BitHelper.SetBits(ref instruction, 24, 4, 0xEu);
                SetPQRS(ref instruction, 0xF);
                BitHelper.SetBit(ref instruction, 7, false);
                BitHelper.SetBits(ref instruction, 16, 4, 0);
                if (RegSource.PartnerReg != null)
                {
                    // Double precision
                    Assert(RegDest.PartnerReg != null, "Incompatible register type");
                    SetPrecision(ref instruction, TypeClass.LREAL);
                    SetFPUReg(ref instruction, RegDest, TypeClass.LREAL, FPURegister.Fd);
                    SetFPUReg(ref instruction, RegSource, TypeClass.LREAL, FPURegister.Fm);
                }
                else
                {
                    // Single precision
                    SetPrecision(ref instruction, TypeClass.REAL);
                    SetFPUReg(ref instruction, RegDest, TypeClass.REAL, FPURegister.Fd);
                    SetFPUReg(ref instruction, RegSource, TypeClass.REAL, FPURegister.Fm);
                }
                AppendInstruction(instruction);
            }
            else if (RegSource.Type == RegisterType.General && RegDest.Type == RegisterType.General)
            {
                // General register types
                uint instruction = MakeEmptyInstruction(byCondition);
                instruction = InsertBits(instruction, 13, 21, 4);                       // Opcode 1101 -> 00A1101S (A = 0, S = 0)
                instruction = InsertBits(instruction, RegSource.Num, 0, 4);             // Move RegSource to bit position 0
                instruction = InsertBits(instruction, RegDest.Num, 12, 4);              // Move RegDest to bit position 12

                AppendInstruction(instruction);

                // For 64-bit values held in register pairs, the partner registers get a second
                // move with the same condition, so both halves move together or not at all.
                if (RegSource.PartnerReg != null)
                {
                    Assert(RegDest.PartnerReg != null, "Incompatible register type");
                    CodeMove(byCondition, RegSource.PartnerReg, RegDest.PartnerReg);
                }
            }
            else
            {
                // Float -> General
                Assert(false, "Incompatible register type");
            }
        }

        /// <summary>
        /// Unconditional move
        /// </summary>
        public void CodeMove(IRegister RegSource, IRegister RegDest)
        {
            // SA_COP_AL is the condition code used throughout this file for instructions that
            // always execute.
            CodeMove(SA_COP_AL, RegSource, RegDest);
        }

        /// <summary>
        /// Code move from FPR to GPR (only called from this back end)
        /// </summary>
        private void CodeMoveFPR_to_GPR(IRegister RegFPU, IRegister RegGPR)
        {
            Assert((RegFPU.Type == RegisterType.Floating) && (RegGPR.Type == RegisterType.General), "Incompatible register type");
            // Num is split into a register field (Num / 2) and an even/odd choice of base opcode.
            // For example, Num 5 gives field 2 with the odd variant, and Num 6 gives field 3 with
            // the even variant.
            if ((RegFPU.Num % 2) == 0)
            {

                uint instruction = 0xEE100B10;
                BitHelper.SetBits(ref instruction, 16, 4, RegFPU.Num / 2);  // Fm
                BitHelper.SetBits(ref instruction, 12, 4, RegGPR.Num);      // Rt
                AppendInstruction(instruction);
            }
            else
            {
                uint instruction = 0xEE300B10;
                BitHelper.SetBits(ref instruction, 16, 4, RegFPU.Num / 2);  // Fm
                BitHelper.SetBits(ref instruction, 12, 4, RegGPR.Num);      // Rt
                AppendInstruction(instruction);
            }

            // A paired floating register is moved half by half: the partner FPR goes recursively
            // into the partner GPR, which must exist.
            if (RegFPU.PartnerReg != null)
            {
                Assert(RegGPR.PartnerReg != null, "Invalid register usage");
                CodeMoveFPR_to_GPR(RegFPU.PartnerReg, RegGPR.PartnerReg);
            }
        }

        /// <summary>
        /// Code move from GPR to FPR (only called from this back end)
        /// </summary>
        private void CodeMoveGPR_to_FPR(IRegister RegGPR, IRegister RegFPU)
        {
            Assert((RegFPU.Type == RegisterType.Floating) && (RegGPR.Type == RegisterType.General), "Incompatible register type");

            // Uses the same even/odd split of Num as CodeMoveFPR_to_GPR, with the transfer
            // direction reversed.
            if ((RegFPU.Num % 2) == 0)
            {
                uint instruction = 0xEE000B10;
                BitHelper.SetBits(ref instruction, 16, 4, RegFPU.Num / 2);  // Fm
                BitHelper.SetBits(ref instruction, 12, 4, RegGPR.Num);      // Rt
                AppendInstruction(instruction);
            }
            else
            {
                uint instruction = 0xEE200B10;
                BitHelper.SetBits(ref instruction, 16, 4, RegFPU.Num / 2);  // Fm
                BitHelper.SetBits(ref instruction, 12, 4, RegGPR.Num);      // Rt
                AppendInstruction(instruction);
            }

            if (RegFPU.PartnerReg != null)
            {
                Assert(RegGPR.PartnerReg != null, "Invalid register usage");
                CodeMoveGPR_to_FPR(RegGPR.PartnerReg, RegFPU.PartnerReg);

            }
        }

        /// <summary>
        /// Adds an immediate to a register
        /// </summary>
        public void CodeIncrement(IRegister Reg, byte byCount)
        {
            // Reg is both source and destination, so the register is increased in place.
            Assert(Reg.Type == RegisterType.General, "Invalid register type");

            uint instruction = MakeEmptyInstruction(SA_COP_AL);
            instruction = InsertBits(instruction, (uint)0x28, 20, 8);               // Opcode 00101000
            instruction = InsertBits(instruction, Reg.Num, 16, 4);                  // Move Reg to bit position 16
            instruction = InsertBits(instruction, Reg.Num, 12, 4);                  // Move Reg to bit position 12
            // byCount is at most 255 and fits the low 8 bits of the 12-bit operand, leaving the
            // upper operand bits zero.
            instruction = InsertBits(instruction, byCount, 0, 12);                  // Move byCount to beginning
            AppendInstruction(instruction);
        }

        /// <summary>
        /// IRiscBackEnd member (redirect to FrontEnd)
        /// </summary>
        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            // No ARM instructions are emitted here; the front end generates the copy.
            FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
        }

        /// <summary>
        /// IRiscBackEnd member (redirect to FrontEnd)
        /// </summary>
        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
        {
            FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
        }

        /// <summary>
        /// IRiscBackEnd5 member
        /// </summary>
        public bool HasDirectAccess(TypeClass tc, Access access)
        {
            // Always false, for every type and access, so callers go through registers. This
            // matches CodeMemoryBitAccess below, which asserts if called.
            return false;
        }

        /// <summary>
        /// Access to single bits in a register
        /// </summary>
        public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
        {
            // Bits 0..63 are accepted. Bits 32..63 address the partner register of a 64-bit pair.
            Assert((nBitNr < 64) && (nBitNr >= 0), "Bit number > 64");
            Assert((RegSrc.Type == RegisterType.General) && (RegDest.Type == RegisterType.General), "Invalid register type");

            // For bits above 31, the upper register of the pair is used and the number is rebased.
            // For example, bit 40 becomes bit 8 of the partner. Only the register the access
            // actually reads (Get) or writes (the other cases) is switched.
            if (nBitNr > 31)
            {
                // Bit is ulint, use upper register
                if (access == Access.Get)
                {
                    Assert(RegSrc.PartnerReg != null, "Register not allocated");
                    RegSrc = (IRegister)RegSrc.PartnerReg;
                }
                else
                {
                    Assert(RegDest.PartnerReg != null, "Register not allocated");
                    RegDest = (IRegister)RegDest.PartnerReg;
                }
                nBitNr -= 32;
            }
            // The shifter operand is computed once from the rebased bit number and used as the
            // 12-bit immediate field of every instruction below.
            ushort Operand = GetShifterOperand(nBitNr);

            switch (access)
            {
                case Access.Get:
                    // Mask unwanted bits
                    uint instruction = MakeEmptyInstruction(SA_COP_AL);
                    instruction = InsertBits(instruction, 1, 25, 1);            // I bit
                    instruction = InsertBits(instruction, RegSrc.Num, 16, 4);   // Regsiter
                    instruction = InsertBits(instruction, RegDest.Num, 12, 4);  // Destination
                    instruction = InsertBits(instruction, Operand, 0, 12);      // Mask
                    AppendInstruction(instruction);

                    // Shift value to the right
                    if (nBitNr != 0)
                    {
                        instruction = MakeEmptyInstruction(SA_COP_AL);
                        instruction = InsertBits(instruction, 0x1A, 20, 8);         // Operation
                        instruction = InsertBits(instruction, RegDest.Num, 12, 4);  // Shifter operand
                        instruction = InsertBits(instruction, 1, 5, 1);             // Shifter operand - Shift type '01'
                        instruction = InsertBits(instruction, RegDest.Num, 0, 4);   // Shifter operand - Shift distance Rnum7:4=0
                        instruction = InsertBits(instruction, (uint)nBitNr, 7, 5);  // Shift  distance
                        AppendInstruction(instruction);
                    }
                    break;
                case Access.Set:
                case Access.Reset:
                case Access.ConditionalSet:
                    // Code check [RegSrc != 0]
                    string sLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
                    // The jump is coded on RegSrc, and the set/reset code below is placed before
                    // sLabel, so when the jump is taken that instruction is skipped.
                    CodeJump(RegSrc, sLabel, true);

                    // Code set/reset
                    switch (access)
                    {
                        case Access.Reset:
                            // E3 C1 00 38      BIC R0, R1, #0x38
                            uint instructionBic = MakeEmptyInstruction(SA_COP_AL);
                            instructionBic = InsertBits(instructionBic, (uint)0x3c, 20, 8);         // Operation
                            instructionBic = InsertBits(instructionBic, RegDest.Num, 16, 4);        // Source
                            instructionBic = InsertBits(instructionBic, RegDest.Num, 12, 4);        // Destination
                            instructionBic = InsertBits(instructionBic, Operand, 0, 12);            // Mask
                            AppendInstruction(instructionBic);
                            DefineLabel(sLabel);
                            break;
                        case Access.ConditionalSet:
                            // E3 81 00 38      ORR R0, R1, #0x38
                            uint instructionOrr = MakeEmptyInstruction(SA_COP_AL);
                            instructionOrr = InsertBits(instructionOrr, (uint)0x38, 20, 8);         // Operation
                            instructionOrr = InsertBits(instructionOrr, RegDest.Num, 16, 4);        // Source
                            instructionOrr = InsertBits(instructionOrr, RegDest.Num, 12, 4);        // Destination
                            instructionOrr = InsertBits(instructionOrr, Operand, 0, 12);            // Mask
                            AppendInstruction(instructionOrr);
                            DefineLabel(sLabel);
                            break;
                        case Access.Set:
                            // E3 81 00 38      ORR R0, R1, #0x38
                            // E3 C1 00 38      BIC R0, R1, #0x38
                            uint instructionSet = MakeEmptyInstruction(SA_COP_AL);
                            instructionSet = InsertBits(instructionSet, (uint)0x38, 20, 8);     // Operation
                            instructionSet = InsertBits(instructionSet, RegDest.Num, 16, 4);    // Source
                            instructionSet = InsertBits(instructionSet, RegDest.Num, 12, 4);    // Destination
                            instructionSet = InsertBits(instructionSet, Operand, 0, 12);        // Mask
                            AppendInstruction(instructionSet);
                            string sLabel2 = Adapter.MakeUniqueLabel("__SRBackendLabel2__");
                            CodeJump(sLabel2);
                            DefineLabel(sLabel);
                            instructionSet = MakeEmptyInstruction(SA_COP_AL);
                            instructionSet = InsertBits(instructionSet, (uint)0x3c, 20, 8);     // Operation
                            instructionSet = InsertBits(instructionSet, RegDest.Num, 16, 4);    // Source
                            instructionSet = InsertBits(instructionSet, RegDest.Num, 12, 4);    // Destination
                            instructionSet = InsertBits(instructionSet, Operand, 0, 12);        // Mask
                            AppendInstruction(instructionSet);
                            DefineLabel(sLabel2);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// IRiscBackEnd interface member, must not be called here (obsolete)
        /// </summary>
        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
        {
            // Emits no code; reaching it only triggers a debug assertion.
            Debug.Assert(false, "Use of obsolete function CodeMemoryBitAccess");
        }

        /// <summary>
        /// IRiscBackEnd5 member
        /// </summary>
        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
        {
            // No code is emitted; HasDirectAccess returning false keeps callers from needing this.
            Assert(false, "No direct memory access possible");
        }

        /// <summary>
        /// Allocates a number of bytes on the stack
        /// </summary>
        public void CodeAllocateStack(int nSize)
        {
            // Passing null and false means a scratch register is allocated if one is needed, and
            // the change is counted in m_nStack.
            CodeAllocateStack(nSize, null, false);
        }

        /// <summary>
        /// IRiscBackEnd7 member
        /// </summary>
        public InstructionEntry CodeAllocateStack(int nSize, IRegister reg, bool bCodegenStack)
        {
            // ARM specific part for 8 byte stack alignment
            Assert(nSize % 4 == 0, "Stack not aligned");

            // When the stack alignment is above 4 bytes, allocations must keep SP on 8-byte
            // boundaries, e.g. 12 fails this check while 16 passes.
            if (m_nStackAlignment > 4)
            {
                Assert(nSize % 8 == 0, "Stack not 8 byte aligned");
            }

            if (reg != null)
            {
                Assert(reg.Type == RegisterType.General, "Invalid register type");
            }

            InstructionEntry retVal = null;
            // Sizes above 255 do not fit the 8-bit immediate, so the size is loaded into a
            // register and subtracted. For example, 512 gives a literal load plus a register SUB,
            // while 16 gives a single SUB with an immediate.
            if (nSize > 255)
            {
                IRegister regOp = reg == null ? AllocateRegister(TypeClass.DWORD) : reg;
                // Because nSize > 255 here, CodeLoadConstant always takes its literal-load path
                // and returns that entry, which is passed back to the caller. For small sizes
                // retVal stays null.
                retVal = CodeLoadConstant((uint)nSize, regOp, false, -1);   // no need to fix up during link manager run

                // Instruction  : '0E4DD00Z' --> SUB SP, SP, Rz
                uint instruction = MakeEmptyInstruction(SA_COP_AL);
                instruction = InsertBits(instruction, (uint)0x2, 21, 3);     // Op Code 0010
                instruction = InsertBits(instruction, R_SP.Num, 16, 4);    // SP
                instruction = InsertBits(instruction, R_SP.Num, 12, 4);    // SP
                instruction = InsertBits(instruction, regOp.Num, 0, 4);    // Register parameter
                AppendInstruction(instruction);

                // Only a register allocated here is freed; a register supplied by the caller
                // remains owned by the caller.
                if (reg == null)
                {
                    FreeRegister(regOp);
                }
            }
            else
            {
                // Instruction : '0E4DD0dd' --> SUB SP, SP, #dddd
                uint instruction = MakeEmptyInstruction(SA_COP_AL);
                instruction = InsertBits(instruction, (uint)0x24, 20, 8);        // Op Code 00100100
                instruction = InsertBits(instruction, R_SP.Num, 16, 4);         // Regsiter
                instruction = InsertBits(instruction, R_SP.Num, 12, 4);         // Destination
                instruction = InsertBits(instruction, (uint)nSize, 0, 12);      // Size
                AppendInstruction(instruction);
            }
            // bCodegenStack chooses where the change is counted: RecordCodegenStack for
            // code-generator temporaries, or m_nStack for the frame. CodeFreeStack must be called
            // with the same choice to balance it.
            if (bCodegenStack)
            {
                RecordCodegenStack(nSize);
            }
            else
            {
                m_nStack += nSize;
            }
            return retVal;
        }

        /// <summary>
        /// Free stack size
        /// </summary>
        public void CodeFreeStack(int nSize)
        {
            CodeFreeStack(nSize, null, false);
        }

        /// <summary>
        /// IRiscBackEnd7 member
        /// </summary>
        public void CodeFreeStack(int nSize, IRegister reg, bool bCodegenStack)
        {
            Assert(nSize % 4 == 0, "Stack not aligned");
            if (reg != null)
            {
                Assert(reg.Type == RegisterType.General, "Invalid register type");
            }
            // Mirrors CodeAllocateStack with ADD in place of SUB, and uses the same 255 threshold
            // between the immediate and register forms.
            if (nSize > 255)
            {
                IRegister regOp = reg == null ? AllocateRegister(TypeClass.DWORD) : reg;
                CodeLoadConstant((uint)nSize, regOp, false, -1);    // no need to fix up during link manager run

                // Instruction  : '0E8DD00Z' --> ADD SP, SP, Rz
                uint instruction = MakeEmptyInstruction(SA_COP_AL);
                instruction = InsertBits(instruction, (uint)0x4, 21, 3);     // Op Code 0100
                instruction = InsertBits(instruction, R_SP.Num, 16, 4);    // SP
                instruction = InsertBits(instruction, R_SP.Num, 12, 4);    // SP
                instruction = InsertBits(instruction, regOp.Num, 0, 4);    // Register parameter
                AppendInstruction(instruction);
                if (reg == null)
                {
                    FreeRegister(regOp);
                }
            }
            else
            {
                // Instruction : '0E8DD0dd' --> ADD SP, SP, #dddd
                uint instruction = MakeEmptyInstruction(SA_COP_AL);
                instruction = InsertBits(instruction, (uint)0x28, 20, 8);        // Op Code 00101000
                instruction = InsertBits(instruction, R_SP.Num, 16, 4);         // Regsiter
                instruction = InsertBits(instruction, R_SP.Num, 12, 4);         // Destination
                instruction = InsertBits(instruction, (uint)nSize, 0, 12);      // Size
                AppendInstruction(instruction);
            }
            // The stack counter is decreased in the same counter that the matching allocation
            // increased.
            if (bCodegenStack)
            {
                RecordCodegenStack(-nSize);
            }
            else
            {
                m_nStack -= nSize;
            }
        }

        #region Implementation of IRiscBackEnd2

        /// <summary>
        /// Load constant
        /// </summary>
        public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
        {
            // tc must be scalar; the 64-bit value is split through Int64Union into m_uint0 and
            // m_uint1.
            Assert(Adapter.IsScalar(tc), "Unknown constant type");

            Int64Union u = default(Int64Union);
            u.m_long = l;

            switch (tc)
            {
                case TypeClass.BOOL:
                    Assert(RegDest.Type == RegisterType.General, "Invalid register type");
                    byte bVal = 0;
                    // Any nonzero value loads 1, so BOOL registers hold only 0 or 1.
                    if (u.m_ulong != 0) bVal = 1;
                    CodeLoadConstant(bVal, RegDest, false, -1);
                    break;
                case TypeClass.REAL:
                case TypeClass.LREAL:
                    // With an FPU for this type, the constant goes through a PC-relative FPU load
                    // with offset 0 from R_PC. InsertConstantReference records the 64-bit bit
                    // pattern for the ie entry, which the literal-load path also relies on.
                    if (bFPU(tc))
                    {
                        Assert(RegDest.Type == RegisterType.Floating, "Invalid register type");

                        // Instruction : 'edr0' --> LDC Fx, [PC+dd]
                        uint instruction = GetFPULoadStore(true, tc, R_PC, 0, RegDest);
                        InstructionEntry ie = AppendInstruction(instruction);
                        InsertConstantReference(ie, tc, u.m_ulong, false, -1, -1);
                    }
                    else
                    {
                        // Without an FPU, the float bit pattern is kept in general registers:
                        // m_uint0 goes into RegDest, and for LREAL m_uint1 goes into its partner.
                        Assert(RegDest.Type == RegisterType.General, "Invalid register type");
                        CodeLoadConstant(u.m_uint0, RegDest, false, -1);
                        if (Adapter.IsLType(tc))
                        {
                            CodeLoadConstant(u.m_uint1, RegDest.PartnerReg, false, -1);
                        }
                    }
                    break;
                default:
                    Assert(RegDest.Type == RegisterType.General, "Invalid register type");
                    // Integer types follow the same split; long types need RegDest to have a
                    // partner register for the second word.
                    CodeLoadConstant(u.m_uint0, RegDest, false, -1);
                    if (Adapter.IsLType(tc))
                    {
                        CodeLoadConstant(u.m_uint1, RegDest.PartnerReg, false, -1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the literal-load entry when one is used, so a caller can refer to it later, and
        /// null for the immediate form.
        /// </summary>
        private InstructionEntry CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
        {
            uint instruction = 0;
            uint operation = 0;
            uint regPC = 0;
            uint regDest = 0;

            // Create instruction 'ed00'
            if ((ui > 0xFF) || bRelocate)
            {
                // En exemple :
                // ldr r1,__pi_int
                // [...]
                // __pi_int: 
                //      DCD  3.12000E+000
                instruction = MakeEmptyInstruction(SA_COP_AL);                         // AL = 1110 Condition mode
                operation = 0x5900000;                                                 // Operation 0101 1001 0000 0000 0000 0000 0000
                regPC = R_PC.Num << 16;                                                // ARM is working in little Endian. The "Rn" register in word is not MS
                regDest = RegDest.Num << 12;                                           // ARM is working in little Endian. The "Rd" register in word is not the LS
                InstructionEntry ie = AppendInstruction(instruction | operation | regPC | regDest); // Register Destination LITTLE Endian
                InsertConstantReference(ie, TypeClass.DWORD, ui, bRelocate, iArea, -1);
                return ie;
            }
            else
            {
                // Immediate value 8 etc 34 = 0x22,...
                instruction = MakeEmptyInstruction(SA_COP_AL);                         // Operation . AL = 1110 Condition mode
                operation = 0x3a00000;                                                 // Operation 0011 1010 0000 0000 0000 0000 0000
                regDest = RegDest.Num << 12;                                           // ARM is working in little Endian. The "Rd" register in word is not the LS
                regPC = (byte)ui;                                                      // LE . Because it s low value we put it on the LS part of word (XXX XXX 33 XX)
                AppendInstruction(instruction | operation | regDest | regPC);
                return null;
            }
        }

        /// <summary>
        /// Generate an absolute call by loading a relocated address.
        /// </summary>
        /// <param name="RegDest"></param>
        /// <param name="nSignatureId"></param>
        public void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId)
        {
            // Uses the same R_PC-based literal load as CodeLoadConstant. The literal is 0 with
            // relocation enabled, and nSignatureId is passed with it to identify the call target.
            uint instruction = MakeEmptyInstruction(SA_COP_AL);                         // AL = 1110 Condition mode
            uint operation = 0x5900000;                                                 // Operation 0101 1001 0000 0000 0000 0000 0000
            uint regPC = R_PC.Num << 16;                                                // ARM is working in little Endian. The "Rn" register in word is not MS
            uint regDest = RegDest.Num << 12;                                           // ARM is working in little Endian. The "Rd" register in word is not the LS
            InstructionEntry ie = AppendInstruction(instruction | operation | regPC | regDest); // Register Destination LITTLE Endian
            InsertConstantReference(ie, TypeClass.DWORD, 0, true, -1, nSignatureId);
        }

        /// <summary>
        /// Load string constant
        /// </summary>
        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
        {

            // R_LR is overwritten by the branch below, so its value is kept in a scratch register
            // and restored at the end.
            IRegister bladdr = AllocateRegister(TypeClass.DWORD);
            CodeMove(R_LR, bladdr); //get this instruction address
            StringConstantEntry sce = null;
            // STRING uses Encoding.Default. Every other type uses UTF-16, big-endian when
            // MotorolaByteOrder is set and little-endian otherwise.
            if (tc == TypeClass.STRING)
                sce = new StringConstantEntry(st, Encoding.Default);
            else
            {
                if (MotorolaByteOrder)
                    sce = new StringConstantEntry(st, Encoding.BigEndianUnicode);
                else
                    sce = new StringConstantEntry(st, Encoding.Unicode);
            }
            // The string entry must be a whole number of words, because the branch offset below
            // counts 4-byte words.
            Assert(sce.CodeSize % 4 == 0, "Alignment of string constant");
            uint instruction;
            uint numwords = sce.CodeSize / 4;
            instruction = MakeEmptyInstruction(SA_COP_AL);
            // A branch with link whose 24-bit offset is numwords - 1 targets the first word after
            // the string data appended right behind it, while R_LR receives the address of that
            // data. For example, a 12-byte entry gives numwords 3 and an offset field of 2.
            instruction = InsertBits(instruction, 0xb, 24, 4);
            instruction = InsertBits(instruction, (numwords - 1), 0, 24);
            AppendInstruction(instruction, (numwords + 3) * 4);
            // The string bytes are placed immediately after the branch in the code stream; the
            // branch depends on that position.
            m_code.AppendEntry(sce);
            // R_LR now holds the string's address and is copied to RegDest; the saved value then
            // goes back into R_LR before the scratch register is freed.
            CodeMove(R_LR, RegDest);//return results in RegDest
            CodeMove(bladdr, R_LR);//restore R_LR (to return to the next used function)
            FreeRegister(bladdr);
        }
        #endregion
    }
}
