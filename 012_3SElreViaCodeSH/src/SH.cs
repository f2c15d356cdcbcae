/*
 * Emits SH instruction words for arithmetic, logical, shift, rotate, comparison and a few special
 * operators, and picks registers suited to a given type class. CodeOperatorConst tries a short
 * immediate form for a constant operand. It returns false before emitting anything when it can't,
 * leaving the register form to CodeOperator. CodeOperator dispatches on the operator and calls
 * itself for the high halves of 64-bit values and to build the remainder from divide, multiply and
 * subtract. R_0 is shared scratch that several paths overwrite. Temporaries from AllocateRegister
 * are released with FreeRegister once the result is moved to RegDest. String, min/max and 64-bit
 * compares are handed to the front end.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CodeSH
{
	public partial class SH
		:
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
		IRiscBackEndMisalignedAccess,
		IRiscBackEndExceptionInfo,
		IRiscBackEndDisassembler
	{

		public bool CodeOperatorConst(
			Operator op,
			TypeClass tc,
			IRegister Reg1,
			long l,
			ref IRegister RegDest,
			bool bOp1IsConst)
		{

			// Only 32-bit or narrower integers take the immediate path; real and L types return
			// false with nothing emitted.
			if (Adapter.IsReal(tc))
				return false;

			if (Adapter.IsLType(tc))
				return false;

			// The immediate forms compute register op constant, so a constant first operand is
			// accepted only when swapping the operands keeps the result.
			if (bOp1IsConst)
				if (!Adapter.IsCommutative(op))
					return false;

			switch (op) {

				case Operator.Add:
				case Operator.Sub:
				case Operator.AddUnsigned:
				case Operator.SubUnsigned: {

						Int64Union ll = new Int64Union();
						ll.m_long = l;

						// Subtraction is encoded as adding the negated constant: Sub with 5
						// becomes an add of -5, which fits the signed 8-bit range and goes in as
						// the byte 0xFB.
						if (op == Operator.Sub || op == Operator.SubUnsigned) {

							ll.m_long = ll.m_long * -1;
						}

						if (!FitsInSigned8(ll.m_ulong))
							return false;

						byte bVal = ll.m_byte0;

						// The immediate instruction works in place on RegDest, so Reg1 is copied
						// there first when they differ.
						if (Reg1 != RegDest)
							CodeMove(Reg1, RegDest);

						// The destination register number goes in bits 8 to 11 and the 8-bit
						// immediate in the low byte.
						ushort sInstr = (ushort)(0x7000 | (RegDest.Num << 8) | bVal);
						AppendInstruction(sInstr);
					}
					return true;

				case Operator.And:
				case Operator.BitAnd:
				case Operator.Xor:
				case Operator.BitXor:
				case Operator.Or:
				case Operator.BitOr: {

						Int64Union ll = new Int64Union();
						ll.m_long = l;

						// Only constants whose unsigned view is at most 0xff fit the 8-bit field.
						// Anything larger returns false.
						if (ll.m_ulong > 0xff)
							return false;

						byte bVal = ll.m_byte0;

						// These instruction words carry no register field, only the immediate, so
						// the operand is staged in R_0 and R_0 is overwritten.
						CodeMove(Reg1, R_0);

						ushort sInstr = 0;
						if (op == Operator.And || op == Operator.BitAnd)
							sInstr = 0xC900;
						else if (op == Operator.Xor || op == Operator.BitXor)
							sInstr = 0xCA00;
						else if (op == Operator.Or || op == Operator.BitOr)
							sInstr = 0xCB00;

						sInstr |= bVal;
						AppendInstruction(sInstr);

						CodeMove(R_0, RegDest);
					}
					return true;
			}

			return false;
		}

		public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2,
			ref IRegister RegDest)
		{

			bool bReal = Adapter.IsReal(tc);

			// In this mode LREAL operations are rejected before any code is emitted.
			if (m_bReal32Mode && tc == TypeClass.LReal) {
				Assert(false, "Invalid FPU operation");
				return;
			}

			switch (op) {

				//---------------------------------------------------------------------
				// unary standard operators
				//---------------------------------------------------------------------

				case Operator.BitInverse:
				{
					Assert(!bReal, "Operator NOT not defined for (L)REAL");

					// For Bool and Bit the result must stay 0 or 1, not a bitwise complement. Reg1
					// is compared with the constant 1 loaded into R_0, and the T flag becomes the
					// result.
					if (tc == TypeClass.Bool || tc == TypeClass.Bit) {
						CodeLoadByteConstImmediate(1, 0);
						AppendInstruction(MakeInstruction(3, R_0.Num, Reg1.Num, 6));	// CMP/HI
						CodeMoveT(RegDest);
						break;
					}

					AppendInstruction(MakeInstruction(6, RegDest.Num, Reg1.Num, 7));	// NOT

					// NOT sets the upper bits as well. Zero extension trims the result back to the
					// type width, so a Byte 0x0F becomes 0xFFFFFFF0 after NOT and 0xF0 after
					// EXTU.B.
					if (tc == TypeClass.Byte || tc == TypeClass.SInt || tc == TypeClass.USInt) {
						AppendInstruction(MakeInstruction(6, RegDest.Num, RegDest.Num, 12));	// EXTU.B
					}

					if (tc == TypeClass.Word || tc == TypeClass.Int || tc == TypeClass.UInt) {
						AppendInstruction(MakeInstruction(6, RegDest.Num, RegDest.Num, 13));	// EXTU.W
					}

					// A 64-bit value is handled as two 32-bit halves: the low half is done above,
					// and the high half is redone as DWord on the partner registers.
					if (Adapter.IsLInteger(tc))	{
						IRegister Reg1Hi = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, null, ref Reg1Hi);
					}

					break;
				}

				case Operator.Abs:
				{
					if (bReal) {
						Assert(FPU, "No FPU");
						if (tc == TypeClass.LReal)
							Assert(!_32BitFPU, "Operator Abs not implemented for LREAL");
						CodeMove(Reg1, RegDest);
						AppendInstruction(MakeInstruction(15, RegDest.Num, 5, 13));	// FABS
						break;
					}

					// The BT jumps over the NEG according to the flag set by CodeCmpGt0, so the
					// negation runs only on the other branch.
					CodeMove(Reg1, RegDest);
					CodeCmpGt0(RegDest);
					AppendInstruction(MakeInstruction(8, 9, 0, 0), 4);	// BT
					AppendInstruction(MakeInstruction(6, RegDest.Num, RegDest.Num, 11));	// NEG
					break;
				}

				//---------------------------------------------------------------------
				// binary standard operators
				//---------------------------------------------------------------------

				case Operator.Add: // +
				case Operator.AddUnsigned:
				case Operator.Mul: // *
				case Operator.MulUnsigned:
				case Operator.And:
				case Operator.BitAnd:
				case Operator.Xor:
				case Operator.BitXor:
				case Operator.Or:
				case Operator.BitOr:
					if (bReal == true)
						Assert(FPU == true, "No FPU");

					// Without the extended SH2A instructions, an integer product goes through
					// MACL, so any three registers work and no temporary is needed.
					if (IsExtendedSH2A() == false && !bReal && (
							(op == Operator.Mul) ||
							(op == Operator.MulUnsigned)))
					{
						AppendInstruction(MakeInstruction(0, Reg1.Num, Reg2.Num, 7)); // MUL.L
						AppendInstruction(MakeInstruction(0, RegDest.Num, 1, 10)); // STS MACL
						break;
					}

					{
						// All operators here are commutative, so if RegDest equals either operand
						// the work is done in place. Otherwise a temporary gets a copy of Reg1,
						// and bDestIsSecondOpReg marks that it must be copied out and freed.
						bool bDestIsSecondOpReg = false;
						IRegister AuxReg;
						IRegister OpReg;
						if (RegDest == Reg1) {
							AuxReg = Reg1;
							OpReg = Reg2;
						}
						else if (RegDest == Reg2) {
							AuxReg = Reg2;
							OpReg = Reg1;
						}
						else {
							AuxReg = AllocateRegister(tc);
							CodeMove(Reg1, AuxReg);
							OpReg = Reg2;
							bDestIsSecondOpReg = true;
						}

						switch (op) {

							case Operator.Add: // +
							case Operator.AddUnsigned:
								if (bReal)
									AppendInstruction(MakeInstruction(15, AuxReg.Num, OpReg.Num, 0)); // FADD
								else {
									AppendInstruction(MakeInstruction(3, AuxReg.Num, OpReg.Num, 12)); // ADD
								}
								break;

							case Operator.And:
							case Operator.BitAnd:
							case Operator.Xor:
							case Operator.BitXor:
							case Operator.Or:
							case Operator.BitOr:
							{

								Assert(!bReal, "Operator not defined for (L)REAL");

								ushort sInstr = 0;
								if (op == Operator.And || op == Operator.BitAnd)
									sInstr = 0x2009;
								else if (op == Operator.Xor || op == Operator.BitXor)
									sInstr = 0x200A;
								else if (op == Operator.Or || op == Operator.BitOr)
									sInstr = 0x200B;

								// The accumulator register goes in bits 8 to 11 and the other
								// operand in bits 4 to 7. For example And with AuxReg 3 and OpReg
								// 5 gives 0x2009 | 0x300 | 0x50 = 0x2359.
								ushort sAuxInstr = (ushort)(AuxReg.Num << 8);
								ushort sOpInstr = (ushort)(OpReg.Num << 4);
								sInstr |= (ushort)(sAuxInstr | sOpInstr);

								AppendInstruction(sInstr);

								if (Adapter.IsLInteger(tc)) {
									IRegister Reg1Hi = RegDest.PartnerReg;
									CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, Reg2.PartnerReg, ref Reg1Hi);
								}
							}
							break;

							case Operator.Mul: // *
							case Operator.MulUnsigned:
								// This inner Mul is reached only on extended SH2A or for reals.
								// MULR takes its second operand from R_0, so OpReg is copied there
								// first.
								if (IsExtendedSH2A() && !bReal) {
									CodeMove(OpReg, R_0);
									AppendInstruction(MakeInstruction(4, AuxReg.Num, 8, 0)); // MULR
								}
								else
									AppendInstruction(MakeInstruction(15, AuxReg.Num, OpReg.Num, 2)); // FMUL

								break;

							default:
								Assert(false, "Unknown operator");
								break;
						}

						if (!bDestIsSecondOpReg)
							break;
						CodeMove(AuxReg, RegDest);
						FreeRegister(AuxReg);
						break;
					}

				//---------------------------------------------------------------------
				// binary misc operators
				//---------------------------------------------------------------------

				case Operator.Sub:
				case Operator.SubUnsigned:
				case Operator.Div:
				case Operator.DivUnsigned:
				case Operator.Rem: // mod
				case Operator.Rol:
				case Operator.Ror:
				case Operator.Shl:
				case Operator.Shr:
				
					if (bReal == true)
						Assert(FPU == true, "No FPU");

					// 64-bit values are not handled on this path.
					Assert(!Adapter.IsLInteger(tc), "Operator needs external function for 64 Bit data types");

					// These operators are not commutative, so only RegDest == Reg1 allows in-place
					// work. Otherwise a temporary copy of Reg1 is used, and bDestIsFirstOpReg
					// marks it for the copy-out and free at the end.
					bool bDestIsFirstOpReg = false;
					IRegister Dest;
					IRegister Op;
					if (RegDest == Reg1)
					{
						Dest = Reg1;
						Op = Reg2;
					}
					else
					{
						Dest = AllocateRegister(tc);
						CodeMove(Reg1, Dest);
						Op = Reg2;
						bDestIsFirstOpReg = true;
					}

					switch (op)
					{
						case Operator.Div:
						case Operator.DivUnsigned:
							if (bReal)
								AppendInstruction(MakeInstruction(15, Dest.Num, Op.Num, 3)); // FDIV
							else {
								if (IsExtendedSH2A()) {
									// DIVS and DIVU take the divisor from R_0. The branch returns
									// itself because its cleanup is already done here, so the
									// shared tail is skipped.
									CodeMove(Op, R_0);
									if (Adapter.IsSigned(tc)) {
										AppendInstruction(MakeInstruction(4, Dest.Num, 9, 4)); // DIVS
									}
									else {
										AppendInstruction(MakeInstruction(4, Dest.Num, 8, 4)); // DIVU
									}

									if (bDestIsFirstOpReg) {
										CodeMove(Dest, RegDest);
										FreeRegister(Dest);
									}
								}
								else if (bDestIsFirstOpReg)
									FreeRegister(Dest);
								return;
							}
							break;

						case Operator.Sub:
						case Operator.SubUnsigned:
							if (bReal)
								AppendInstruction(MakeInstruction(15, Dest.Num, Op.Num, 1)); // FSUB
							else
								AppendInstruction(MakeInstruction(3, Dest.Num, Op.Num, 8)); // SUB
							break;

						case Operator.Rem:
							// The remainder is built as a - (a / b) * b on the saved dividend. For
							// 17 rem 5, AuxReg keeps 17, Dest becomes 3 and then 15, and AuxReg
							// becomes 17 - 15 = 2, which is moved into Dest.
							if (IsExtendedSH2A()) {
								IRegister AuxReg = AllocateRegister(TypeClass.DWord);
								CodeMove(Dest, AuxReg);
								CodeOperator(Operator.Div, tc, Dest, Op, ref Dest);
								CodeOperator(Operator.Mul, tc, Dest, Op, ref Dest);
								CodeOperator(Operator.Sub, tc, AuxReg, Dest, ref AuxReg); 
								CodeMove(AuxReg, Dest);
								FreeRegister(AuxReg);

								if (bDestIsFirstOpReg) {
									CodeMove(Dest, RegDest);
									FreeRegister(Dest);
								}
								return;
							}
							break;

						case Operator.Shl:
							Assert(!bReal, "Operator not defined for (L)REAL");
							if (IsSH2())
								CodeSH2OP(Operator.Shl, Dest, Op, tc);
							else
							{
								// SHLD shifts by the count in Op. Signed narrow types are then
								// sign-extended so bits shifted past the type width do not remain
								// in the register.
								AppendInstruction(MakeInstruction(4, Dest.Num, Op.Num, 13)); // SHLD
								if (Adapter.IsSigned(tc))
									CodeSignExtension(Dest, tc);
							}
							break;

						case Operator.Shr:
							Assert(!bReal, "Operator not defined for (L)REAL");
							if (IsSH2())
								CodeSH2OP(Operator.Shr, Dest, Op, tc);
							else
							{
								// SHAD and SHLD shift right for a negative count, so the count is
								// negated into R_0. Signed types use the arithmetic form and
								// unsigned types the logical one.
								AppendInstruction(MakeInstruction(6, R_0.Num, Op.Num, 11)); // NEG
								if (Adapter.IsSigned(tc))
									AppendInstruction(MakeInstruction(4, Dest.Num, R_0.Num, 12)); // SHAD
								else
									AppendInstruction(MakeInstruction(4, Dest.Num, R_0.Num, 13)); // SHLD
							}
							break;

						case Operator.Rol:
						case Operator.Ror:
							Assert(!bReal, "Operator not defined for (L)REAL");
							IRegister CountReg = null;
							// On this path the count is masked to 0..31 before Dest is moved into
							// R_0. The order matters because the And immediate form itself stages
							// through R_0. A count of 33 becomes 1.
							if (bVersionGreaterEqualV35340) {

								CountReg = AllocateRegister(TypeClass.DInt);
								CodeOperatorConst(Operator.And, TypeClass.DWord, Op, 31, ref CountReg, false);
								CodeMove(Dest, R_0);
								CodeMaskRegister(R_0, tc);
							}
							else {
								CodeMove(Dest, R_0);
								CodeMaskRegister(R_0, tc);
								CountReg = AllocateRegister(TypeClass.DInt);
								CodeMove(Op, CountReg);
							}

							// Fresh unique labels let several rotations in one function coexist
							// without clashing label names.
							string strLabel1 = Adapter.MakeUniqueLabel("__ROxBackendLabel__");
							string strLabel2 = Adapter.MakeUniqueLabel("__ROxBackendLabel__");
							// Each pass of the loop rotates R_0 by one bit and lowers the count by
							// one. CodeJump on CountReg leaves for strLabel2, so a count of 3
							// gives three single-bit rotations.
							DefineLabel(strLabel1);
							CodeJump(CountReg, strLabel2, true);

							if (op == Operator.Rol)
								AppendInstruction(MakeInstruction(4, R_0.Num, 0, 4)); // ROTL
							else
								AppendInstruction(MakeInstruction(4, R_0.Num, 0, 5)); // ROTR

							AppendInstruction(MakeInstruction(7, CountReg.Num, 15, 15)); // ADD #-1

							CodeJump(strLabel1);

							DefineLabel(strLabel2);
							CodeMove(R_0, Dest);

							// The 32-bit rotate can move bits beyond the type width, so the result
							// is extended back according to signedness.
							if (Adapter.IsSigned(tc)) {
								CodeSignExtension(Dest, tc);
							}
							else {
								CodeZeroExtension(Dest, tc);
							}

							FreeRegister(CountReg);

							break;

						default:
							Assert(false, "Unknown operator");
							break;
					}

					if (bDestIsFirstOpReg)
					{
						CodeMove(Dest, RegDest);
						FreeRegister(Dest);
					}

					break;

				//---------------------------------------------------------------------
				// misc operators
				//---------------------------------------------------------------------

				case Operator.Ref:
				{
					// Reg1 is compared against zero in R_0. The branch that follows has an offset
					// chosen by whether Reg2 has a PartnerReg, and it decides whether the move of
					// Reg2 into RegDest runs.
					CodeLoadByteConstImmediate(0x00, R_0.Num);
					AppendInstruction(MakeInstruction(3, Reg1.Num, R_0.Num, 6)); // CMP/HI

					if (Reg2.PartnerReg != null)
						AppendInstruction(MakeInstruction(8, 11, 0, 1), 2);
					else
						AppendInstruction(MakeInstruction(8, 11, 0, 0), 2);
					CodeMove(Reg2, RegDest);
					break;
				}

				case Operator.Max: // max
				case Operator.Min: // min
				{
					if (bReal == true)
						Assert(FPU == true, "No FPU");

					// The front end produces min and max in place, so the destination has to be
					// the first operand.
					Assert(Reg1 == RegDest, "Wrong destination register");

					((IRiscFrontEnd)FrontEnd).CodeMinMax(op, tc, Reg1, Reg2);

					break;
				}

				case Operator.AdrOf:
				{
					Assert(FPU == true, "No FPU");
					CodeMoveToGPR(Reg1, RegDest);
					break;
				}

				case Operator.TestAndSet:
				{
					// TAS.B works on the byte addressed by Reg1 and sets T. TST of RegDest against
					// itself followed by a second MOVT flips the 0 or 1 result.
					AppendInstruction(MakeInstruction(4, Reg1.Num, 1, 11)); // TAS.B
					CodeMoveT(RegDest);
					AppendInstruction(MakeInstruction(2, RegDest.Num, RegDest.Num, 8)); // TST
					CodeMoveT(RegDest);
					break;
				}

				case Operator.BecomesXor:
					// A read-modify-write of the 32-bit value addressed by Reg1, done in R_0 and
					// stored back to the same address.
					CodeLoad(TypeClass.DInt, Reg1, null, 0, R_0, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, R_0, Reg2, ref R_0);
					CodeStore(TypeClass.DInt, Reg1, null, 0, R_0, -1);
					break;

				//---------------------------------------------------------------------
				// comparison operators
				//---------------------------------------------------------------------

				case Operator.EqualLowerThan:
				case Operator.LowerThan:
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual	:
				case Operator.GreaterThan:
				case Operator.EqualLowerThanSigned:
				case Operator.LowerThanSigned:
				case Operator.EqualSigned:
				case Operator.NotEqualSigned:
				case Operator.GreaterEqualSigned:
				case Operator.GreaterThanSigned:

					if (bReal == true)
						Assert(FPU == true, "No FPU");

					if (Adapter.IsString(tc))
						((IRiscFrontEnd)FrontEnd).CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
					else
					{
						if (Adapter.IsLInteger(tc))
							((IRiscFrontEnd)FrontEnd).CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
						else
						{
							// CodeCompareRegister leaves the outcome in T. When it returns true,
							// the 0 or 1 copied to RegDest is inverted by the TST and MOVT pair.
							bool bEmulateNotEqual = CodeCompareRegister(op, tc, Reg1, Reg2);
							CodeMoveT(RegDest);

							if (bEmulateNotEqual) {
								AppendInstruction(MakeInstruction(2, RegDest.Num, RegDest.Num, 8)); // TST
								CodeMoveT(RegDest);
							}
						}
					}

					break;

				default:
				{
					Assert(false, "Unknown operator");
					break;
				}
			}
		}

		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			((IRiscFrontEnd)FrontEnd).CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}

		#region Register Allocation

		/// <summary>
		/// Real types with an FPU need FGPR registers. REAL accepts an unpaired register, or an
		/// FGPR pair when the 64-bit FPU is used outside Real32 mode. LREAL needs an FGPR partner.
		/// </summary>
		private bool IsSuitableRegister(IRegister Reg, TypeClass tc)
		{
			if (Adapter.IsReal(tc))
			{
				if (FPU)
				{
					if (Reg.Type != RegisterType.FGPR)
						return false;
					if (tc == TypeClass.Real)
					{
						if (_64BitFPU && !m_bReal32Mode && Reg.PartnerReg != null
							&& Reg.PartnerReg.Type == RegisterType.FGPR)
							return true;
						else if (Reg.PartnerReg == null)
							return true;
					}
					else if (tc == TypeClass.LReal && Reg.PartnerReg != null 
						&& Reg.PartnerReg.Type == RegisterType.FGPR)
					{
						return true;
					}
				}
				else
				{
					// Without an FPU, reals live in GPRs: LREAL needs a partner, and any partner
					// must also be a GPR.
					if (Reg.Type != RegisterType.GPR)
						return false;
					if (tc == TypeClass.LReal && Reg.PartnerReg == null
						|| Reg.PartnerReg != null && Reg.PartnerReg.Type != RegisterType.GPR)
						return false;
					return true;
				}
			}
			// integer type
			else
			{
				// Integers need a GPR. Non-L types must be unpaired, and L types need a GPR
				// partner.
				if (Reg.Type != RegisterType.GPR)
					return false;
				if (!Adapter.IsLType(tc) && Reg.PartnerReg == null)
					return true;
				else if (Adapter.IsLType(tc) && Reg.PartnerReg != null && Reg.PartnerReg.Type == RegisterType.GPR)
					return true;
			}
			return false;
		}

		public IRegister AllocateRegister(TypeClass tc) {

			// NextRegister is reused if it suits the type and is unused. Both it and its partner
			// are marked in use, because a pair is held as a unit.
			if ((NextRegister != null) && IsSuitableRegister(NextRegister, tc) && (NextRegister.Usage == 0)) {
				NextRegister.Use();
				if (NextRegister.PartnerReg != null) {
					NextRegister.PartnerReg.Use();
				}
				return NextRegister;
			}

			// Otherwise the register comes from RegMan by type: REAL takes an FGPR pair only for a
			// 64-bit FPU outside Real32 mode, LREAL always takes an FGPR pair, L integer types
			// take a GPR pair, and the rest take a single GPR.
			if (FPU && (tc == TypeClass.Real)) {

				if (_64BitFPU && !m_bReal32Mode) {
					return RegMan.AllocateRegisterPair(RegisterType.FGPR, true);
				}
				return RegMan.AllocateRegister(RegisterType.FGPR);	
				
			}

			if (FPU && (tc == TypeClass.LReal)) {
				return RegMan.AllocateRegisterPair	(RegisterType.FGPR, true);
			}

			if (Adapter.IsLType(tc)) {
				return RegMan.AllocateRegisterPair(false);
			}

			return RegMan.AllocateRegister(RegisterType.GPR);
		}
		#endregion
	} 
}
