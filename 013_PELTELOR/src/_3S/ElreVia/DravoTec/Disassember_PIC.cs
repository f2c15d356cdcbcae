/*
 * Turns 32-bit instruction words into one line of assembler-style text each, with
 * DisassembleInstruction as the only public entry point and every other method a static helper
 * that keeps no state. Disassemble routes on the top bits. Bit 31 set sends the word to the
 * load/store or jump/special decoders. Otherwise the seven-bit opcode field at bit 25 is matched
 * against the ALU, shift/rotate, multiply and increment/decrement groups. Those decoders share
 * helpers that turn register numbers, condition codes, sign-extended constants and size, sign and
 * pointer-update fields into text. Any field value a decoder does not accept leaves a '?' in the
 * text, and the public method still appends the line but returns false.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.LanguageModel;
using _3S.Utilities;

namespace PELTELOR.ElreVia.DravoTec
{
    /// <summary>
    /// Declared abstract and given only static members, so callers use it without an instance and
    /// nothing carries over between calls.
    /// </summary>
    public abstract class xPICDisassembler
    {
        /// <summary>
        /// Appends one formatted line for the word and reports whether every field was understood.
        /// Example: address 0x100, no breakpoint, word 0xC0000010 decodes as a special command and
        /// appends "00000100    C0000010:  nop" (the mnemonic padded to nine characters) followed
        /// by CRLF, then returns true.
        /// </summary>
        public static bool DisassembleInstruction(UInt32 uiInstruction, UInt32 uiInstructionAddress, bool bBreakpoint, StringBuilder sb)
        {
            string disassembled = Disassemble(uiInstruction, uiInstructionAddress);
            // The marker is always two characters, either two spaces or "BP", so the raw word and
            // mnemonic columns line up whether or not a breakpoint is set.
            string stBreakpoint = "  ";
            if (bBreakpoint) stBreakpoint = "BP";
            sb.AppendFormat("{0:X8} {1} {2:X8}:  {3}\r\n", uiInstructionAddress, stBreakpoint, uiInstruction, disassembled);
            // Failure is found by scanning the finished text, not tracked separately. Any helper's
            // '?' makes the result false: a "???" field, the '?' size letter from GetMas, or a
            // "[???]" condition.
            if (disassembled.IndexOf('?') >= 0) return false;
            return true;
        }

        /// <summary>
        /// Bit 31 splits memory and jump encodings from the opcode-based ones. Bit 30 then picks
        /// between them, because DisassembleLoadStore expects the top two bits to be binary 10 and
        /// DisassembleJumpsAndSpecial reads bits 29 to 31 as 6 or 7.
        /// </summary>
        private static string Disassemble(UInt32 uiInstruction, UInt32 uiInstructionAddress)
        {
            if (uiInstruction.GetBit(31) == 1)
            {
                if (uiInstruction.GetBit(30) == 1)
                {
                    //kommt ein Jump oder ein Special Command
                    return DisassembleJumpsAndSpecial(uiInstruction, uiInstructionAddress);
                }
                //kommt ein Lade- oder Speicher-Befehl
                return DisassembleLoadStore(uiInstruction, uiInstructionAddress);
            }

            // The group tests each read the same opcode field. The enum values in the groups do
            // not overlap, so at most one test matches. The false/true argument tells
            // DisassembleStdCommands whether bits 17 to 20 hold a register or a four-bit constant.
            string stOpCode = "???";
            if (IsStandardAluCommand(uiInstruction, out stOpCode))
            {
                // Standard ALU opcodes take their second operand as a register, so the field at
                // bit 17 goes through FormatReg.
                return DisassembleStdCommands(uiInstruction, stOpCode, false);
            }
            if (IsShiftRotateCommand(uiInstruction, out stOpCode))
            {
                // Shifts and rotates take a four-bit unsigned constant at bit 17 as the second
                // operand, printed as "#n".
                return DisassembleStdCommands(uiInstruction, stOpCode, true);
            }
            if (IsMultiplicationCommand(uiInstruction, out stOpCode))
            {
                return DisassembleMultiplicationCommands(uiInstruction, stOpCode);
            }
            if (IsIncrementDecrementCommand(uiInstruction, out stOpCode))
            {
                // Increment and decrement use the same small-constant form as the shifts, so the
                // step amount prints as "#n".
                return DisassembleStdCommands(uiInstruction, stOpCode, true);
            }
            // Opcode values outside all four groups, including unassigned numbers in the seven-bit
            // range, end here.
            return "???";
        }

        /// <summary>
        /// Checks the opcode against the plain arithmetic, logic, compare-like and bit-count group.
        /// When it matches, the mnemonic is the enum member's name, so renaming an OPCODE member
        /// changes the printed text.
        /// </summary>
        private static bool IsStandardAluCommand(UInt32 uiInstruction, out string stOpCode)
        {
            stOpCode = "???";
            //analysiere OpCode
            OPCODE op = (OPCODE)(byte)(uiInstruction.GetBits(25, 7));
            switch (op)
            {
                case OPCODE.add:
                case OPCODE.nor:
                case OPCODE.bs:
                case OPCODE.inv:
                case OPCODE.nimp:
                case OPCODE.addus:
                case OPCODE.xor:
                case OPCODE.nand:
                case OPCODE.and:
                case OPCODE.xnor:
                case OPCODE.addss:
                case OPCODE.imp:
                case OPCODE.mov:
                case OPCODE.bbe:
                case OPCODE.or:
                case OPCODE.addc:
                case OPCODE.sub:
                case OPCODE.subus:
                case OPCODE.subss:
                case OPCODE.subc:
                case OPCODE.lsl:
                case OPCODE.lsr:
                case OPCODE.asr:
                case OPCODE.rol:
                case OPCODE.maxu:
                case OPCODE.maxs:
                case OPCODE.minu:
                case OPCODE.mins:
                case OPCODE.clz:
                case OPCODE.clo:
                case OPCODE.mean:
                case OPCODE.clmsb:
                    // Left-aligning in nine characters makes the mnemonic a fixed-width column.
                    // Callers append the destination directly after it with no separator, giving
                    // for example "add      r1, ...".
                    stOpCode = string.Format("{0,-9}", op.ToString());
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts only the high and low shift/rotate variants, which all use the small-constant
        /// second operand.
        /// </summary>
        private static bool IsShiftRotateCommand(UInt32 uiInstruction, out string stOpCode)
        {
            stOpCode = "???";
            //analysiere OpCode
            OPCODE op = (OPCODE)(byte)(uiInstruction.GetBits(25, 7));
            switch (op)
            {
                case OPCODE.lsl_h:
                case OPCODE.lsr_h:
                case OPCODE.asr_h:
                case OPCODE.rol_h:
                case OPCODE.lsl_l:
                case OPCODE.lsr_l:
                case OPCODE.asr_l:
                case OPCODE.rol_l:
                    // A rotate whose destination field at bit 21 is 15 (register z0 in FormatReg)
                    // is shown as "cmp". The rest of the line is still built by
                    // DisassembleStdCommands in the normal layout.
                    if ((op == OPCODE.rol_h) || (op == OPCODE.rol_l))
                    {
                        if (uiInstruction.GetBits(21, 4) == 0xf)
                        {
                            stOpCode = string.Format("{0,-9}", "cmp");
                            return true;
                        }
                    }
                    stOpCode = string.Format("{0,-9}", op.ToString());
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts only inc and dec. They are decoded later than the other groups but share the
        /// small-constant layout of the shifts.
        /// </summary>
        private static bool IsIncrementDecrementCommand(UInt32 uiInstruction, out string stOpCode)
        {
            stOpCode = "???";
            //analysiere OpCode
            OPCODE op = (OPCODE)(byte)(uiInstruction.GetBits(25, 7));
            if ((op == OPCODE.inc) || (op == OPCODE.dec))
            {
                stOpCode = string.Format("{0,-9}", op.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the text for the ALU-style groups. The destination register sits at bit 21 and
        /// the second operand at bit 17. The two-bit addressing mode at bit 15 chooses between a
        /// pc-relative memory operand, an absolute memory operand, a signed immediate, and register
        /// forms. Any combination it does not accept returns "???".
        /// </summary>
        private static string DisassembleStdCommands(UInt32 uiInstruction, string stOpCode, bool bSmallConstant)
        {
            OPCODE op = (OPCODE)(byte)(uiInstruction.GetBits(25, 7));
            string stDest = FormatReg(uiInstruction, 21);
            string stSourceOp2 = "???";
            // With bSmallConstant false the field at bit 17 names a register. With it true the
            // same four bits are an unsigned constant from 0 to 15, for example field 3 gives
            // "#3".
            if (!bSmallConstant)
            {
                stSourceOp2 = FormatReg(uiInstruction, 17);
            }
            else
            {
                byte byConstant = (byte)(uiInstruction.GetBits(17, 4));
                stSourceOp2 = "#" + byConstant.ToString();
            }
            // The mode uses bits 15 and 16, so the immediate and offset forms can only use the 15
            // bits below them.
            byte byAdrMode = (byte)(uiInstruction.GetBits(15, 2));
            switch (byAdrMode)
            {
                case 0:
                    // Mode 0 reads bits 0 to 14 as signed and scales by four. Example: field
                    // 0x7FFF gives -1 and prints "[pc + #-4]".
                    int iOffset = GetSignedConstant(uiInstruction, 15) << 2;//aligned
                    return string.Format("{0}{1}, [pc + #{2}], {3}", stOpCode, stDest, iOffset, stSourceOp2);
                case 1:
                    // Mode 1 reads the same 15 bits unsigned and scales by four, printing hex.
                    // Example: field 0x10 gives "[#h40]".
                    UInt32 absoluteAddress = (UInt32)uiInstruction.GetBits(0, 15) << 2;//aligned
                    return string.Format("{0}{1}, [#h{2:X}], {3}", stOpCode, stDest, absoluteAddress, stSourceOp2);
                case 2:
                    // Mode 2 is a signed 15-bit immediate. For example, field 0x4000 prints as
                    // "#-16384".
                    int iConstant = GetSignedConstant(uiInstruction, 15);
                    // mov has no second source, so the operand at bit 17 is dropped from the text.
                    if (op == OPCODE.mov)
                    {
                        return string.Format("{0}{1}, #{2}", stOpCode, stDest, iConstant);
                    }
                    // A register rotate into z0 is shown as a compare of the second operand with
                    // the immediate, for example "cmp      r3, #5". Shift-group rotates do not
                    // take this path because bSmallConstant is true for them.
                    if ((op == OPCODE.rol) && (!bSmallConstant) && (stDest == "z0"))
                    {
                        return string.Format("{0,-9}{1}, #{2}", "cmp", stSourceOp2, iConstant);
                    }
                    return string.Format("{0}{1}, #{2}, {3}", stOpCode, stDest, iConstant, stSourceOp2);
                case 3:
                    // Register forms carry a condition in bits 4 to 8. It prints as a bracketed
                    // prefix such as "[z]", or as nothing when the condition is always.
                    string stCondition = GetCondition(uiInstruction, false);
                    if (uiInstruction.GetBit(14) == 0)
                    {
                        //direct register
                        if (uiInstruction.GetBits(9, 5) == 0)
                        {
                            // The direct-register form is accepted only when bits 9 to 13 are
                            // zero. The first source is the register field at bit 0, for example
                            // "[nz]add      r1, r2, r3".
                            string stSrcOp1 = FormatReg(uiInstruction, 0);
                            if (op == OPCODE.mov)
                            {
                                return string.Format("{0}{1}{2}, {3}", stCondition, stOpCode, stDest, stSrcOp1);
                            }
                            if ((op == OPCODE.rol) && (!bSmallConstant) && (stDest == "z0"))
                            {
                                return string.Format("{0}{1,-9}{2}, {3}", stCondition, "cmp", stSrcOp1, stSourceOp2);
                            }
                            return string.Format("{0}{1}{2}, {3}, {4}", stCondition, stOpCode, stDest, stSrcOp1, stSourceOp2);
                        }
                    }
                    else
                    {
                        //indirect register with preincrement or increment or indirect register with displacement relative to pc
                        string stSignExtention;
                        string stMas;
                        string stPreinc;
                        // The outputs are passed in a different order than GetMasSignPreinc
                        // declares them (size, sign, update). As a result stSignExtention receives
                        // the size letter and stMas the sign letter. The format puts {3} before
                        // the bracket and {5} after it, so the sign prints before the bracket and
                        // the size after it, matching the load-direct layout.
                        GetMasSignPreinc(uiInstruction, out stSignExtention, out stMas, out stPreinc);
                        string stWRegister = GetWReg(uiInstruction, stPreinc);
                        // Bit 13 clear means the W register is added to pc; set means the W
                        // register alone is the address. In both cases bit 3 must be clear,
                        // because the W register occupies only bits 0 to 2.
                        if (uiInstruction.GetBit(13) == 0)
                        {
                            //indirect register with displacement relative to pc
                            if (uiInstruction.GetBit(3) == 0)
                            {
                                return string.Format("{0}{1}{2}, {3}[pc + {4}]{5}, {6}", stCondition, stOpCode, stDest, stMas, stWRegister, stSignExtention, stSourceOp2);
                            }
                        }
                        else
                        {
                            //indirect register with preincrement or increment
                            if (uiInstruction.GetBit(3) == 0)
                            {
                                return string.Format("{0}{1}{2}, {3}[{4}]{5}, {6}", stCondition, stOpCode, stDest, stMas, stWRegister, stSignExtention, stSourceOp2);
                            }
                        }
                    }
                    // Register forms that failed their zero-bit checks fall out of the switch to
                    // the "???" return.
                    break;
                default:
                    break;
            }
            return "???";
        }

        /// <summary>
        /// Accepts only the unsigned and signed multiply opcodes, which have their own field
        /// layout.
        /// </summary>
        private static bool IsMultiplicationCommand(UInt32 uiInstruction, out string stOpCode)
        {
            stOpCode = "???";
            OPCODE op = (OPCODE)(byte)(uiInstruction.GetBits(25, 7));
            if ((op == OPCODE.mulu) || (op == OPCODE.muls))
            {
                stOpCode = string.Format("{0,-9}", op.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multiplication puts the destination at bit 17 and requires bit 16 set. Bit 15 chooses
        /// between a signed 15-bit immediate and a register operand. The printed order is first
        /// operand, second operand, destination.
        /// </summary>
        private static string DisassembleMultiplicationCommands(UInt32 uiInstruction, string stOpCode)
        {
            string stDestinationRegister = FormatReg(uiInstruction, 17);
            if (uiInstruction.GetBit(16) != 1)
            {
                return "???";
            }
            //1.Operand ohne immediate
            byte byRegister = (byte)(uiInstruction.GetBits(21, 4));
            string stRegister = "???";
            // In this position field values 15 and 13 print as "u10" and "u32" instead of the "z0"
            // and "pc" FormatReg would give. All other values use the normal register names.
            if (byRegister == 0xf)
            {
                stRegister = "u10";
            }
            else if (byRegister == 0xd)
            {
                stRegister = "u32";
            }
            else
            {
                stRegister = FormatReg(uiInstruction, 21);
            }

            // Bit 15 clear selects the immediate form, taking bits 0 to 14 as a signed constant,
            // for example "mulu     r1, #5, r2".
            if (uiInstruction.GetBit(15) == 0)
            {
                //1.Operand immediate
                int iConstant = GetSignedConstant(uiInstruction, 15);
                return string.Format("{0}{1}, #{2}, {3}", stOpCode, stRegister, iConstant, stDestinationRegister);
            }
            //1.Operand ohne immediate
            if (uiInstruction.GetBits(9, 6) == 0)
            {
                string stCondition = GetCondition(uiInstruction, false);
                string stOperand = FormatReg(uiInstruction, 0);
                return string.Format("{0}{1}{2}, {3}, {4} ", stCondition, stOpCode, stRegister, stOperand, stDestinationRegister);
            }
            return "???";
        }

        /// <summary>
        /// Decodes memory access words, whose top two bits must be binary 10. Bits 25 to 28 name
        /// the data register, bits 21 to 24 the base register, bit 29 chooses load or store, and
        /// bit 20 chooses a constant-offset form or a register form. Each branch checks that its
        /// unused bits are zero before printing.
        /// </summary>
        private static string DisassembleLoadStore(UInt32 uiInstruction, UInt32 uiInstructionAddress)
        {
            if (uiInstruction.GetBits(30, 2) != 2)
            {
                return "???";
            }
            // Both register fields are formatted up front because most branches print them.
            // Branches that do not use them simply ignore the text.
            string stDest = FormatReg(uiInstruction, 25);
            string stRegister = FormatReg(uiInstruction, 21);
            // Bit 29 clear means a load and set means a store.
            if (uiInstruction.GetBit(29) == 0)
            {
                //load direct memory, load immediate, load register with displacement relative to register
                if (uiInstruction.GetBit(20) == 0)
                {
                    //load direct memory, load register with displacement relative to register
                    char cMas = GetMas(uiInstruction);
                    // For the offset form, bits 18 and 19 give the access size, bit 17 the
                    // sign-extension flag, and bits 0 to 16 a signed offset.
                    string stSign = GetSignextension(uiInstruction);
                    int iAddress = GetSignedConstant(uiInstruction, 17);
                    // The offset is scaled by the access size: doubles by four, words by two,
                    // bytes not at all. Example: offset field 3 with size 'd' prints "#12". An
                    // unknown size '?' leaves it unscaled.
                    if (cMas == 'd')
                    {
                        iAddress = iAddress << 2;
                    }
                    else if (cMas == 'w')
                    {
                        iAddress = iAddress << 1;
                    }
                    string stSymbol = string.Empty;
                    // The target address is computed for every offset load but printed only when
                    // the base is pc. It is the instruction's own address plus the scaled offset.
                    int iAddressFromPc = (int)uiInstructionAddress + iAddress;
                    if (uiInstruction.GetBits(21, 4) == 0xd)
                    {
                        // Base field 13 is pc, so the resolved address is appended. Example:
                        // address 0x1000 and scaled offset 12 give "(0x0000100C)".
                        stSymbol = string.Format("(0x{0:X8})", iAddressFromPc);
                    }
                    return string.Format("{0,-9}{1}, {2}[{3} + #{4}]{5}    {6}", "load", stDest, stSign, stRegister, iAddress, cMas, stSymbol);
                }
                else if (uiInstruction.GetBit(19) == 0)
                {
                    //load immediate
                    if (uiInstruction.GetBits(21, 4) == 0)
                    {
                        // Load immediate is valid only with the base field zero. It takes bits 0
                        // to 18 as a signed constant, for example "load     r1, #-1".
                        int iConstant = GetSignedConstant(uiInstruction, 19);
                        return string.Format("{0,-9}{1}, #{2}", "load", stDest, iConstant);
                    }
                }
                else
                {
                    //load register with displacement relative to register
                    if (uiInstruction.GetBit(3) == 0)
                    {
                        // The register form needs bit 3 and bits 13 to 16 clear. It then decodes
                        // swap at bit 17, condition at bit 4, size/sign/update at bit 9 and the W
                        // register at bit 0. The size and sign strings are swapped by name here as
                        // in DisassembleStdCommands.
                        if (uiInstruction.GetBits(13, 4) == 0)
                        {
                            string stSwap = GetSwap(uiInstruction);
                            string stCondition = GetCondition(uiInstruction, false);
                            string stSignExtention;
                            string stMas;
                            string stPreinc;
                            GetMasSignPreinc(uiInstruction, out stSignExtention, out stMas, out stPreinc);
                            string stWRegister = GetWReg(uiInstruction, stPreinc);
                            // Base field 15 (z0) means no base register, so only the W register
                            // appears, for example "load     r1, s[r2++]w".
                            if (uiInstruction.GetBits(21, 4) == 0xf)
                            {
                                return string.Format("{0}{1,-9}{2}, {3}[{4}]{5}{6}", stCondition, "load", stDest, stMas, stWRegister, stSignExtention, stSwap);
                            }
                            return string.Format("{0}{1,-9}{2}, {3}[{4} + {5}]{6}{7}", stCondition, "load", stDest, stMas, stRegister, stWRegister, stSignExtention, stSwap);
                        }
                    }
                }
            }
            else
            {
                //store direct memory or store register with displacement relative to register
                if (uiInstruction.GetBit(20) == 0)
                {
                    //store direct memory
                    if (uiInstruction.GetBit(17) == 0)
                    {
                        // A store with constant offset requires bit 17 clear, since a store has no
                        // sign extension. The offset is scaled by size as for loads, for example
                        // "store    [r2 + #8]d, r1".
                        char cMas = GetMas(uiInstruction);
                        int iAddress = GetSignedConstant(uiInstruction, 17);
                        if (cMas == 'd')
                        {
                            iAddress = iAddress << 2;
                        }
                        else if (cMas == 'w')
                        {
                            iAddress = iAddress << 1;
                        }
                        return string.Format("{0,-9}[{1} + #{2}]{3}, {4}", "store", stRegister, iAddress, cMas, stDest);
                    }
                }
                else
                {
                    if (uiInstruction.GetBit(3) == 0)
                    {
                        //store register with displacement relative to register
                        if (uiInstruction.GetBit(19) == 1)
                        {
                            // The store register form requires bit 19 set as well as bits 3 and 13
                            // to 16 clear. In this form the size and sign strings are computed but
                            // not printed. The pointer update still shows through the W register
                            // text.
                            if (uiInstruction.GetBits(13, 4) == 0)
                            {
                                string stSwap = GetSwap(uiInstruction);
                                string stCondition = GetCondition(uiInstruction, false);
                                string stSignExtention;
                                string stMas;
                                string stPreinc;
                                GetMasSignPreinc(uiInstruction, out stSignExtention, out stMas, out stPreinc);
                                string stWRegister = GetWReg(uiInstruction, stPreinc);
                                if (uiInstruction.GetBits(21, 4) == 0xf)
                                {
                                    // With base field 15 the address is the W register alone, for
                                    // example "store    [--r4], r1". Otherwise it prints base plus
                                    // W register.
                                    return string.Format("{0}{1,-9}[{2}]{3}, {4}", stCondition, "store", stWRegister, stSwap, stDest);
                                }
                                return string.Format("{0}{1,-9}[{2} + {3}]{4}, {5}", stCondition, "store", stRegister, stWRegister, stSwap, stDest);
                            }
                        }
                    }
                }



            }
            return "???";
        }

        /// <summary>
        /// Handles words with bits 30 and 31 set, where bits 29 to 31 equal 6 for conditional jumps
        /// and special commands, or 7 for decrement-and-test jumps. Both jump kinds take a signed
        /// 24-bit word offset from bits 5 to 28 and show the resolved target beside it.
        /// </summary>
        private static string DisassembleJumpsAndSpecial(UInt32 uiInstruction, UInt32 uiInstructionAddress)
        {
            byte byJumpSpecialCommand = (byte)(uiInstruction.GetBits(29, 3));
            if (byJumpSpecialCommand == 6)
            {
                //jump
                if (uiInstruction.GetBits(0, 5) == 0x10)
                {
                    //the special commands
                    if (uiInstruction.GetBits(5, 20) == 0)
                    {
                        byte bySpecialCommand = (byte)(uiInstruction.GetBits(25, 4));
                        switch (bySpecialCommand)
                        {
                            case 0: return string.Format("{0,-9}", "nop");
                            case 1: return string.Format("{0,-9}", "break");
                            case 2: return string.Format("{0,-9}", "retf");
                            case 3: return string.Format("{0,-9}", "reti");
                            case 4: return string.Format("{0,-9}", "reli");
                            case 5: return string.Format("{0,-9}", "relreti");
                            default:
                                break;
                        }
                    }
                    return "???";
                }
                //jump condition
                string stCondition = GetCondition(uiInstruction, true);
                // The word is shifted right by five so GetSignedConstant reads bits 5 to 28, then
                // the result is scaled by four. Example: field 0xFFFFFF gives -4, and at address
                // 0x200 the target is 0x1FC.
                int iOffset = GetSignedConstant(uiInstruction >> 5, 24) << 2;//aligned
                // The unsigned address and signed offset are added as wider integers and cast
                // back, so a negative offset moves the target backwards.
                uint jumpAddress = (uint)(uiInstructionAddress + iOffset);
                return string.Format("{0,-9}{1}, #{2}   (0x{3:X8})", "jmp", stCondition, iOffset, jumpAddress);
            }
            else if (byJumpSpecialCommand == 7)
            {
                //jump relative decrement and test
                if (uiInstruction.GetBits(2, 3) == 0)
                {
                    int iOffset = GetSignedConstant(uiInstruction >> 5, 24) << 2;//aligned
                    uint jumpAddress = (uint)(uiInstructionAddress + iOffset);
                    string stRegister = "???";
                    uint byRegister = uiInstruction.GetBits(0, 2);
                    if (byRegister == 0)
                    {
                        stRegister = "r0nz";
                    }
                    else if (byRegister == 1)
                    {
                        stRegister = "r1nz";
                    }
                    else if (byRegister == 2)
                    {
                        stRegister = "r2nz";
                    }
                    else if (byRegister == 3)
                    {
                        stRegister = "r3nz";
                    }
                    return string.Format("{0,-9}{1}, #{2}   ({3:X8})", "jmpdec", stRegister, iOffset, jumpAddress);
                }
            }
            return "???";
        }

        /// <summary>
        /// Sign-extends the low byBitCount bits. It shifts them left until the field's top bit
        /// reaches bit 31, then shifts the int right arithmetically by the same amount, copying
        /// that bit into the upper bits. Callers pass 15, 17, 19 and 24.
        /// </summary>
        private static int GetSignedConstant(UInt32 uiInstruction, byte byBitCount)
        {
            UInt32 uiConstant = uiInstruction.GetBits(0, byBitCount);
            byte byShift = (byte)(32 - byBitCount);
            // Example with 15 bits: field 0x4000 is shifted left by 17 to 0x80000000. Shifting it
            // back right gives -16384, while field 0x3FFF stays 16383.
            int iConstant = (int)(uiConstant << byShift) >> byShift;
            return iConstant;
        }

        /// <summary>
        /// Maps the two-bit field at bit 17 to a suffix: none, "bs" or "ws". Value 3 yields "???",
        /// which marks the whole line as not understood.
        /// </summary>
        private static string GetSwap(UInt32 uiInstruction)
        {
            uint cSwap = uiInstruction.GetBits(17, 2);
            if (cSwap == 0)
            {
                return "";
            }
            else if (cSwap == 1)
            {
                return "bs";
            }
            else if (cSwap == 2)
            {
                return "ws";
            }
            return "???";
        }

        /// <summary>
        /// Formats the three-bit W register at bit 0 with its pointer update: "++" as a suffix,
        /// "--" as a prefix. Example: register 5 with "--" gives "--r5". Any other update string
        /// gives "???".
        /// </summary>
        private static string GetWReg(UInt32 uiInstruction, string stPreinc)
        {
            UInt32 cWRegister = uiInstruction.GetBits(0, 3);
            if (stPreinc == string.Empty)
            {
                return string.Format("r{0}", cWRegister);
            }
            if (stPreinc == "++")
            {
                return string.Format("r{0}++", cWRegister);
            }
            if (stPreinc == "--")
            {
                return string.Format("--r{0}", cWRegister);
            }
            return "???";
        }

        /// <summary>
        /// Maps the two-bit size field at bits 18 and 19 to 'b', 'w' or 'd'. Value 3 gives '?',
        /// which both leaves offsets unscaled and makes DisassembleInstruction return false.
        /// </summary>
        private static char GetMas(UInt32 uiInstruction)
        {
            byte mas = (byte)(uiInstruction.GetBits(18, 2));
            if (mas == 0)
            {
                return 'b';
            }
            if (mas == 1)
            {
                return 'w';
            }
            if (mas == 2)
            {
                return 'd';
            }
            return '?';
        }

        /// <summary>
        /// Bit 17 set adds the "s" prefix shown before the bracket of an offset load.
        /// </summary>
        private static string GetSignextension(UInt32 uiInstruction)
        {
            if (uiInstruction.GetBit(17) == 0)
            {
                return "";
            }
            return "s";
        }

        /// <summary>
        /// Splits the four-bit field at bit 9 into a size letter (empty for d), a sign letter and a
        /// pointer update of none, "++" or "--". The outputs are written in size, sign, update
        /// order regardless of the names callers give their variables.
        /// </summary>
        private static void GetMasSignPreinc(UInt32 uiInstruction, out string stMas, out string stSign, out string stPreinc)
        {
            stMas = "???";
            stSign = "???";
            stPreinc = "???";
            MSP cMsp = (MSP)(byte)(uiInstruction.GetBits(9, 4));
            switch (cMsp)
            {
                case MSP.d__:
                    stMas = "";
                    stSign = "";
                    stPreinc = "";
                    return;
                case MSP.ws_:
                    stMas = "w";
                    stSign = "s";
                    stPreinc = "";
                    return;
                case MSP.w__:
                    stMas = "w";
                    stSign = "";
                    stPreinc = "";
                    return;
                case MSP.bs_:
                    stMas = "b";
                    stSign = "s";
                    stPreinc = "";
                    return;
                case MSP.b__:
                    stMas = "b";
                    stSign = "";
                    stPreinc = "";
                    return;
                case MSP.d_inc:
                    stMas = "";
                    stSign = "";
                    stPreinc = "++";
                    return;
                case MSP.wsinc:
                    stMas = "w";
                    stSign = "s";
                    stPreinc = "++";
                    return;
                case MSP.w_inc:
                    stMas = "w";
                    stSign = "";
                    stPreinc = "++";
                    return;
                case MSP.bsinc:
                    stMas = "b";
                    stSign = "s";
                    stPreinc = "++";
                    return;
                case MSP.b_inc:
                    stMas = "b";
                    stSign = "";
                    stPreinc = "++";
                    return;
                case MSP.d_dec:
                    stMas = "";
                    stSign = "";
                    stPreinc = "--";
                    return;
                case MSP.wsdec:
                    stMas = "w";
                    stSign = "s";
                    stPreinc = "--";
                    return;
                case MSP.w_dec:
                    stMas = "w";
                    stSign = "";
                    stPreinc = "--";
                    return;
                case MSP.bsdec:
                    stMas = "b";
                    stSign = "s";
                    stPreinc = "--";
                    return;
                case MSP.b_dec:
                // The field can hold 15, which has no MSP member. It shares this default with
                // b_dec, so it decodes as a byte access with pre-decrement rather than failing.
                default:
                    stMas = "b";
                    stSign = "";
                    stPreinc = "--";
                    return;
            }
        }

        /// <summary>
        /// Reads the five-bit condition code and returns its enum name. Non-jump conditions come
        /// from bit 4 and are bracketed, while jump conditions come from bit 0 and are returned
        /// bare. The condition names come from CONDITION_FLAG.ToString, so renaming a member
        /// changes the output.
        /// </summary>
        private static string GetCondition(UInt32 uiInstruction, bool bJump)
        {
            byte bitPos = 4;//position of the destination register Reg0 or condition for jumps
            if (bJump)
            {
                bitPos = 0;
            }
            string stCondition = "???";
            CONDITION_FLAG cf = (CONDITION_FLAG)(byte)(uiInstruction.GetBits(bitPos, 5));
            switch (cf)
            {
                // An "always" condition is the default for non-jump instructions and prints
                // nothing. Jumps print the word "always".
                case CONDITION_FLAG.always:
                    if (bJump)
                    {
                        stCondition = cf.ToString();
                    }
                    else
                    {
                        return "";//default condition 
                    }
                    break;
                case CONDITION_FLAG.z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.c:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.s:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.v:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.e:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.gu:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.gs:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.geu:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.ges:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r0z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r1z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r2z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r3z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r0123z:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.never:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.nz:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.nc:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.ns:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.nv:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.ne:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.leu:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.les:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.lu:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.ls:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r0nz:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r1nz:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r2nz:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r3nz:
                    stCondition = cf.ToString();
                    break;
                case CONDITION_FLAG.r0123nz:
                    stCondition = cf.ToString();
                    break;
                // reserved1 (15) has no case and reaches the default together with reserved2 (31).
                // Both keep "???", which shows as "[???]" on non-jump lines and fails the line.
                case CONDITION_FLAG.reserved2:
                default:
                    break;
            }
            if (!bJump)
            {
                return "[" + stCondition + "]";
            }
            return stCondition;
        }

        /// <summary>
        /// Maps a four-bit register field: 0 to 7 become r0 to r7, 8 to 12 become u0 to u4, and 13,
        /// 14 and 15 become pc, st and z0. Example: field 10 gives "u2". Positions above 27 are
        /// refused with "???".
        /// </summary>
        private static string FormatReg(uint uiInstruction, byte byPos)
        {
            if (byPos > 27)
            {
                return "???";
            }
            uint byRegister = uiInstruction.GetBits(byPos, 4);
            if (byRegister <= 0x7)
            {
                return string.Format("r{0}", byRegister);
            }
            if (byRegister <= 0xc)
            {
                return string.Format("u{0}", byRegister - 0x8);
            }
            if (byRegister == 0xd)
            {
                return "pc";
            }
            if (byRegister == 0xe)
            {
                return "st";
            }
            if (byRegister == 0xf)
            {
                return "z0";
            }
            return "???";
        }

    }

    /// <summary>
    /// Values are the five-bit condition codes read by GetCondition. Each condition and its
    /// complement sit 16 apart: always 0 and never 16, z 1 and nz 17, gu 6 and leu 22, r0z 10 and
    /// r0nz 26.
    /// </summary>
    public enum CONDITION_FLAG : byte
    {
        always,  /* Always True */
        z, /* Z Flag = 1 / Sign Bit = 0*/
        c, /* Overflow Bit */
        s, /* Sign Bit */
        v, /* V Flag */
        e, /* Result  = 0 */
        gu, /* > (unsigned comparison) */
        gs, /* > (signed comparison) */
        geu, /* >= (unsigned comparison) */
        ges, /* >= (signed comparison) */
        r0z, /* Register 0 = 0 */
        r1z, /* Register 1 = 0 */
        r2z, /* Register 2 = 0 */
        r3z, /* Register 3 = 0 */
        r0123z, /* Register 0,1,2 and 3 = 0 */
        reserved1,
        never, /* Never True */
        nz, /* Z Flag = 0 */
        nc, /* No Overflow Bit */
        ns, /* No Sign Bit */
        nv, /* No V Flag */
        ne, /* Result <> 0 */
        leu, /* <= (unsigned comparison) */
        les, /* <= (signed comparison) */
        lu, /* < (unsigned comparison) */
        ls, /* < (signed comparison) */
        r0nz, /* Register 0 <> 0 */
        r1nz, /* Register 1 <> 0 */
        r2nz, /* Register 2 <> 0 */
        r3nz,  /* Register 3 <> 0 */
        r0123nz,    /* Register 0,1,2 and 3 <> 0 */
        reserved2,
    }

    enum StringEntryType : byte
    {
        Comment,
        Error,
    }

    public interface IxPICCompiledCodeEntry : IRiscCompiledCodeEntry
    {
        bool IsBranch();
    }

    /// <summary>
    /// Values are the four-bit field at bit 9 used by register-indirect forms. GetMasSignPreinc
    /// defines the size, sign and pointer-update text for each. Field value 15 has no member.
    /// </summary>
    public enum MSP : byte
    {
        d__ = 0,
        ws_ = 1,
        w__ = 2,
        bs_ = 3,
        b__ = 4,
        d_inc = 5,
        wsinc = 6,
        w_inc = 7,
        bsinc = 8,
        b_inc = 9,
        d_dec = 0x0A,
        wsdec = 0x0B,
        w_dec = 0x0C,
        bsdec = 0x0D,
        b_dec = 0x0E,
    }

    /// <summary>
    /// Values are the seven-bit opcode field at bit 25 and the names are printed as mnemonics. Each
    /// member belongs to exactly one decoding group: standard ALU, shift/rotate, multiply or
    /// increment/decrement. Numbers without a member decode as "???".
    /// </summary>
    public enum OPCODE : byte
    {
        // Arithmetic & Logic Instructions
        add = 0,
        nor =  1,
        bs =  2,
        inv = 3,
        nimp =  4,
        addus =  5,
        xor =  6,
        nand =  7,
        and =  8,
        xnor =  9,
        addss =  10,
        imp =  11,
        mov =  12,
        bbe =  13,
        or =  14,
        addc =  15,
        sub =  16,
        subus =  17,
        subss =  18,
        subc =  19,
        lsl =  20,
        lsr =  23,
        asr =  24,
        rol =  25,
        maxu =  38,
        maxs =  39,
        minu =  40,
        mins =  41,
        clz =  50,
        clo =  51,
        mean =  52,
        clmsb =  53,
        /// <summary>
        /// The high and low shift and rotate variants take a four-bit constant as their second
        /// operand. The plain lsl, lsr, asr and rol above take a register.
        /// </summary>
        lsl_h =  26,    // Shifts, Rotate 
        lsr_h =  29,
        asr_h =  30,
        rol_h =  31,
        lsl_l =  32,
        lsr_l =  35,
        asr_l =  36,
        rol_l =  37,
        /// <summary>
        /// The multiply opcodes are decoded by DisassembleMultiplicationCommands with their own
        /// destination and operand positions.
        /// </summary>
        mulu =  42,     // Multiplication
        muls =  43,
        inc =  54,
        dec =  55,
        unknown =  255
    }
}
