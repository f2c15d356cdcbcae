/*
 * Emits x86 code for integer operators in two forms: 64-bit values held as an EAX (low) / ECX
 * (high) register pair, and 32-bit values where one operand is a literal that fits an instruction
 * immediate. Operands are evaluated through AdapterGenerate, which leaves the value in EAX or in
 * EAX:ECX. Pushing ECX and then EAX parks a second 64-bit operand with its low half at [ESP] and
 * its high half at [ESP+4], and each 64-bit path removes those 8 bytes before it ends. Two
 * GetLiteral overloads turn literal operands into a raw 64-bit pattern or a 32-bit immediate for
 * these paths.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler
    {
        /// <summary>
        /// Builds a 64-bit operation half by half: low halves in EAX, high halves in ECX, with
        /// carry or borrow linking them where needed. Unsigned Abs is the only case that returns
        /// true. Every other case emits its code and then returns false, including signed Abs,
        /// which emits nothing.
        /// </summary>
        private bool Generate64BitIntOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            TypeClass OpType = op.Operands[0].Type.Class;

            // With this flag set, the operand's type class is taken from its dereferenced type, so
            // signedness checks below see the value type rather than the reference.
            if (this.bVersionGreaterEqualV35000)
            {
                OpType = op.Operands[0].Type.DeRefType.Class;
            }
            Operator Type = op.Code;
            switch (Type)
            {
                case Operator.Abs:
                    // Abs of an unsigned value is the value itself, so evaluating the operand is
                    // enough.
                    if (!Adapter.IsSigned(OpType))
                    {
                        AdapterGenerate(op.Operands[0]);
                        return true;
                    }
                    break;
                case Operator.BitNot:
                    AdapterGenerate(op.Operands[0]);
                    // Applies the operator to each 32-bit half on its own; the halves need no
                    // carry between them.
                    m_cpu.CodeIntOp(op.Code, TypeClass.DWord, Register.EAX, Register.EAX);
                    m_cpu.CodeIntOp(op.Code, TypeClass.DWord, Register.ECX, Register.ECX);
                    break;
                case Operator.Minus:
                case Operator.Sub:
                    {
                        // The right operand is evaluated first and pushed, so the left one ends up
                        // in EAX:ECX and the subtraction can use the stacked value as its memory
                        // operand.
                        AdapterGenerate(op.Operands[1]);
                        m_cpu.CodePush(Register.ECX);
                        m_cpu.CodePush(Register.EAX);
                        AdapterGenerate(op.Operands[0]);
                        TypeClass ActualOpType = TypeClass.DWord;
                        if (Adapter.IsSigned(tcOperator))
                        {
                            ActualOpType = TypeClass.DInt;
                        }
                        // Subtracts the low halves first so the borrow flag is set for the
                        // high-half subtraction on the next line. For example, 0x1_00000000 - 1
                        // gives low 0xFFFFFFFF with a borrow, and the high half becomes 1 - 0 - 1
                        // = 0.
                        m_cpu.CodeRegMemOp(op.Code, ActualOpType, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                        m_cpu.CodeRegMemOp(op.Code, ActualOpType, Register.ECX, Register.ESP, 4, OperatorFlags.SubtractWithBorrow);
                        m_cpu.CodeClearStack(8, true);
                        break;
                    }
                case Operator.Plus:
                case Operator.Add:
                case Operator.BitAnd:
                case Operator.LogAnd:
                case Operator.BitOr:
                case Operator.LogOr:
                case Operator.BitXor:
                case Operator.LogXor:
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.LessEqual:
                case Operator.Less:
                case Operator.GreaterEqual:
                case Operator.Greater:
                case Operator.CmpGreater:
                case Operator.CmpLess:
                case Operator.CmpGreaterEqual:
                case Operator.CmpLessEqual:
                case Operator.CmpEq:
                case Operator.CmpNotEq:
                    {
                        // UseConst records that the operands sit swapped: the registers hold the
                        // right operand and the left is the literal or the stacked value.
                        // MustClear records that the other operand is a literal constant, so
                        // nothing is pushed on the stack.
                        bool UseConst = false;
                        bool MustClear = false;
                        Int64Union ConstVal = default(Int64Union);
                        if (op.Operands[0].IsLiteral)
                        {
                            AdapterGenerate(op.Operands[1]);
                            // The left operand is the literal, so the right one goes into the
                            // registers. Add and the bitwise operators do not care about order,
                            // and the comparisons below mirror themselves when UseConst is set.
                            ConstVal.m_ulong = GetLiteral(op.Operands[0].Literal(this.m_scope));
                            UseConst = true;
                            MustClear = true;
                        }
                        else
                        {
                            if (op.Operands[1].IsLiteral)
                            {
                                ConstVal.m_ulong = GetLiteral(op.Operands[1].Literal(this.m_scope));
                                AdapterGenerate(op.Operands[0]);
                                MustClear = true;
                            }
                            else
                            {
                                // The operand with the greater nesting depth is evaluated first
                                // and pushed. When that is the left operand, the registers end up
                                // holding the right operand, so UseConst marks the swap.
                                if (anNestingDepths[0] > anNestingDepths[1])
                                {
                                    AdapterGenerate(op.Operands[0]);
                                    m_cpu.CodePush(Register.ECX);
                                    m_cpu.CodePush(Register.EAX);
                                    AdapterGenerate(op.Operands[1]);
                                    UseConst = true;
                                }
                                else
                                {
                                    AdapterGenerate(op.Operands[1]);
                                    m_cpu.CodePush(Register.ECX);
                                    m_cpu.CodePush(Register.EAX);
                                    AdapterGenerate(op.Operands[0]);
                                }
                            }
                        }
                        Type = op.Code;
                        switch (Type)
                        {
                            case Operator.Plus:
                            case Operator.Add:
                                {
                                    TypeClass ActualOpType = TypeClass.DWord;
                                    if (Adapter.IsSigned(tcOperator))
                                    {
                                        ActualOpType = TypeClass.DInt;
                                    }
                                    if (MustClear)
                                    {
                                        // Immediate form of the 64-bit add: m_int0 goes with EAX
                                        // and m_int1 with ECX, and the high half adds the carry
                                        // out of the low half.
                                        m_cpu.CodeConstOp(op.Code, ActualOpType, Register.EAX, ConstVal.m_int0, OperatorFlags.None);
                                        m_cpu.CodeConstOp(op.Code, ActualOpType, Register.ECX, ConstVal.m_int1, OperatorFlags.AddWithCarry);
                                    }
                                    else
                                    {
                                        // Register-stack form: [ESP] holds the other operand's low
                                        // half and [ESP+4] its high half, matching the push order
                                        // used above.
                                        m_cpu.CodeRegMemOp(op.Code, ActualOpType, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                                        m_cpu.CodeRegMemOp(op.Code, ActualOpType, Register.ECX, Register.ESP, 4, OperatorFlags.AddWithCarry);
                                    }
                                    break;
                                }
                            case Operator.BitAnd:
                            case Operator.LogAnd:
                            case Operator.BitOr:
                            case Operator.LogOr:
                            case Operator.BitXor:
                            case Operator.LogXor:
                                if (MustClear)
                                {
                                    m_cpu.CodeConstOp(op.Code, TypeClass.DWord, Register.EAX, ConstVal.m_int0, OperatorFlags.None); 
                                    m_cpu.CodeConstOp(op.Code, TypeClass.DWord, Register.ECX, ConstVal.m_int1, OperatorFlags.None);
                                }
                                else
                                {
                                    m_cpu.CodeRegMemOp(op.Code, TypeClass.DWord, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                                    m_cpu.CodeRegMemOp(op.Code, TypeClass.DWord, Register.ECX, Register.ESP, 4, OperatorFlags.None);
                                }                   
                                break;
                            case Operator.Equal:
                            case Operator.NotEqual:
                            case Operator.CmpEq:
                            case Operator.CmpNotEq:
                                {
                                    // The 64-bit equality result is always built into EAX as a
                                    // value here, rather than left to a later conditional jump.
                                    SetOptimizeJump(op, false);
                                    Condition EqCond = Condition.EQ;
                                    if (Type == Operator.NotEqual || Type == Operator.CmpNotEq)
                                    {
                                        EqCond = Condition.NE;
                                    }
                                    if (MustClear)
                                    {
                                        m_cpu.CodeConstOp(op.Code, TypeClass.DWord, Register.EAX, ConstVal.m_int0, OperatorFlags.None);
                                    }
                                    else
                                    {
                                        m_cpu.CodeRegMemOp(op.Code, TypeClass.DWord, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                                    }
                                    // Each half's equality is captured separately: EAX gets the
                                    // low-half result and ECX the high-half result.
                                    m_cpu.CodeSetcc(EqCond, Register.EAX);
                                    if (MustClear)
                                    {
                                        m_cpu.CodeConstOp(op.Code, TypeClass.DWord, Register.ECX, ConstVal.m_int1, OperatorFlags.None);
                                    }
                                    else
                                    {
                                        m_cpu.CodeRegMemOp(op.Code, TypeClass.DWord, Register.ECX, Register.ESP, 4, OperatorFlags.None);
                                    }
                                    m_cpu.CodeSetcc(EqCond, Register.ECX);
                                    // Equal needs both halves equal, so the flags are ANDed;
                                    // NotEqual needs either half to differ, so they are ORed. For
                                    // example, 0x1_00000005 against 0x2_00000005 gives EAX=1 and
                                    // ECX=0, so Equal yields 0.
                                    if (Type == Operator.Equal || Type == Operator.CmpEq)
                                    {
                                        m_cpu.CodeIntOp(Operator.BitAnd, TypeClass.DWord, Register.EAX, Register.ECX); 
                                    }
                                    else
                                    {
                                        m_cpu.CodeIntOp(Operator.BitOr, TypeClass.DWord, Register.EAX, Register.ECX); 
                                    }
                                    break;
                                }
                            case Operator.Less:
                            case Operator.LessEqual:
                            case Operator.Greater:
                            case Operator.GreaterEqual:
                            case Operator.CmpLess:
                            case Operator.CmpLessEqual:
                            case Operator.CmpGreater:
                            case Operator.CmpGreaterEqual:
                                {
                                    SetOptimizeJump(op, false);
                                    Operator actCode = op.Code;
                                    // When the operands sit swapped, the comparison is mirrored so
                                    // that it still tests the original order. For example, a <= b
                                    // with b in the registers becomes b >= a.
                                    if (UseConst)
                                    {
                                        Type = op.Code;
                                        switch (Type)
                                        {
                                            case Operator.LessEqual:
                                            case Operator.CmpLessEqual:
                                                {
                                                    actCode = Operator.GreaterEqual;
                                                    break;
                                                }
                                            case Operator.GreaterEqual:
                                            case Operator.CmpGreaterEqual:
                                                {
                                                    actCode = Operator.LessEqual;
                                                    break;
                                                }
                                            case Operator.Greater:
                                            case Operator.CmpGreater:
                                                {
                                                    actCode = Operator.Less;
                                                    break;
                                                }
                                            case Operator.Less:
                                            case Operator.CmpLess:
                                                {
                                                    actCode = Operator.Greater;
                                                    break;
                                                }
                                        }
                                    }

                                    // Only the high-half compare respects the sign. The low halves
                                    // are always compared unsigned, because they hold the lower 32
                                    // bits of the magnitude.
                                    bool Signed = Adapter.IsSigned(OpType);
                                    TypeClass CmpType = TypeClass.DWord;                       

                                    if (Signed)
                                    {
                                        CmpType = TypeClass.DInt;
                                    }                        

                                    // LowCond is the signed-or-unsigned condition and is applied
                                    // to the high halves in ECX. HighCond is always unsigned and
                                    // is applied to the low halves in EAX.
                                    Condition LowCond = m_cpu.TranslateCondition(actCode, Signed);
                                    Condition HighCond = m_cpu.TranslateCondition(actCode, false);
                                    string EndLabel = Adapter.MakeUniqueLabel("__LCompareEnd__");

                                    if (MustClear)
                                    {
                                        m_cpu.CodeConstOp(actCode, CmpType, Register.ECX, ConstVal.m_int1, OperatorFlags.None);
                                    }
                                    else
                                    {
                                        m_cpu.CodeRegMemOp(actCode, CmpType, Register.ECX, Register.ESP, 4, OperatorFlags.None);
                                    }
                                    // Setcc does not change the flags, so the NZ jump still sees
                                    // the high-half compare. If the high halves differ, ECX
                                    // already holds the answer and the low halves are skipped.
                                    m_cpu.CodeSetcc(LowCond, Register.ECX);
                                    GenerateJump(Condition.NZ, EndLabel, false);

                                    // The low halves are reached only when the high halves are
                                    // equal. For example, signed 0x0_00000001 < 0x0_80000000 gives
                                    // equal highs, and the unsigned low compare 1 < 0x80000000
                                    // sets ECX to 1.
                                    if (MustClear)
                                    {
                                        m_cpu.CodeConstOp(actCode, TypeClass.DWord, Register.EAX, ConstVal.m_int0, OperatorFlags.None); 
                                    }
                                    else
                                    {
                                        m_cpu.CodeRegMemOp(actCode, TypeClass.DWord, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                                    }
                                    m_cpu.CodeSetcc(HighCond, Register.ECX);
                                    m_cpu.DefineLabel(EndLabel);
                                    // Both paths leave the 0/1 result in ECX, so it is copied to
                                    // EAX, where the other operators leave their results.
                                    m_cpu.CodeMove(Register.EAX, Register.ECX);
                                    break;
                                }
                            default:
                                DebugAssert(false, "Operator not defined");
                                break;
                        }
                        // In literal mode nothing was pushed, so the method returns before
                        // clearing the stack. The other mode drops the 8 bytes that held the
                        // second operand.
                        if (MustClear)
                        {
                            return false;
                        }
                        m_cpu.CodeClearStack(8, true);
                        break;
                    }
                case Operator.Max:
                case Operator.Min:
                    {
                        bool CmpSigned = Adapter.IsSigned(OpType);
                        TypeClass OfType = TypeClass.DWord;
                        if (CmpSigned)
                        {
                            OfType = TypeClass.DInt;
                        }
                        // For Min, the first condition tests left < right on the high halves,
                        // signed or unsigned according to the operand type. The second condition
                        // tests the same relation on the low halves, always unsigned. Max uses
                        // Greater in both places instead.
                        Condition LtCond = Condition.VOID;
                        Condition GtCond = Condition.VOID;
                        if (op.Code == Operator.Min)
                        {
                            LtCond = m_cpu.TranslateCondition(Operator.Less, CmpSigned);
                            GtCond = m_cpu.TranslateCondition(Operator.Less, false);
                        }
                        else
                        {
                            LtCond = m_cpu.TranslateCondition(Operator.Greater, CmpSigned);
                            GtCond = m_cpu.TranslateCondition(Operator.Greater, false);
                        }
                        // The right operand is pushed and the left stays in EAX:ECX. Jumping to
                        // LbLow keeps the left value in the registers, while LbHigh pops the right
                        // value into them.
                        AdapterGenerate(op.Operands[1]);
                        m_cpu.CodePush(Register.ECX);
                        m_cpu.CodePush(Register.EAX);
                        AdapterGenerate(op.Operands[0]);
                        string LbLow = Adapter.MakeUniqueLabel("__MinMaxOp0__");
                        string LbHigh = Adapter.MakeUniqueLabel("__MinMaxOp1__");
                        string LbEnd = Adapter.MakeUniqueLabel("__MinMaxEnd__");
                        m_cpu.CodeRegMemOp(Operator.Equal, OfType, Register.ECX, Register.ESP, 4, OperatorFlags.None);
                        GenerateJump(LtCond, LbLow, false);
                        // The high halves differ but the left one did not win, so the right
                        // operand is the result.
                        GenerateJump(Condition.NZ, LbHigh, false);
                        // The high halves are equal, so the unsigned low-half compare decides.
                        // When the values are equal as well, control falls through to LbHigh and
                        // takes the right operand, which holds the same value.
                        m_cpu.CodeRegMemOp(Operator.Equal, TypeClass.DWord, Register.EAX, Register.ESP, 0, OperatorFlags.None);
                        GenerateJump(GtCond, LbLow, false);
                        m_cpu.DefineLabel(LbHigh);
                        m_cpu.CodePop(Register.EAX);
                        m_cpu.CodePop(Register.ECX);
                        GenerateJump(LbEnd);
                        m_cpu.DefineLabel(LbLow);
                        // LbLow is reached only by jumps taken while the right operand was still
                        // pushed, not by falling through from the pops above. The 8 bytes are
                        // therefore recorded again before they are discarded.
                        m_cpu.RecordCodeGenStack(8);
                        m_cpu.CodeClearStack(8, true);
                        m_cpu.DefineLabel(LbEnd);
                        break;
                    }
                default:
                    DebugAssert(false, "Operator not defined!");
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns the literal's raw 64-bit pattern. A signed value keeps its two's-complement bits
        /// through the cast, so -1 becomes 0xFFFFFFFFFFFFFFFF. Any other literal kind asserts and
        /// yields ulong.MaxValue.
        /// </summary>
        private ulong GetLiteral(ILiteralValue literal)
        {
            switch (literal.KindOf)
            {
                case KindOfLiteral.Signed:
                    return (ulong)literal.SignedLong;
                case KindOfLiteral.Unsigned:
                    return literal.UnsignedLong;
                default:
                    DebugAssert(false, "Unknown literal!");
                    return ulong.MaxValue;
            }
        }

        /// <summary>
        /// Tries to fit a literal into a 32-bit immediate. It returns false for values out of range
        /// and for time and string literals. Booleans become 1 or 0.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, out int nImmediate)
        {
            nImmediate = 0;
            switch (literal.KindOf)
            {
                case KindOfLiteral.Bool:
                    if (literal.Bool)
                    {
                        nImmediate = 1;
                    }
                    return true;
                case KindOfLiteral.Signed:
                    // Signed values must lie within int range to be encoded as they are.
                    if (literal.SignedLong > 2147483647L || literal.SignedLong < -2147483648L)
                    {
                        return false;
                    }
                    nImmediate = (int)literal.SignedLong;
                    return true;
                case KindOfLiteral.Unsigned:
                    // Unsigned values up to 0xFFFFFFFF are accepted. In C#'s default unchecked
                    // context the cast keeps the 32-bit pattern, so 4294967295 becomes -1.
                    if (literal.UnsignedLong > 4294967295UL)
                    {
                        return false;
                    }
                    nImmediate = (int)literal.UnsignedLong;
                    return true;
                case KindOfLiteral.Time:
                    return false;
                case KindOfLiteral.String:
                    return false;
                default:
                    DebugAssert(false, "Unknown literal!");
                    return false;
            }
        }

        /// <summary>
        /// Emits a 32-bit operation with one operand as an immediate, leaving the result in EAX.
        /// Every false return happens before any code is emitted, so returning false leaves the
        /// output unchanged. Real types and types that need two registers are rejected at the
        /// start.
        /// </summary>
        private bool Generate32BitConstOp(IOperatorExpression op, ICompiledType type)
        {
            TypeClass OpType = op.Operands[0].Type.Class;

            if(this.bVersionGreaterEqualV35000)
            {
                OpType = op.Operands[0].Type.DeRefType.Class;
            }

            if (Adapter.IsReal(OpType))
            {
                return false;
            }
            if (Use2Reg(OpType))
            {
                return false;
            }

            Operator Type = op.Code;
            switch (Type)
            {
                case Operator.ShiftLeft:
                case Operator.Rotl:
                case Operator.Rotr:
                case Operator.ShiftRight:
                case Operator.Minus:
                case Operator.Sub:
                    {
                        int nImmediate = 0;
                        // These operators are not commutative, so only a literal on the right can
                        // become the immediate.
                        if (!op.Operands[1].IsLiteral || !GetLiteral(op.Operands[1].Literal(this.m_scope), out nImmediate))
                        {
                            return false;
                        }
                        AdapterGenerate(op.Operands[0]);
                        // Before a right shift of an intermediate result, EAX is extended
                        // according to OpType. This makes the shift act on a full register value
                        // of that type.
                        if (op.Code == Operator.ShiftRight && this.IsIntermediateResult(op.Operands[0]))
                        {
                            m_cpu.CodeExtendRegister(OpType, Register.EAX);
                        }
                        m_cpu.CodeConstOp(op.Code, OpType, Register.EAX, nImmediate, OperatorFlags.None);
                        return true;
                    }
                case Operator.Plus:
                case Operator.Add:
                case Operator.BitAnd:
                case Operator.LogAnd:
                case Operator.BitOr:
                case Operator.LogOr:
                case Operator.BitXor:
                case Operator.LogXor:
                    {
                        int nImmediate = 0;
                        // For these commutative operators a literal on either side can be the
                        // immediate. The left literal is tried first, and the right is checked
                        // only when the left does not qualify.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(this.m_scope), out nImmediate))
                        {
                            AdapterGenerate(op.Operands[1]);
                            m_cpu.CodeConstOp(op.Code, OpType, Register.EAX, nImmediate, OperatorFlags.None);
                            return true;
                        }
                        if (!op.Operands[1].IsLiteral || !GetLiteral(op.Operands[1].Literal(this.m_scope), out nImmediate))
                        {
                            return false;
                        }
                        AdapterGenerate(op.Operands[0]);
                        m_cpu.CodeConstOp(op.Code, OpType, Register.EAX, nImmediate, OperatorFlags.None);
                        return true;
                    }
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.LessEqual:
                case Operator.Less:
                case Operator.GreaterEqual:
                case Operator.Greater:
                case Operator.CmpGreater:
                case Operator.CmpLess:
                case Operator.CmpGreaterEqual:
                case Operator.CmpLessEqual:
                case Operator.CmpEq:
                case Operator.CmpNotEq:
                    {
                        int nImmediate = 0;
                        bool CmpSigned = false;
                        bool LiteralFirst = false;
                        // The literal may sit on either side. LiteralFirst records that the
                        // registers hold the right operand, so the comparison has to be mirrored
                        // below.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(this.m_scope), out nImmediate))
                        {
                            AdapterGenerate(op.Operands[1]);
                            CmpSigned = Adapter.IsSigned(OpType);
                            LiteralFirst = true;
                        }
                        else
                        {
                            if (!op.Operands[1].IsLiteral || !GetLiteral(op.Operands[1].Literal(this.m_scope), out nImmediate))
                            {
                                return false;
                            }
                            AdapterGenerate(op.Operands[0]);
                            CmpSigned = Adapter.IsSigned(OpType);
                        }
                        Operator Op = op.Code;
                        // Mirroring keeps the meaning of the comparison when the literal is on the
                        // left. For example, 5 < x is emitted as x > 5. Equal and NotEqual need no
                        // change.
                        if (LiteralFirst)
                        {
                            switch (op.Code)
                            {
                                case Operator.LessEqual:
                                case Operator.CmpLessEqual:
                                    Op = Operator.GreaterEqual;
                                    break;
                                case Operator.Greater:
                                case Operator.CmpGreater:
                                    Op = Operator.Less;
                                    break;
                                case Operator.GreaterEqual:
                                case Operator.CmpGreaterEqual:
                                    Op = Operator.LessEqual;
                                    break;
                                case Operator.Less:
                                case Operator.CmpLess:
                                    Op = Operator.Greater;
                                    break;
                            }
                        }
                        m_cpu.CodeConstOp(Op, OpType, Register.EAX, nImmediate, OperatorFlags.None);
                        Condition CC = m_cpu.TranslateCondition(Op, CmpSigned);
                        // When the jump can be optimized, only the condition is stored on the
                        // expression. Otherwise setcc turns the condition into a value in EAX.
                        if (GetOptimizeJump(op))
                        {
                            SetCondition(op, CC);
                        }
                        else
                        {
                            m_cpu.CodeSetcc(CC, Register.EAX);
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
    }
}
