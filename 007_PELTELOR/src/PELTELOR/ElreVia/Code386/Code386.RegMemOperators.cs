/*
 * Generates x86 code for operator expressions where one operand is read straight from memory at a
 * data location's Area and Offset, instead of being loaded first. Both methods return false
 * whenever the expression doesn't fit: a literal operand, no location or a relative one, an
 * unsupported operator or type, or a version-gated case. The caller then produces the code another
 * way. The other operand is generated with AdapterGenerate into an XMM register, the FPU, or EAX
 * (plus ECX for the high dword of 64-bit values), and then combined with memory. Compare results
 * either go to SetCondition for a following jump or are turned into a value with setcc.
 */
#region Using directives
using System;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion
namespace PELTELOR.ElreVia.Code386 {
#region class Code386
	/// <summary>
	/// Codeadapter for ElreVia x86 code generation
	/// </summary>
	public partial class Code386 : 
			ICodegenerator8,
			ICodegenerator7,
			ICodegenerator6,
			ICodegenerator5,
			ICodegenerator4,
			ICodegenerator3,
			ICodegenerator2,
			ICodegenerator,
			IDisassembler3,
			IDisassembler2,
			IDisassembler
	{
		#region Code Generator
		/// <summary>
		/// Code generation for SSE2 operations involving FP-registers
		/// and a memory operand
		/// </summary>
		bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator)
		{
			DebugAssert(m_bSSE2, "Unsupported real operation");
			
			// A tcOperator of 0 means the caller gave no type, so the class is taken from the
			// first operand's dereferenced type.
			TypeClass typeOp = tcOperator;
			if (typeOp == 0)
				typeOp = ((IType)op.Operands[0].Type.DeRefType).Class;
			DebugAssert(Adapter.IsReal(typeOp), "Invalid real operation");
			
			// determine IExpression with DataLocation
			IExpression expr = null;
			// A unary operator's only operand is the memory operand; for a binary operator it is
			// the second, and the first is generated into a register below.
			if (op.Operands.Length == 1)
				expr = op.Operands[0];
			else if (op.Operands.Length == 2) 
				expr = op.Operands[1];
			else
				return false;
			if (expr.IsLiteral)
				return false;
			IDataLocation dl = expr.DataLocation(Scope);
			// Only locations with IsRelativ false are used, because their Area and Offset are
			// passed directly to CodeRMemOp.
			if (dl == null || dl.IsRelativ)
				return false;

			switch (op.Code)
			{
			// unary operators
			case Operator.Fabs:
				DebugAssert(op.Operands.Length == 1, "Only 1 operand expected");
				// Fabs has no operand already in a register, so a fresh XMM register is allocated
				// as the destination and left on TopOfStack as the result.
				XMMRegister xmm = m_SSE2Unit.AllocateRegister();
				m_SSE2Unit.CodeRMemOp(op.Code, typeOp, xmm, dl.Area, dl.Offset);
				TopOfStack.XMMRegister = xmm;
				return true;

			// binary arithmetic operators
			case Operator.Fmin:
			case Operator.Fmax:
			case Operator.Fadd:
			case Operator.Fsub:
			case Operator.Fdiv:
			case Operator.Fmul:
			case Operator.TL_ADD:
			case Operator.TL_SUB:
			case Operator.TL_MUL:
			case Operator.TL_DIV:
				DebugAssert(op.Operands.Length == 2, "2 operands expected");
				// The XMM register returned for the first operand becomes the destination and
				// holds the result, so unlike the compare path it is not freed here.
				XMMRegister xmmOp1 = (XMMRegister)AdapterGenerate((IExprement)op.Operands[0]);
				m_SSE2Unit.CodeRMemOp(op.Code, typeOp, xmmOp1, dl.Area, dl.Offset);
				TopOfStack.XMMRegister = xmmOp1;
				return true;
				
			// binary compare operators
			case Operator.Fequal:
			case Operator.Fnot_equal:
			case Operator.Fgreater:
			case Operator.Fless:
			case Operator.Fgreater_equal:
			case Operator.Fless_equal:
			case Operator.TL_EQ:
			case Operator.TL_NE:
			case Operator.TL_LT:
			case Operator.TL_GT:
			case Operator.TL_LE:
			case Operator.TL_GE:
				// From V35700 the greater and greater-equal variants are declined, so only equal,
				// not-equal, less and less-equal forms reach the memory compare.
				if (bVersionGreaterEqualV35700)
				{
					if (op.Code == Operator.Fgreater || op.Code == Operator.Fgreater_equal
							|| op.Code == Operator.TL_GT || op.Code == Operator.TL_GE)
						return false;	
				}
				DebugAssert(op.Operands.Length == 2, "2 operands expected");
				XMMRegister xmmOp1Cmp = (XMMRegister)AdapterGenerate((IExprement)op.Operands[0]);
				// The compare result lives in the flags, so the XMM register is freed once the
				// condition has been consumed.
				m_SSE2Unit.CodeRMemOp(op.Code, typeOp, xmmOp1Cmp, dl.Area, dl.Offset);
				// Condition code setup for SSE CMP
				Condition conditionFP = m_cpu.TranslateCondition(op.Code, false);
				// The jump optimisation applies only before V35700; from that version the result
				// always becomes a value in AL, with the version flag passed to CodeSetcc.
				if (GetOptimizeJump(op) && !bVersionGreaterEqualV35700)
				{
					// set condition code
					SetCondition(op, conditionFP);
				}
				else
				{
					// the result is expected as value
					m_cpu.CodeSetcc(conditionFP, Register.AL, bVersionGreaterEqualV35700);
				}
				// free temporary register
				m_SSE2Unit.FreeRegister(xmmOp1Cmp);
				return true;

			default:
				return false;
			}
		}

		/// <summary>
		/// Code generation for a binary operator  with a memory operand
		/// </summary>
		bool GenerateRegMemOp(IOperatorExpression op,TypeClass tcOperator)
		{
			if (op.Operands.Length != 2)
				return false;

			TypeClass typeOp = tcOperator;
			// Before V35000 the class comes from the operand's own type, and from V35000 from its
			// dereferenced type.
			if (typeOp == 0)
			{
				typeOp = ((IType)op.Operands[0].Type).Class;
				if (bVersionGreaterEqualV35000)
					typeOp = ((IType)op.Operands[0].Type.DeRefType).Class;
			}
			
			// literals must be skipped

			if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
				return false;

			// Types narrower than 4 bytes are rejected, and so are reals when m_bFPU is false.
			if ((Adapter.GetTypeSize(typeOp) < 4) ||
				(Adapter.IsReal(typeOp) && !m_bFPU))
				return false;

			// A long operand is handled as two dwords: the low one at Offset with EAX and the high
			// one at Offset+4 with ECX.
			bool bLongOp = Adapter.IsLInteger(typeOp);
			IExpression expr = null;
			bool bSwap = false; // operand swap
 
			// Memory is tried first for the second operand; if that fails, the first operand is
			// tried and bSwap is set. In the swapped case the register then holds the right
			// operand and memory holds the left.
			IDataLocation dl = op.Operands[1].DataLocation(Scope);
			if (dl != null && dl.IsRelativ == false)
			{
				expr = op.Operands[0];
			}

			// Try the swapped operands
			if (expr == null)
			{
				dl = op.Operands[0].DataLocation(Scope);
				if (dl != null && dl.IsRelativ == false)
				{
					expr = op.Operands[1];
					bSwap = true;
				}
			}

			// Code gen not possible
			if (expr == null)
				return false;

			switch (op.Code)
			{
			case Operator.Ixsub:
			case Operator.TL_SUB:
				if (m_cpu.IsRealWithFPU(typeOp))
				{
					AdapterGenerate((IExprement)expr);
					OperatorFlags modifier = OperatorFlags.None;
					// Subtraction is not commutative, so when the operands are swapped Reverse is
					// passed to tell CodeRegMemOp that memory holds the left operand.
					if (bSwap)
						modifier = OperatorFlags.Reverse;
					m_cpu.CodeRegMemOp(op.Code, typeOp, Register.NONE, (int) dl.Area, dl.Offset, modifier);
				}
				else
				{
					// Integer subtraction needs the left operand in the register, so the swapped
					// case is declined.
					if (bSwap)
						return false;
					AdapterGenerate((IExprement)expr);
					if (bLongOp)
					{
						typeOp = TypeClass.T_DINT;
						if (Adapter.IsSigned(typeOp) == false)
							typeOp = TypeClass.T_UDINT;
						// The low dwords are subtracted first, and the high subtraction uses
						// SubtractWithBorrow. For example, 0x1_00000000 - 1: the low dwords give 0
						// - 1 with a borrow, and the high dwords give 1 - 0 - 1 = 0, so the result
						// is 0xFFFFFFFF.
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.EAX, (int) dl.Area, dl.Offset, OperatorFlags.None);
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.ECX, (int) dl.Area, dl.Offset + 4, OperatorFlags.SubtractWithBorrow);
					}
					else
					{
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.EAX, (int) dl.Area, dl.Offset, OperatorFlags.None);
					}
				}
				return true;

			case Operator.Ixmul:
			case Operator.TL_MUL:
				// Multiplication is commutative, so no Reverse flag is needed; integer
				// multiplication is not generated here and returns false.
				if (m_cpu.IsRealWithFPU(typeOp))
				{
					AdapterGenerate((IExprement)expr);
					m_cpu.CodeRegMemOp(op.Code, typeOp, Register.NONE, (int) dl.Area, dl.Offset, OperatorFlags.None);
					return true;
				}
				else
					return false;

			case Operator.Ixdiv:
			case Operator.TL_DIV:
				if (m_cpu.IsRealWithFPU(typeOp))
				{
					// Division is not commutative, so as with subtraction Reverse is passed when
					// the operands are swapped.
					OperatorFlags modifier = OperatorFlags.None;
					if (bSwap)
						modifier = OperatorFlags.Reverse;

					AdapterGenerate((IExprement)expr);
					m_cpu.CodeRegMemOp(op.Code, typeOp, Register.NONE, (int) dl.Area, dl.Offset, modifier);

					return true;
				}
				else
					return false;

			// Add, And, Or, XOR, Shift
			case Operator.Ixadd:
			case Operator.Ixand:
			case Operator.Ixor:
			case Operator.Ixxor:
			case Operator.Ixsll:
			case Operator.Ixsrl:
			case Operator.Ixsra:
			case Operator.TL_ADD:
				// Shifts are declined when swapped, because the operand order matters, and when
				// 64-bit, because no two-dword shift is emitted here.
				if ((op.Code == Operator.Ixsll || op.Code == Operator.Ixsrl || op.Code == Operator.Ixsra)
						&& (bSwap || bLongOp))
					return false;
				AdapterGenerate((IExprement)expr);

				// For 64-bit add, the carry from the low half is added into the high half. Bitwise
				// operators work on each half independently.
				if (bLongOp)
				{
					typeOp = TypeClass.T_DINT;
					if (Adapter.IsSigned(typeOp) == false)
						typeOp = TypeClass.T_UDINT;
					m_cpu.CodeRegMemOp(op.Code, typeOp, Register.EAX, (int) dl.Area, dl.Offset, OperatorFlags.None);
					if ((op.Code == Operator.Ixadd) || (op.Code == Operator.TL_ADD))
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.ECX, (int) dl.Area, dl.Offset + 4, OperatorFlags.AddWithCarry);
					else
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.ECX, (int) dl.Area, dl.Offset + 4, OperatorFlags.None);
				}
				else
				{
					// Register.NONE selects the FPU form for reals; integers use EAX.
					Register register = Register.EAX;
					if (m_cpu.IsRealWithFPU(typeOp))
						register = Register.NONE;
					m_cpu.CodeRegMemOp(op.Code, typeOp, register, (int) dl.Area, dl.Offset, OperatorFlags.None);
				}
				return true;

			// Equal, Not Equal
			case Operator.Ixequal:
			case Operator.Ixnot_equal:
			case Operator.TL_EQ:
			case Operator.TL_NE:
				{
					// From V35700, real equality compares are declined here.
					if (bVersionGreaterEqualV35700 && Adapter.IsReal(typeOp))
						return false;

					AdapterGenerate((IExprement)expr);

					if (!bLongOp)
					{
						Register register = Register.EAX;
						if (m_cpu.IsRealWithFPU(typeOp))
							register = Register.NONE;
						// Do the compare
						m_cpu.CodeRegMemOp(op.Code, typeOp, register, (int) dl.Area, dl.Offset, OperatorFlags.None);

						// Condition code setup
						Condition condition = m_cpu.TranslateCondition(op.Code,
											Adapter.IsSigned(typeOp) && !Adapter.IsReal(typeOp));
						// When the jump is optimised, the condition is handed to SetCondition so a
						// following jump can test the flags directly; otherwise setcc turns the
						// result into a value in AL.
						if (GetOptimizeJump(op) == false)
						{
							// If we dont optimize then setup the condition code
							m_cpu.CodeSetcc(condition, Register.AL, Adapter.IsReal(typeOp) && bVersionGreaterEqualV35700);
						}
						else
						{
							// set condition code
							SetCondition(op, condition);
						}
					}
					else
					{
						// The 64-bit result is always built as a value, so jump optimisation is
						// switched off for this operator.
						SetOptimizeJump(op, false);
						typeOp = TypeClass.T_DWORD;
						Condition condHigh = Condition.EQ;
						if (op.Code == Operator.Ixnot_equal || op.Code == Operator.TL_NE)
							condHigh = Condition.NE;
							
						// Compare the low DWORDs
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.EAX, (int) dl.Area, dl.Offset, OperatorFlags.None);
						// Each half gets its own setcc result: AL for the low dwords and ECX for
						// the high dwords. For equality they are ANDed, so both halves must match;
						// for not-equal they are ORed. Example: values that differ only in the
						// high dword give AL=1 and ECX=0, so equal yields 0.
						m_cpu.CodeSetcc(condHigh, Register.AL);

						// Compare the high DWORDs
						m_cpu.CodeRegMemOp(op.Code, typeOp, Register.ECX, (int) dl.Area, dl.Offset + 4, OperatorFlags.None);
						m_cpu.CodeSetcc(condHigh, Register.ECX);

						// Combine them
						if (op.Code == Operator.Ixequal || op.Code == Operator.TL_EQ)
							m_cpu.CodeIntOp(Operator.Ixand, typeOp, Register.EAX, Register.ECX);
						else    // Ixnot_equal
							m_cpu.CodeIntOp(Operator.Ixor, typeOp, Register.EAX, Register.ECX);
					}
					return true;
				}

			// Less, Greater Equal, Less Equal, Greater
			case Operator.Ixless:
			case Operator.TL_LT:
			case Operator.Ixgreater_equal:
			case Operator.TL_GE:
			case Operator.Ixgreater:
			case Operator.TL_GT:
			case Operator.Ixless_equal:
			case Operator.TL_LE:
				{
					if (bVersionGreaterEqualV35700 && Adapter.IsReal(typeOp))
						return false;

					AdapterGenerate((IExprement)expr);

					Operator opCompare = op.Code;
					// With swapped operands memory holds the left side, so the comparison is
					// mirrored: x > y is coded as y < x, and >= becomes <=.
					if (bSwap)
					{
						switch (op.Code)
						{
						case Operator.Ixgreater:
						case Operator.TL_GT:
							opCompare = Operator.Ixless;
							break;

						case Operator.Ixless:
						case Operator.TL_LT:
							opCompare = Operator.Ixgreater;
							break;

						case Operator.Ixgreater_equal:
						case Operator.TL_GE:
							opCompare = Operator.Ixless_equal;
							break;

						case Operator.Ixless_equal:
						case Operator.TL_LE:
							opCompare = Operator.Ixgreater_equal;
							break;
						}
					}

					if (!bLongOp)
					{
						Register register = Register.EAX;
						if (m_cpu.IsRealWithFPU(typeOp))
							register = Register.NONE;

						m_cpu.CodeRegMemOp(opCompare, typeOp, register, (int) dl.Area, dl.Offset, OperatorFlags.None);
						// Condition code setup
						Condition condition = m_cpu.TranslateCondition(opCompare,
								Adapter.IsSigned(typeOp) && !Adapter.IsReal(typeOp));
						if (GetOptimizeJump(op) == false)
						{
							// If we don't optimize then set up the condition code.
							m_cpu.CodeSetcc(condition, Register.AL);
						}
						else
						{
							// set condition code
							SetCondition(op, condition);
						}
					}
					else
					{
						// generate code
						// -the high DWORDs are compared first; if they differ, their result decides
						// -only if the high DWORDs are equal, the unsigned compare of the low DWORDs decides
						
						SetOptimizeJump(op, false);
						// The high dwords use a signed condition when the type is signed (T_DINT).
						// The low dwords always use the unsigned condNot, because the low half
						// carries no sign.
						TypeClass tcHigh = TypeClass.T_DINT;
						if (Adapter.IsSigned(typeOp) == false)
							tcHigh = TypeClass.T_DWORD;
						
						Condition cond = m_cpu.TranslateCondition(opCompare,
								Adapter.IsSigned(tcHigh) && !Adapter.IsReal(tcHigh));
						Condition condNot = m_cpu.TranslateCondition(opCompare, false);

						// A unique label keeps several 64-bit compares in one routine from sharing
						// a jump target.
						string lLabel = Adapter.MakeUniqueLabel("__LCompareRMEnd__");
						
						m_cpu.CodeRegMemOp(opCompare, tcHigh, Register.ECX, (int) dl.Area, dl.Offset + 4, OperatorFlags.None);
						m_cpu.CodeSetcc(cond, Register.ECX);
						
						// The setcc into ECX does not change the flags, so NE here still reflects
						// the high compare. If the high dwords differ, ECX already holds the
						// answer and the low compare is skipped.
						GenerateJump(Condition.NE, lLabel, false);
						
						m_cpu.CodeRegMemOp(opCompare, TypeClass.T_DWORD, Register.EAX, (int) dl.Area, dl.Offset, OperatorFlags.None);
						// This point is reached only when the high dwords are equal, so the low
						// dwords decide: 0x00000000 vs 0xFFFFFFFF compares as less.
						m_cpu.CodeSetcc(condNot, Register.ECX);

						m_cpu.DefineLabel(lLabel);
						// Both branches leave the result in ECX, and it is moved to EAX so it ends
						// where the other paths leave theirs.
						m_cpu.CodeMove(Register.EAX, Register.ECX);
					}
					return true;
				}
			default:
				return false;
			}
		}
		#endregion // Code Generator
	}
	#endregion
}
