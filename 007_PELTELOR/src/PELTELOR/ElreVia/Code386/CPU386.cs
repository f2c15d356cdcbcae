/*
 * Encodes 32-bit x86 instructions as raw bytes and appends them to the CompiledCode object,
 * tracking the bookkeeping a code generator needs around them. Every instruction goes through
 * Code(params byte[]), which first emits any stack allocation deferred by CodeAllocateStack and
 * returns the instruction index used by relocations, label uses and ReplaceCode. Instructions with
 * memory operands are built in the shared m_ms/m_bw buffer by CodeModRegRm, whose returned byte
 * count tells callers where the 32-bit displacement to relocate begins. Register reservations, the
 * x87 stack depth and two stack counters are shared state: StartGeneration resets the counters,
 * and EndGeneration checks that everything is back to zero and reports the peak temporary stack.
 * Values follow fixed conventions: 32-bit results in EAX, 64-bit ones in ECX:EAX, and reals on the
 * x87 stack when FPU is set.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Code386 {
	/// <summary>
	/// One instance carries the state of a generation; every emit and label operation goes to
	/// m_code, so CompiledCode must be assigned before the first instruction.
	/// </summary>
	public class CPU386 {
		private enum Status
		{
			Undefined=0,
			Defined,
			Constant,
		};
		private class RegisterDesc 
		{
			public Status m_status;
			/// <summary>
			/// Count of outstanding UseReg reservations for the register whose number is this
			/// entry's index; a count above one means earlier contents were pushed and FreeReg will
			/// pop them.
			/// </summary>
			public int m_nUsages;
		};

		/// <summary>
		/// Operand-size prefix: placed before a 32-bit opcode, it makes the instruction act on
		/// 16-bit operands, as used for WORD stores, movsw and 16-bit rotates.
		/// </summary>
		public static readonly byte WORDPREFIX = 0x66;

		private Code386 m_CodeGen;
		private CompiledCode m_code;

		/// <summary>
		/// Indexed by the numeric value of Register, so entries 0..7 correspond to the same
		/// register numbers the encoders OR into opcode and ModRM bytes.
		/// </summary>
		private RegisterDesc[] m_RegDesc;
		/// <summary>
		/// Bytes pushed as call parameters or allocated and released without the codegen flag; it
		/// must be back to zero at EndGeneration.
		/// </summary>
		private int m_nStack;
		/// <summary>
		/// Bytes of temporaries the generated code currently holds on the machine stack (pushes,
		/// call-pushed addresses, alignment slots); changed only through RecordCodeGenStack.
		/// </summary>
		private int m_nCodegenStack;
		private int m_nMaxCodegenStack;
		/// <summary>
		/// Allocation requested by CodeAllocateStack but not yet emitted; Code emits it before the
		/// next instruction, so consecutive requests merge, e.g. 8 then 16 become one allocation of
		/// 24.
		/// </summary>
		private int m_nStackToAllocate;
		/// <summary>
		/// Modelled depth of the x87 register stack: loads add one entry, and popping stores,
		/// binary operations and compares remove entries.
		/// </summary>
		private int m_nFPUEntries;

		/// <summary>
		/// Enables page-by-page stack probing in DoCodeAllocateStack for frames of 4096 bytes or
		/// more.
		/// </summary>
		private bool m_bWindowsStackAllocation;

		private ICodeAdapter m_Adapter;

		/// <summary>
		/// Scratch buffer for variable-length instructions; each user truncates it with
		/// SetLength(0) first and copies it out with ToArray, so it holds one instruction at a
		/// time.
		/// </summary>
		private MemoryStream m_ms;
		private BinaryWriter m_bw;

		/// <summary>
		/// Scratch unions reused by the Code overloads to turn an immediate into bytes; each
		/// overload copies the bytes into its own buffer before returning.
		/// </summary>
		private Int16Union ms_Int16Union;
		private Int32Union ms_Int32Union;

		/// <summary>
		/// With SSE2 the x87 stack is expected to stay empty, so reading or writing while the count
		/// is nonzero raises an internal error.
		/// </summary>
		internal int FPUEntries {
			get {
				if(m_CodeGen.bSSE2) {
					DebugAssert(m_nFPUEntries == 0, "Invalid FPU stack usage");
				}
				return(m_nFPUEntries);
			}
			set {
				if(m_CodeGen.bSSE2) {
					DebugAssert(m_nFPUEntries == 0, "Invalid FPU stack usage");
				}
				m_nFPUEntries = value;
			}
		}
		private bool FPU {
			get {
				return m_CodeGen.FPU;
			}
		}

		/// <summary>
		/// Only sets up the scratch stream and register table; CompiledCode still has to be
		/// assigned before anything is emitted.
		/// </summary>
		public CPU386(Code386 CodeGen, ICodeAdapter Adapter, bool bWindowsStackAllocation)
		{
			m_CodeGen=CodeGen;
			m_ms = new MemoryStream();
			m_bw=new BinaryWriter(m_ms);
			m_bWindowsStackAllocation=bWindowsStackAllocation;
			m_Adapter=Adapter;

			// Eight entries, one per general-purpose register number 0..7.
			m_RegDesc=new RegisterDesc[8];
			for(int i=0;i<8;i++)
				m_RegDesc[i]=new RegisterDesc();
			m_nStack=0;
			m_nCodegenStack=0;
			m_nMaxCodegenStack=0;
			m_nFPUEntries=0;
		}
		/// <summary>
		/// Target of every emitted instruction, constant, label and relocation.
		/// </summary>
		public CompiledCode CompiledCode {
			get {
				return(m_code);
			}
			set {
				m_code=value;
			}
		}

		/////////////////////////////////////////////////////////////////////
		// start and end
		/////////////////////////////////////////////////////////////////////
		public void StartGeneration()
		{
			// Resets the stack and FPU counters for a new unit; register usages and
			// m_nStackToAllocate are left as they are, and EndGeneration of the previous unit
			// checks them to be zero.
			m_nStack=0;
			m_nCodegenStack=0;
			m_nMaxCodegenStack=0;
			m_nFPUEntries=0;
		}
		/// <summary>
		/// Balance check at the end of a unit: each counter must have returned to zero, otherwise
		/// an internal error is reported; the peak temporary stack is then stored in the compiled
		/// unit if one is given.
		/// </summary>
		public void EndGeneration(ICompiledPOU5 cpou)
		{
			DebugAssert(m_nFPUEntries == 0, "FPU Stack not clear!");
			for(int i=0;i<8;i++) {
				if(m_RegDesc[i].m_nUsages != 0) {
					DebugAssert(false, "CPU386 Stack not clear!");
				}
			}
			DebugAssert(m_nStack == 0, "CPU386 Stack not clear!");
			DebugAssert(m_nCodegenStack == 0, "CPU386 codegenerator stack not clear!");
			DebugAssert(m_nStackToAllocate == 0, "CPU386 Stack not allocated!");
			if(cpou != null) {
				cpou.CodeGeneratorStackSize=m_nMaxCodegenStack;
			}
		}

		/// <summary>
		/// Dispatches on the selector in EAX (ECX:EAX for 64-bit types) through a table of 32-bit
		/// entries. After the range checks it emits a call over the table, so the pushed return
		/// address is the table's own address; that address is popped into EDX, the selected entry
		/// is added and the code jumps there. Entries are therefore offsets from the table start,
		/// and any selector outside Start..Start+Length/4-1 jumps to END_JT.
		/// </summary>
		public void AppendJumpTable(CompiledCode.JumpTable jt)
		{
			string stEnd=m_Adapter.MakeUniqueLabel("END_JT");

			// Index register for the lookup: EAX when Start is zero, otherwise ESI holding the
			// selector minus Start.
			Register register=Register.EAX;
			if(jt.Start != 0) {
				if(m_Adapter.IsLType(jt.Typeclass)) {
					// move index to ecx edi, place case select value in esi eax
					CodeMove(Register.EDI, Register.ECX);
					CodeMove(Register.ESI, Register.EAX);

					// push start value
					Int64Union union=new Int64Union();
					union.m_long=jt.Start;
					// The low dword is pushed first and the high dword second, so [esp] holds the
					// high half and [esp+4] the low half, which the subtraction reads back at
					// offsets 4 and 0.
					CodeLoadConstant(union.m_uint0, Register.EDX);
					CodePush(Register.EDX);
					CodeLoadConstant(union.m_uint1, Register.EDX);
					CodePush(Register.EDX);

					/////////////////////////////////
					// loop: check if 64 bit value 
					// is in range of the jump table: value - start
					/////////////////////////////////

					// eax - value
					TypeClass classLow=TypeClass.DWORD;
					// Signedness only chooses the TypeClass passed along; the register-based
					// CodeRegMemOp emits the same sub and sbb for both.
					if(m_Adapter.IsSigned(jt.Typeclass))
						classLow=TypeClass.DINT;
					// The low halves are subtracted first so the borrow flows into the sbb of the
					// high halves; e.g. selector 0x1_00000002 minus Start 3 leaves EDI 0 and ESI
					// 0xFFFFFFFF.
					CodeRegMemOp(Operator.MINUS, classLow, Register.ESI, Register.ESP, 4, OperatorFlags.None);
					// A nonzero high dword in the difference means the selector is below Start or
					// at least 2^32 above it, and the NE test that follows sends both cases to
					// END_JT.
					CodeRegMemOp(Operator.MINUS, classLow, Register.EDI, Register.ESP, 0, OperatorFlags.SubtractWithBorrow);

					// remove start value from stack
					CodeClearStack(8, true);

					/////////////////////////////////
					// compare result with 0 (underflow)
					/////////////////////////////////
					CodeConstOp(Operator.NE, TypeClass.DWORD, Register.EDI, 0, OperatorFlags.None);

					// if value < 0 select 'else' block
					CodeJump(TranslateCondition(Operator.NE, false), stEnd);
				} else {
					// move index to esi
					CodeMove(Register.ESI, Register.EAX);

					// subtract start from index
					CodeConstOp(Operator.MINUS, jt.Typeclass, Register.ESI, (int) jt.Start, OperatorFlags.None);
				}
				// From here both widths share one unsigned check on the 32-bit index; a negative
				// difference such as 8 minus Start 10 becomes 0xFFFFFFFE and is above any table
				// size, so it also jumps to END_JT.
				register=Register.ESI;
			}

			// cmp reg,start.length-1
			// ja end
			CodeConstOp(Operator.GT, TypeClass.DWORD, register, jt.Length/0x04-1, OperatorFlags.None);

			// if index is out of range select 'else' block
			CodeJump(TranslateCondition(Operator.GT, false), stEnd);
			
			// call 0
			Code(0xe8, jt.Length);
			// The call pushes the table address; counting it here balances the CodePop that
			// retrieves it.
			RecordCodeGenStack(4); // inc by data size 
			// The table is appended directly after the call, so the call's displacement of
			// jt.Length lands on the first instruction after the table.
			m_code.AppendJumpTable(jt);
			jt.UseLabels(m_code);
			
			// pop edx
			CodePop(Register.EDX);
			
			// add edx, dword [edx + reg*4]
			m_ms.SetLength(0);
			// Opcode 0x03 (add r32, r/m32) with EDX as destination and [EDX + index*4] as source:
			// table address plus the entry's offset gives the absolute target.
			m_bw.Write((byte) 0x03);
			CodeModRegRm(2, Register.EDX, register, 4, 0, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());

			// jmp edx
			Code(0xff, (byte) 0xe2);

			// Out-of-range selectors arrive here and continue with whatever the caller emits next.
			DefineLabel(stEnd);
		}
		public int AppendComment(string stComment) {
			return(m_code.AppendComment(stComment));
		}
		/// <summary>
		/// The adapter gets the error first; only when it returns false is the message stored in
		/// the compiled code.
		/// </summary>
		public void AddErrorMessage(string stError) {
			if(!m_Adapter.AddError(stError)) {
				m_code.AppendError(stError);
			}
		}
		/// <summary>
		/// A true condition does nothing; a false one is offered to the adapter with the
		/// internal-error prefix, and m_code.DebugAssert runs only when the adapter declines it.
		/// </summary>
		public void DebugAssert(bool bAssert, string stMessage) {
			if(!bAssert && !m_Adapter.AddError("Internal Error (Code386): " + stMessage)) {
				m_code.DebugAssert(bAssert, stMessage);
			}
		}
		public void DefineBreakpoint(IExprement expr) {
			m_code.DefineBreakpoint(expr, m_Adapter);
		}
		public string DefineLabel(string stLabel)
		{
			return(m_code.DefineLabel(stLabel));
		}
		public string UseLabel(string stLabel)
		{
			return(m_code.UseLabel(stLabel));
		}

		/////////////////////////////////////////////////////////////////////
		// generate instruction
		/////////////////////////////////////////////////////////////////////
		public int Code(params byte[] by)
		{
			// Deferred stack allocation is emitted before the instruction that follows it; the
			// counter is cleared first because DoCodeAllocateStack itself calls Code, which would
			// otherwise enter this branch again.
			if(m_nStackToAllocate>0) {
				int iSize=m_nStackToAllocate;
				m_nStackToAllocate=0;
				DoCodeAllocateStack(iSize);
			}
			
			// The returned instruction index is what relocations, ReplaceCode and label handling
			// refer to.
			return(m_code.AppendInstruction(by));
		}
		/// <summary>
		/// One opcode byte and a 32-bit immediate, 5 bytes in all, in the byte order
		/// Int32Union.ToArray writes.
		/// </summary>
		private int Code(byte by, uint ui)
		{
			byte[] byBuffer=new byte[5];
			byBuffer[0]=by;
			ms_Int32Union.m_uint=ui;
			ms_Int32Union.ToArray(1, byBuffer);
			return(Code(byBuffer));
		}
		private int Code(byte by, int n)
		{
			byte[] byBuffer=new byte[5];
			byBuffer[0]=by;
			ms_Int32Union.m_int=n;
			ms_Int32Union.ToArray(1, byBuffer);

			return(Code(byBuffer));
		}
		/// <summary>
		/// One opcode byte and a 16-bit immediate, 3 bytes.
		/// </summary>
		private int Code(byte by, ushort us)
		{
			byte[] byBuffer=new byte[3];
			byBuffer[0]=by;
			ms_Int16Union.m_ushort=us;
			ms_Int16Union.ToArray(1, byBuffer);
			return(Code(byBuffer));
		}
		/// <summary>
		/// Two opcode bytes and a 32-bit immediate, as needed for jcc rel32 and the 0x81 group of
		/// ALU operations.
		/// </summary>
		private int Code(byte by0, byte by1, uint ui)
		{
			byte[] byBuffer=new byte[6];
			byBuffer[0]=by0;
			byBuffer[1]=by1;
			ms_Int32Union.m_uint=ui;
			ms_Int32Union.ToArray(2, byBuffer);
			return(Code(byBuffer));
		}
		private int Code(byte by0, byte by1, int n)
		{
			byte[] byBuffer=new byte[6];
			byBuffer[0]=by0;
			byBuffer[1]=by1;
			ms_Int32Union.m_int=n;
			ms_Int32Union.ToArray(2, byBuffer);
			return(Code(byBuffer));
		}
		/// <summary>
		/// Three prefix/opcode bytes and a 32-bit immediate, e.g. WORDPREFIX, 0xa3 and an address
		/// for a 16-bit store to an absolute address.
		/// </summary>
		private int Code(byte by0, byte by1, byte by2, uint ui)
		{
			byte[] byBuffer=new byte[7];
			byBuffer[0]=by0;
			byBuffer[1]=by1;
			byBuffer[2]=by2;
			ms_Int32Union.m_uint=ui;
			ms_Int32Union.ToArray(3, byBuffer);
			return(Code(byBuffer));
		}
		private int Code(byte by0, byte by1, byte by2, int n)
		{
			byte[] byBuffer=new byte[7];
			byBuffer[0]=by0;
			byBuffer[1]=by1;
			byBuffer[2]=by2;
			ms_Int32Union.m_int=n;
			ms_Int32Union.ToArray(3, byBuffer);
			return(Code(byBuffer));
		}
		/// <summary>
		/// Overwrites an already emitted 5-byte opcode+imm32 instruction in place without going
		/// through Code, so no deferred stack allocation is emitted here; used to patch a call
		/// displacement once the size of the constant placed after the call is known.
		/// </summary>
		private void ReplaceCode(int iInstruction, byte by, int n)
		{
			byte[] byBuffer=new byte[5];
			byBuffer[0]=by;
			ms_Int32Union.m_int=n;
			ms_Int32Union.ToArray(1, byBuffer);

			m_code.Replace(iInstruction, byBuffer);
		}
		private void AddCallRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction, int iSignatureId) {
			m_code.AddCallRelocation(iInstructionIndex, iArea, nOffsetInInstruction, iSignatureId);
		}
		public void AddRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction) {
			m_code.AddRelocation(iInstructionIndex, iArea, nOffsetInInstruction);
		}

		/// <summary>
		/// Counted only when x87 code is generated; a count above 7 means more values than the
		/// eight x87 registers, which becomes a user error when bVersionGreaterEqualV34100 is set.
		/// </summary>
		public void IncrementFPUEntries(int n) {
			if(FPU == true) {
				m_nFPUEntries+=n;

				if(m_nFPUEntries > 7 && m_CodeGen.bVersionGreaterEqualV34100) {
					m_code.AppendError("FPU stack full: Use temporary results");
				}
			}
		}
		/// <summary>
		/// The non-negative check runs even without FPU, where the count is not changed.
		/// </summary>
		public void DecrementFPUEntries(int n) {
			if(FPU == true) {
				m_nFPUEntries-=n;
			}
			DebugAssert(m_nFPUEntries >= 0, "FPU Stack!");
		}
		
		/////////////////////////////////////////////////////////////////////
		// low level code generators
		/////////////////////////////////////////////////////////////////////
		private void CodeNegateRegister(Register byReg)
		{
			// 0xf7 /3 is neg; 0xd8 sets mod 11 and the /3 field, and the register number fills the
			// low three bits.
			Code(0xf7, (byte) (0xd8|(byte) byReg));
		}
		/// <summary>
		/// Counted in m_nStack rather than the temporary stack, because parameter bytes are
		/// released later by CodeClearStack without the codegen flag.
		/// </summary>
		public void CodePushParameter(Register byReg)
		{
			// push reg
			Code((byte) (0x50+(byte) byReg));
			m_nStack+=4;
		}
		public void CodePushParameter(uint uiImmediate)
		{
			// push nImmediate
			Code(0x68, uiImmediate);
			m_nStack+=4;
			
		}
		/// <summary>
		/// Temporary push tracked by RecordCodeGenStack so the unit's peak stack use is known; it
		/// has to be matched by CodePop or CodeClearStack(n, true).
		/// </summary>
		public void CodePush(uint uiImmediate)
		{
			// push nImmediate
			Code(0x68, uiImmediate);
			RecordCodeGenStack(4);
		}
		public void CodePush(Register byReg)
		{
			// push reg
			Code((byte) (0x50+(byte) byReg));
			RecordCodeGenStack(4);
		}
		public void CodePop(Register byReg)
		{
			// pop reg
			Code((byte) (0x58+(byte) byReg));
			RecordCodeGenStack(-4);
		}
		/// <summary>
		/// Positive sizes grow and negative sizes shrink the temporary stack count while the peak
		/// is kept for EndGeneration; e.g. +4, +8, -12 ends at 0 with a recorded peak of 12.
		/// </summary>
		public void RecordCodeGenStack(int nSize)
		{
			m_nCodegenStack+=nSize;
			
			if(m_nCodegenStack>m_nMaxCodegenStack)
				m_nMaxCodegenStack=m_nCodegenStack;
		}

		public bool IsUsedReg(Register byReg) {
			return(m_RegDesc[(int) byReg].m_nUsages > 0);
		}
		/// <summary>
		/// Reservations nest: if the register is already reserved, its current value is pushed so
		/// the new user may overwrite it. E.g. two UseReg(EDX) calls emit one push; the matching
		/// FreeReg calls pop it and then release the register.
		/// </summary>
		public void UseReg(Register byReg) {
			int i=(int) byReg;
			if(m_RegDesc[i].m_nUsages > 0) {
				CodePush(byReg);
			}
			m_RegDesc[i].m_nUsages++;
		}
		/// <summary>
		/// Must mirror UseReg in reverse order: the pop is emitted only while an outer reservation
		/// remains, restoring the value pushed for it.
		/// </summary>
		public void FreeReg(Register byReg) {
			int i=(int) byReg;
			m_RegDesc[i].m_nUsages--;
			DebugAssert(m_RegDesc[i].m_nUsages >= 0, "Error in FreeReg()");
			if(m_RegDesc[i].m_nUsages > 0) {
				CodePop(byReg);
			}
		}
		public int GetUsages(Register byReg) {
			int i=(int) byReg;
			return(m_RegDesc[i].m_nUsages);
		}
		/// <summary>
		/// Sets the count directly; no push or pop is emitted for the change.
		/// </summary>
		public void SetUsages(Register byReg, int nUsages) {
			int i=(int) byReg;
			m_RegDesc[i].m_nUsages=nUsages;
		}

		/// <summary>
		/// 0xff /2 is call through a register; 0xd0 sets mod 11 and the /2 field.
		/// </summary>
		public void CodeCall(Register byReg)
		{
			byte by=(byte)((byte)0xd0|(byte)byReg);
			Code(0xff, by);
		}

		public void CodeLeave()
		{
			// leave
			Code(0xc9);
		}
		/// <summary>
		/// The return consumes the 4-byte return address, so the temporary stack count drops by 4.
		/// </summary>
		public void CodeRet()
		{
			// ret
			Code(0xc3);
			RecordCodeGenStack(-4);
		}

		/// <summary>
		/// Pads with two-byte fillers (0x21 0xff, an and of EDI with itself that keeps every
		/// register value) plus one 0x90 when an odd byte remains; e.g. 5 bytes become two fillers
		/// and one nop, and zero or negative sizes emit nothing.
		/// </summary>
		public void CodeNops(int nSize) {
			while(nSize>0) {
				if(nSize>1) {
					Code(0x21, (byte) 0xff);
					nSize-=2;
				} else {
					if(nSize==1) {
						Code(0x90);
						nSize--;
					}
				}
			}			
		}
		/// <summary>
		/// Opcode 0x8b takes the destination in the reg field and the source in r/m with mod 11;
		/// e.g. destination 7 and source 1 give 0xc0+0x38+1 = 0xf9.
		/// </summary>
		public void CodeMove(Register byRegTo, Register byRegFrom)
		{
			// mov destreg, srcreg
			Code(0x8b, (byte) (0xc0+((byte) byRegTo<<3)+(byte)byRegFrom));
		}
		/// <summary>
		/// Exchanging a register with itself emits nothing; when either side is EAX the one-byte
		/// 0x90+reg form is used, otherwise 0x87 with mod 11.
		/// </summary>
		public void CodeExchange(Register byReg1, Register byReg2)
		{
			if(byReg1 == byReg2) {
				return;
			}
			// eax -> optimize
			if(byReg1 == Register.EAX) {
				Code((byte)(0x90+(byte)byReg2));
				return;
			} else if(byReg2== Register.EAX) {
				Code((byte)(0x90+(byte)byReg1));
				return;
			}

			// xchg destreg, srcreg
			Code(0x87, (byte) (0xc0+((byte) byReg1<<3)+(byte)byReg2));
			
		}
		/// <summary>
		/// The encoding follows the value: zero becomes xor; values up to 0xff, unless
		/// bVersionGreaterEqualV35200 is set, become xor followed by an 8-bit mov into the low
		/// byte; other 32-bit values a mov with imm32; wider values only raise an internal error.
		/// </summary>
		public void CodeLoadConstant(ulong ul, Register byRegDest) {
			if(ul == 0) {
				// xor reg,reg
				CodeClearRegister(byRegDest);
			} else if(ul <= 0xff && !m_CodeGen.bVersionGreaterEqualV35200) {
				CodeClearRegister(byRegDest);
				Code((byte) ((byte)0xb0|(byte)byRegDest), (byte) ul);
			} else if(ul <= 0xffffffff) {
				uint ui=(uint) ul;
				// mov nReg,nImmediate
				Code((byte) ((byte)0xb8|(byte)byRegDest), ui);
			} else {
				DebugAssert(false, "Unknown constant!");
			}
		}
		/// <summary>
		/// Non-L types only. Negative values are loaded as their low 32 bits, e.g. -1 becomes mov
		/// reg, 0xFFFFFFFF; positive values go through the unsigned overload and may get its
		/// shorter encodings.
		/// </summary>
		public void CodeLoadConstant(long l, Register byRegDest, TypeClass tc) {
			DebugAssert(!m_Adapter.IsLType(tc), "Unknown constant!");
			if(l == 0) {
				// xor reg,reg
				CodeClearRegister(byRegDest);
			} else {
				Int64Union union=new Int64Union();
				union.m_long=l;
				if(l < 0) {
					Code((byte) ((byte)0xb8|(byte)byRegDest), union.m_uint0);
				} else {
					// mov nReg,nImmediate
					CodeLoadConstant(union.m_ulong, byRegDest);
				}
			}
		}
		/// <summary>
		/// Loads the address of inline data: a call with a placeholder displacement is emitted, the
		/// bytes are appended right after it and the call is patched to jump over them, so the
		/// pushed return address is the data's address. The pop moves it into the destination and
		/// balances the 4 counted bytes.
		/// </summary>
		public void CodeLoadConstant(byte[] bytes, Register byRegDest) {
			int nIndex=Code(0xe8, 0);
			RecordCodeGenStack(4); // inc by data size

			int nRef=m_code.AppendConstant(bytes);
			int nCodeLength=m_code.GetCode(nRef).Length;
			ReplaceCode(nIndex, 0xe8, nCodeLength);
			// pop Reg
			CodePop(byRegDest);
		}
		/// <summary>
		/// Same call-over-data technique for a string in the given encoding; the patched
		/// displacement is the length of the appended data.
		/// </summary>
		public void CodeLoadConstant(string st, System.Text.Encoding encoding, Register byRegDest) {
			int nIndex=Code(0xe8, 0);
			RecordCodeGenStack(4); // inc by data size

			int nRef=m_code.AppendConstant(st, encoding);
			int nCodeLength=m_code.GetCode(nRef).Length;
			ReplaceCode(nIndex, 0xe8, nCodeLength);
			// pop Reg
			CodePop(byRegDest);
		}
		/// <summary>
		/// Zero and one use fldz and fld1 without any data. Other values either sit inline behind a
		/// call (bVersionGreaterEqualV35500), whose pushed address is popped into byRegDest and
		/// loaded with fld, or are pushed as their bit pattern and loaded from [esp]. In every case
		/// the FPU depth grows by exactly one, through IncrementFPUEntries or CodeLoadFPU.
		/// </summary>
		public void CodeLoadConstant(double d, TypeClass tc, Register byRegDest)
		{
			DebugAssert(FPU, "Unknown constant!");

			if(d==0) {
				// FPU: increment usage
				IncrementFPUEntries(1);

				// fldz
				Code(0xd9, (byte) 0xee);
				return ;
			} else if(d == 1.0) {
				// FPU: increment usage
				IncrementFPUEntries(1);
				
				// fld1
				Code(0xd9, (byte) 0xe8);
				return;
			}

			if(m_CodeGen.bVersionGreaterEqualV35500) {
				// The call displacement equals the constant's size (4 for REAL, 8 for LREAL),
				// which the AppendConstant below fills.
				int nSize=m_Adapter.GetTypeSize(tc);

				int nIndex=Code(0xe8, nSize);
				RecordCodeGenStack(4); // inc by data size

				if(tc==TypeClass.LREAL) {
					Int64Union union=new Int64Union();
					union.m_double=d;
					byte[] bytes=new byte[8];
					union.GetBytes(bytes);

					m_code.AppendConstant(bytes);
				} else {
					Int32Union union=new Int32Union();
					union.m_float=(float) d;
					byte[] bytes=new byte[4];
					union.GetBytes(bytes);

					m_code.AppendConstant(bytes);
				}
				// pop edx
				CodePop(byRegDest);
				// FLD REAL[LREAL] [...+edx]
				CodeLoadFPU(byRegDest, tc, 0, Register.NONE, -1);
			} else {
				// The 8-byte path is also taken for REAL values when bVersionGreaterEqualV34400 is
				// set and bVersionGreaterEqualV34420 is not.
				if(tc==TypeClass.LREAL || (m_CodeGen.bVersionGreaterEqualV34400 && !m_CodeGen.bVersionGreaterEqualV34420)) {
					IncrementFPUEntries(1);

					Int64Union union=new Int64Union();
					union.m_double=d;

					// The high dword is pushed first so the low dword ends up at [esp], giving the
					// in-memory layout of the double for fld qword [esp].
					CodePush(union.m_uint1);
					CodePush(union.m_uint0);
					Code(0xdd, 0x04, (byte) 0x24);
					// Drops the 8 bytes again and removes them from the temporary stack count.
					CodeClearStack(8, true);
				} else {
					IncrementFPUEntries(1);

					Int32Union union=new Int32Union();
					union.m_float=(float) d;

					CodePush(union.m_uint);
					Code(0xd9, 0x04, (byte) 0x24);
					CodeClearStack(4, true);
				}
			}
		}
		/// <summary>
		/// xor reg, reg with mod 11 and the register in both fields; it also changes the flags, so
		/// flags set before it are lost.
		/// </summary>
		public void CodeClearRegister(Register byReg)
		{
			// xor destreg, destreg
			Code(0x33, (byte) (0xc0+((byte) byReg<<3)+(byte) byReg));
		}

		public bool IsRealWithFPU(TypeClass tc) {
			return(m_Adapter.IsReal(tc) && FPU);
		}
		private void CodeClearCaryFlag() {
			Code(0xf8);
		}
		/// <summary>
		/// Reads one bit of a 64-bit area at byRegAdr into byRegDest as 0 or 1: bits 32..63 address
		/// the next dword at offset 4 with the bit number reduced by 32, e.g. bit 37 tests bit 5 of
		/// [adr+4]. The carry is then turned into a value by setc and zero-extended.
		/// </summary>
		public void CodeReadBit(Register byRegAdr, Register byRegDest, byte byBitNr)
		{
			DebugAssert(byBitNr>=0 && byBitNr<64, "Invalid bit access");
			
			// bt [adr], nr
			// The clc is emitted as its own instruction before the bt; the bt then sets CF to the
			// tested bit.
			CodeClearCaryFlag();
			// 0x0f 0xba is the bit-test group with an 8-bit bit number; the reg field /4 selects
			// bt.
			m_ms.SetLength(0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xba);

			if(byBitNr<32) {
				CodeModRegRm(0x04, byRegAdr, Register.NONE, 0, 0, false, m_bw);
				m_bw.Write(byBitNr);
			} else {
				CodeModRegRm(0x04, byRegAdr, Register.NONE, 0, 4, false, m_bw);
				m_bw.Write((byte) (byBitNr-32));
			}
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());

			// setc destReg
			CodeSetcc(Condition.LT_UNSIGNED, byRegDest);
			// movzx reg, byte [byRegDest]
			CodeZeroExtend(byRegDest, 1);
		}
		/// <summary>
		/// Same addressing as CodeReadBit; reg field /5 gives bts (set) and /6 gives btr (clear),
		/// e.g. clearing bit 40 emits btr dword [adr+4], 8.
		/// </summary>
		public void CodeWriteBit(Register byRegAdr, byte byBitNr, bool bSet)
		{
			DebugAssert(byBitNr>=0 && byBitNr<64, "Invalid bit access");
			
			// bts\bts [adr], nr
			m_ms.SetLength(0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xba);
			
			if(byBitNr<32) {
				if(bSet) {
					CodeModRegRm(5, byRegAdr, Register.NONE, 0, 0, false, m_bw);
				} else {
					CodeModRegRm(6, byRegAdr, Register.NONE, 0, 0, false, m_bw);
				}
				m_bw.Write(byBitNr);
			} else {
				if(bSet) {
					CodeModRegRm(5, byRegAdr, Register.NONE, 0, 4, false, m_bw);
				} else {
					CodeModRegRm(6, byRegAdr, Register.NONE, 0, 4, false, m_bw);
				}
				m_bw.Write((byte) (byBitNr-32));
			}
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
		}
		/// <summary>
		/// Stores to an address in iArea that is relocated later; the relocation offset is the
		/// opcode length iOp plus the ModRM/SIB bytes CodeModRegRm returns, e.g. a WORD store 0x66
		/// 0x89 without index gives 2+1 = 3 bytes before the displacement.
		/// </summary>
		public void CodeStoreAbsolute(int nAddress, int iArea, TypeClass tc, Register byRegSource, Register byRegIndex, int nScale, bool bLast) {
			m_ms.SetLength(0);
			int iOp=-1;
			int nOryginalIndex=-1;

			byte byBits=0;
			// Reals leave the x87 stack: reg field /3 (fstp) pops and lowers the depth when bLast,
			// /2 (fst) keeps the value for further use.
			if(IsRealWithFPU(tc)) {
				if(tc==TypeClass.REAL) {
					// fstp dword [nAddress]
					m_bw.Write((byte) 0xd9);
				} else {
					// fstp qword [nAddress]
					m_bw.Write((byte) 0xdd);
				}
				iOp=1;
				
				if(bLast) {
					// FPU: decrement usage
					DecrementFPUEntries(1);
					
					// use pop instruction
					byBits=(byte)0x03;
				} else {
					// use mov instruction
					byBits=(byte)0x02;
				}
			} else {
				// The short moffs forms 0xa2/0xa3 exist only for the accumulator and take no index
				// register, hence this test.
				bool bAx=(byRegSource == 0 && byRegIndex == Register.NONE);

				byBits=(byte) byRegSource;
				switch(m_Adapter.GetTypeSize(tc)) {
					case 1:
						if(bAx) {
							// mov [nAddress], al
							nOryginalIndex=Code(0xa2, nAddress);
							AddRelocation(nOryginalIndex, iArea, 1);
							return;
						} else {
							// mov [nAddress], reg0
							iOp=1;
							m_bw.Write((byte) 0x88);
						}
						break;
					case 2:
						if(bAx) {
							// mov [nAddress], ax
							nOryginalIndex=Code(WORDPREFIX, 0xa3, nAddress);
							AddRelocation(nOryginalIndex, iArea, 2);
							return;
						} else {
							// mov [nAddress], reg0
							iOp=2;
							m_bw.Write(WORDPREFIX);
							m_bw.Write((byte) 0x89);
						}
						break;
					case 4:
						if(bAx) {
							// mov [nAddress], eax
							nOryginalIndex=Code(0xa3, nAddress);
							AddRelocation(nOryginalIndex, iArea, 1);
							return;
						} else {
							// mov [nAddress], reg0
							iOp=1;
							m_bw.Write((byte) 0x89);
						}
						break;
					default:
						DebugAssert(false, "Type size illegal at this position");
						break;
				}
			}
			// Absolute addressing has no base register, so CodeModRegRm always writes a 32-bit
			// displacement for the relocation to patch.
			iOp+=CodeModRegRm(byBits, Register.NONE, byRegIndex, nScale, nAddress, true, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			nOryginalIndex=Code(m_ms.ToArray());
			AddRelocation(nOryginalIndex, iArea, iOp);
		}
		/// <summary>
		/// Loads a call target as mov reg, imm32 with a zero placeholder; the call relocation
		/// covers the immediate at byte 1.
		/// </summary>
		public void CodeGenerateAbsoluteCallRelocation(int iArea, Register byRegDest, int nSignatureId) {
			int nIndex=Code((byte) ((byte)0xb8|(byte)byRegDest), 0);
			AddCallRelocation(nIndex, iArea, 1, nSignatureId);
		}
		/// <summary>
		/// Without an index this is a mov of the relocated immediate; with one, lea computes
		/// index*scale plus the relocated address, and the relocation offset is 1 for the 0x8d
		/// opcode plus the ModRM/SIB bytes.
		/// </summary>
		public void CodeLoadAbsoluteAddress(int nAddress, int iArea, Register byRegDest, Register byRegIndex, int nScale) {
			if(byRegIndex == Register.NONE) {
				// mov nReg,nImmediate
				int nIndex=Code((byte) ((byte)0xb8|(byte)byRegDest), (uint) nAddress);
				AddRelocation(nIndex, iArea, 1);
				return;
			}

			// lea byReg, [byRegIndex*nScale+n]
			m_ms.SetLength(0);

			m_bw.Write((byte) 0x8d);
			int iOffset=CodeModRegRm((byte) byRegDest, Register.NONE, byRegIndex, nScale, nAddress, true, m_bw);
			// append effektive address consisting of label + nOffset
			m_bw.Flush();
			m_ms.Flush();
			int nOryginalIndex=Code(m_ms.ToArray());
			AddRelocation(nOryginalIndex, iArea, 1+iOffset);
		}
		/// <summary>
		/// Loads from a relocated address into byRegDest, widening 1- and 2-byte values to 32 bits
		/// with movsx or movzx chosen by signedness; reals go onto the x87 stack instead, with reg
		/// field 0 selecting fld.
		/// </summary>
		public void CodeLoadAbsolute(int nAddress, int iArea, TypeClass tc, Register byRegDest, Register byRegIndex, int nScale) {
			m_ms.SetLength(0);
			int iOp=-1;
			int nOryginalIndex=-1;

			byte byBits=(byte) byRegDest;
			if(IsRealWithFPU(tc)) {
				// FPU:  increment usage
				IncrementFPUEntries(1);
				
				if(tc==TypeClass.REAL) {
					// fld dword [nAddress]
					m_bw.Write((byte) 0xd9);
				} else {
					// fld qword [nAddress]
					m_bw.Write((byte) 0xdd);
				}
				iOp=1;
				byBits=0x00;
			} else {
				bool bSigned=m_Adapter.IsSigned(tc);
				switch(m_Adapter.GetTypeSize(tc)) {
					case 1:
						// movsx/zx reg, [nAddress]
						iOp=2;
						if(bSigned) {
							m_bw.Write((byte) 0x0f);
							m_bw.Write((byte) 0xbe);
						} else {
							m_bw.Write((byte) 0x0f);
							m_bw.Write((byte) 0xb6);
						}
						break;
					case 2:
						// movsx/zx reg, [nAddress]
						iOp=2;
						if(bSigned) {
							m_bw.Write((byte) 0x0f);
							m_bw.Write((byte) 0xbf);
						} else {
							m_bw.Write((byte) 0x0f);
							m_bw.Write((byte) 0xb7);
						}
						break;
					case 4:
						// The one-byte 0xa1 form needs EAX as destination and no index.
						if(byRegDest==Register.EAX && byRegIndex==Register.NONE) {
							// mov eax, [nAddress]
							nOryginalIndex=Code(0xa1, nAddress);
							AddRelocation(nOryginalIndex, iArea, 1);
							return;
						} else {
							// mov byReg, [nAddress]
							iOp=1;
							m_bw.Write((byte) 0x8b);
						}
						break;
					default:
						DebugAssert(false, "Type size illegal at this position");
						break;
				}
			}
			iOp+=CodeModRegRm(byBits, Register.NONE, byRegIndex, nScale, nAddress, true, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			nOryginalIndex=Code(m_ms.ToArray());
			AddRelocation(nOryginalIndex, iArea, iOp);
		}
		/// <summary>
		/// Reads a 64-bit value with one access into ECX:EAX. EAX is made one more than the current
		/// low dword so the compare inside lock cmpxchg8b is expected to fail, and a failed compare
		/// loads the whole memory value into EDX:EAX; EDX is then moved to ECX.
		/// </summary>
		public void CodeLoadAbsoluteAtomic64(int nAddress, int iArea, Register byRegIndex, int nScale) {
			CodeLoadAbsolute(nAddress, iArea, TypeClass.DWORD, Register.EAX, byRegIndex, nScale);
			CodeIncrementReg(Register.EAX);

			// EDX is reserved, and pushed if in use, because cmpxchg8b writes it.
			UseReg(Register.EDX);

			// lock cmpxchg8b [nAddress]
			m_ms.SetLength(0);
			m_bw.Write((byte) 0xf0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xc7);
			int iOp=3;

			// Reg field 1 selects cmpxchg8b within 0x0f 0xc7; iOp counts the lock prefix and both
			// opcode bytes.
			iOp+=CodeModRegRm(0x01, Register.NONE, byRegIndex, nScale, nAddress, true, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			int nOryginalIndex=Code(m_ms.ToArray());
			AddRelocation(nOryginalIndex, iArea, iOp);
			
			CodeMove(Register.ECX, Register.EDX);
			FreeReg(Register.EDX);
		}
		/// <summary>
		/// Same atomic read with a computed address: the address is placed in EDI first so
		/// cmpxchg8b can use the plain [edi] form.
		/// </summary>
		public void CodeLoadRelativeAtomic64(Register byRegBase, int nOffset, Register byRegIndex, int nScale) {
			// Load BaseAddress
			UseReg(Register.EDI);
			CodeLoadRelativeAddress(Register.EDI, byRegBase, nOffset, byRegIndex, nScale);

			// Load low DWORD
			CodeLoadRelative(Register.EAX, Register.EDI, TypeClass.DWORD, 0x00, Register.NONE, -1);
			CodeIncrementReg(Register.EAX);

			UseReg(Register.EDX);
			// cmpxch8b [edi]
			m_ms.SetLength(0);
			m_bw.Write((byte) 0xf0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xc7);
			CodeModRegRm(0x01, Register.EDI, Register.NONE, -1, 0, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
			
			CodeMove(Register.ECX, Register.EDX);

			FreeReg(Register.EDX);
			FreeReg(Register.EDI);
		}
		/// <summary>
		/// Writes ECX:EAX as one 64-bit access. cmpxchg8b stores ECX:EBX when EDX:EAX equals
		/// memory, so the low dword is moved to EBX and EDX:EAX is loaded with the current memory
		/// contents to make the compare match.
		/// </summary>
		public void CodeStoreAbsoluteAtomic64(int nAddress, int iArea, Register byRegIndex, int nScale, bool bLast)  {
			// byRegIndex is used again by cmpxchg8b after EDX has been loaded with the high dword,
			// so EDX cannot be the index.
			DebugAssert(!(byRegIndex==Register.EDX), "Invalid register usage!");

			UseReg(Register.EBX);
			CodeMove(Register.EBX, Register.EAX);

			CodeLoadAbsolute(nAddress, iArea, TypeClass.DWORD, Register.EAX, byRegIndex, nScale);
			UseReg(Register.EDX);
			CodeLoadAbsolute(nAddress+4, iArea, TypeClass.DWORD, Register.EDX, byRegIndex, nScale);

			// cmpxch8b [adr]
			m_ms.SetLength(0);
			m_bw.Write((byte) 0xf0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xc7);
			int iOp=3;

			iOp+=CodeModRegRm(0x01, Register.NONE, byRegIndex, nScale, nAddress, true, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			int nOryginalIndex=Code(m_ms.ToArray());
			AddRelocation(nOryginalIndex, iArea, iOp);

			FreeReg(Register.EDX);
			
			// Unless this is the last use, the original low dword is copied back to EAX for the
			// caller.
			if(!bLast) {
				CodeMove(Register.EAX, Register.EBX);
			}
			FreeReg(Register.EBX);
		}
		/// <summary>
		/// Relative variant of the atomic store; the address has to be in EDI already.
		/// </summary>
		public void CodeStoreRelativeAtomic64(Register byRegBase)  {
			System.Diagnostics.Debug.Assert(byRegBase==Register.EDI, "Invalid register usage");

			UseReg(Register.EBX);
			CodeMove(Register.EBX, Register.EAX);

			UseReg(Register.EDX);
			CodeLoadRelative(Register.EAX, byRegBase, TypeClass.DWORD, 0x00, Register.NONE, -1);
			CodeLoadRelative(Register.EDX, byRegBase, TypeClass.DWORD, 0x04, Register.NONE, -1);

			// cmpxch8b [adr]
			m_ms.SetLength(0);
			m_bw.Write((byte) 0xf0);
			m_bw.Write((byte) 0x0f);
			m_bw.Write((byte) 0xc7);

			CodeModRegRm(0x01, byRegBase, Register.NONE, -1, 0, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());

			FreeReg(Register.EDX);
			
			CodeMove(Register.EAX, Register.EBX);
			FreeReg(Register.EBX);
		}
		/// <summary>
		/// Loads from [base + index*scale + offset] with the same widening rules as
		/// CodeLoadAbsolute but without relocation; an unsupported size returns before anything is
		/// emitted.
		/// </summary>
		public void CodeLoadRelative(Register byRegDest, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale) {
			m_ms.SetLength(0);
			byte byBits=(byte) byRegDest;

			if(IsRealWithFPU(tc)) {
				// FPU: increment usage
				IncrementFPUEntries(1);

				if(tc==TypeClass.REAL) {
					// fld dword
					m_bw.Write((byte) 0xd9);
				} else {
					// fldq qword
					m_bw.Write((byte) 0xdd);
				}
				byBits=0x00;
			} else {
				bool bSigned=m_Adapter.IsSigned(tc);
				switch(m_Adapter.GetTypeSize(tc)) {
					case 1:
						m_bw.Write((byte) 0x0f);
						if(bSigned) {
							m_bw.Write((byte) 0xbe);
						} else {
							m_bw.Write((byte) 0xb6);
						}
						break;
					case 2:
						m_bw.Write((byte) 0x0f);
						if(bSigned) {
							m_bw.Write((byte) 0xbf);
						} else {
							m_bw.Write((byte) 0xb7);
						}
						break;
					case 4:
						m_bw.Write((byte) 0x8b);
						break;
					default:
						DebugAssert(false, "Type size illegal at this position");
						return;
				}
			}
			CodeModRegRm(byBits, byRegBase, byRegIndex, nScale, nOffset, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
		}
		/// <summary>
		/// Always emits fld, choosing dword for REAL and qword otherwise, whatever the FPU setting.
		/// </summary>
		public void CodeLoadFPU(Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale) {
			m_ms.SetLength(0);

			// FPU: increment usage
			IncrementFPUEntries(1);
				
			if(tc==TypeClass.REAL) {
				// fld dword
				m_bw.Write((byte) 0xd9);
			} else {
				// fldq qword
				m_bw.Write((byte) 0xdd);
			}
			CodeModRegRm(0x00, byRegBase, byRegIndex, nScale, nOffset, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
		}
		/// <summary>
		/// Packs the ModRM fields: mode in bits 7-6, reg in 5-3, rm in 2-0; e.g. (1, 2, 4) gives
		/// 0x54.
		/// </summary>
		private byte ModRegRm(uint uiMode, uint uiReg, uint uiRm) {
			return((byte) ((uiMode<<6) | (uiReg<<3) | uiRm));
		}
		/// <summary>
		/// Writes the ModRM byte, an optional SIB byte and the displacement for [base + index*scale
		/// + offset] into bwOut and returns the number of ModRM and SIB bytes (1 or 2), which
		/// callers add to the opcode length to find where the displacement starts. bRelocate forces
		/// a full 32-bit displacement even for offset 0, so a relocation always has four bytes to
		/// patch.
		/// </summary>
		public int CodeModRegRm(byte byRegBits, Register byRegBase, Register byRegIndex, int nScale, int nOffset, bool bRelocate, System.IO.BinaryWriter bwOut) {
			// special addressing:
			// mov addr, register
			if(byRegBase == Register.NONE && byRegIndex == Register.NONE) {
				// Mod 00 with rm 101 means a bare 32-bit address.
				byte byAbsoluteOp=ModRegRm(0x00, byRegBits, 0x05);
				bwOut.Write(byAbsoluteOp);
				bwOut.Write(nOffset);
				return(1);
			}

			// An index with scale 0 is just a base register, e.g. (NONE, ECX, 0) becomes [ECX].
			if(byRegBase == Register.NONE && byRegIndex != Register.NONE && nScale==0) {
				byRegBase=byRegIndex;
				byRegIndex=Register.NONE;
			}

			// nOffset zero?
			bool bWriteOffset=true;
			// Offset 0 needs no displacement unless it is to be relocated.
			if(nOffset == 0 && bRelocate == false) {
				bWriteOffset=false;
			}

			bool bByteOffset=false;
			// Offsets from -128 to 127 fit the sign-extended 8-bit form (mod 01); larger or
			// relocated offsets use mod 10 with 32 bits.
			if(bWriteOffset && !bRelocate && nOffset >= -128 && nOffset<=127) {
				bByteOffset=true;
			}

			byte byMod= 0;
			if(bWriteOffset) {
				if(bByteOffset) {
					byMod= 0x01;
				} else {
					byMod= 0x02;
				}
			}

			byte byOp=0;
			byte bySib=0;
			bool bWriteSib=false;
			if(byRegIndex == Register.NONE) {
				byOp=ModRegRm(byMod, byRegBits, (byte) byRegBase);
				// Rm 100 announces a SIB byte, so addressing [ESP] needs the SIB 0x24 (no index,
				// base ESP).
				if(byRegBase == Register.ESP) {
					bySib=ModRegRm(0x00, 0x04, 0x04);
					bWriteSib=true;
				}
			} else {
				// [E/AX]+[scale*...+n]
				if(byRegBase == Register.NONE) {
					// Index without base: mod 00, rm 100 and SIB base 101 encode [index*scale +
					// disp32].
					byMod= 0x00;
					byOp=ModRegRm(byMod, byRegBits, 0x04);
				} else if(!bWriteOffset) {
					byOp=ModRegRm(byMod, byRegBits, 0x04);
				} else if(bByteOffset) {
					// The constants 0x44 and 0x84 carry the mod bits 01 and 10 again in bits 7-6;
					// their rm 100 announces the SIB byte.
					byOp=ModRegRm(byMod, byRegBits, 0x44);
				} else {
					byOp=ModRegRm(byMod, byRegBits, 0x84);
				}

				// An index of ESP cannot be encoded, because index 100 in a SIB byte means no
				// index.
				DebugAssert(!(byRegIndex == Register.ESP), "Index register = ESP");
				byte byScale=0;
				// The SIB scale field is log2 of the factor: 1→0, 2→1, 4→2, 8→3; scale 0 is
				// treated as 1.
				switch(nScale) {
					case 0:
					case 1:	byScale=0x00; break;
					case 2: byScale=0x01; break;
					case 4: byScale=0x02; break;
					case 8: byScale=0x03; break;
					default:
						DebugAssert(false, "Wrong scaled index!");
						break;
				}
				/*
				0 = [eax* n1 + n2] oder
				1 = [eax* n1 + ebx]
				*/
				bWriteSib=true;
				if(byRegBase == Register.NONE) {
					bySib=ModRegRm(byScale, (byte) byRegIndex, 0x05);
				} else {
					bySib=ModRegRm(byScale, (byte) byRegIndex, (byte) byRegBase);
				}
			}
			// The count covers only ModRM and SIB, not the displacement.
			int nCode=1;
			bwOut.Write(byOp);
			if(bWriteSib) {
				nCode++;
				bwOut.Write(bySib);
			}
			if(bWriteOffset) {
				if(bByteOffset) {
					bwOut.Write((sbyte) nOffset);
				} else {
					bwOut.Write(nOffset);
				}
			}
			return(nCode);
		}
		/// <summary>
		/// Stores byRegSrc to [base + index*scale + offset] with a mov sized by the type
		/// (WORDPREFIX for 2 bytes); for reals on the x87 stack the reg field chooses fst (2) or
		/// fstp (3), and only the popping form lowers the depth.
		/// </summary>
		public void CodeStoreRelative(Register byRegSrc, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale, bool bLast) {
			m_ms.SetLength(0);
			// 10=mov
			// 11=pop
			byte byBits=(byte) byRegSrc;
				
			if(IsRealWithFPU(tc)) {
				if(tc==TypeClass.REAL) {
					// fstp dword 32bit
					m_bw.Write((byte) 0xd9);
				} else {
					// fstp qword 64bit
					m_bw.Write((byte) 0xdd);
				}

				if(bLast) {
					// FPU: decrement usage
					DecrementFPUEntries(1);

					// use pop instruction
					byBits=0x03;
				} else {
					// use mov instruction
					byBits=0x02;
				}
			} else {
				switch(m_Adapter.GetTypeSize(tc)) {
					case 1:
						m_bw.Write((byte) 0x88);
						break;
					case 2:
						m_bw.Write(WORDPREFIX);
						m_bw.Write((byte) 0x89);
						break;
					case 4:
						m_bw.Write((byte) 0x89);
						break;
					default:
						DebugAssert(false, "Type size illegal at this position");
						return;
				}
			}

			CodeModRegRm(byBits, byRegBase, byRegIndex, nScale, nOffset, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
		}
		/// <summary>
		/// Unconditional x87 store of the top value; bLast decides whether it is popped.
		/// </summary>
		public void CodeStoreFPU(Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale, bool bLast) {
			m_ms.SetLength(0);
			// 02=mov
			// 03=pop
			byte byBits=0x00;
				
			if(tc==TypeClass.REAL) {
				// fstp dword 32bit
				m_bw.Write((byte) 0xd9);
			} else {
				// fstp qword 64bit
				m_bw.Write((byte) 0xdd);
			}

			if(bLast) {
				// FPU: decrement usage
				DecrementFPUEntries(1);
					
				// use pop instruction
				byBits=0x03;
			} else {
				// use mov instruction
				byBits=0x02;
			}
			CodeModRegRm(byBits, byRegBase, byRegIndex, nScale, nOffset, false, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			Code(m_ms.ToArray());
		}
		/// <summary>
		/// Uses lea whenever an offset, an index or a nonzero scale is given, including the nScale
		/// of -1 several callers pass; only offset 0 with no index and scale 0 becomes a mov, and
		/// nothing is emitted if the registers are the same.
		/// </summary>
		public void CodeLoadRelativeAddress(Register byRegDest, Register byRegBase, int nOffset, Register byRegIndex, int nScale) {
			if(nOffset != 0 || byRegIndex != Register.NONE || nScale != 0) {
				m_ms.SetLength(0);
				// lea byReg, [byRegBase + offset + byRegIndex*nScale]
				m_bw.Write((byte) 0x8d);
				CodeModRegRm((byte) byRegDest, byRegBase, byRegIndex, nScale, nOffset, false, m_bw);
				m_bw.Flush();
				m_ms.Flush();
				Code(m_ms.ToArray());
			} else if(byRegDest != byRegBase) {
				CodeMove(byRegDest, byRegBase);
			}
		}
		public void CodeSetcc(Condition cond, Register byRegDest) {
			CodeSetcc(cond, byRegDest, false);
		}
		/// <summary>
		/// Writes 0 or 1 into the low byte of byRegDest only, leaving the upper bits as they were,
		/// so callers zero-extend afterwards. The Condition value is ORed into 0x0f 0x90, so
		/// Condition values must equal the x86 condition codes.
		/// </summary>
		public void CodeSetcc(Condition cond, Register byRegDest, bool bFPU) {
			// After an x87 compare and sahf, the parity flag marks an unordered result (a NaN
			// operand); for EQ and NE that case must give 0 and 1 respectively rather than follow
			// ZF, so a jnp routes it to a constant load.
			bool bFPUorLogicalCompare=bFPU && (cond == Condition.EQ || cond == Condition.NE);
			
			string stEnd=string.Empty;
			if(bFPUorLogicalCompare) {
				string stLabel=m_Adapter.MakeUniqueLabel("Setcc");
				
				// jnp stLabel
				CodeJump(Condition.NP, stLabel);

				// false
				if(cond == Condition.NE) {
					CodeLoadConstant(1, byRegDest);
				} else {
					CodeLoadConstant(0, byRegDest);
				}
				stEnd=m_Adapter.MakeUniqueLabel("End");
				// jmp end
				CodeJump(Condition.VOID, stEnd);

				// true
				DefineLabel(stLabel);
			}

			// With byte operands the register numbers 0 to 3 address AL, CL, DL and BL, while 4 to
			// 7 address AH, CH, DH and BH.
			Code(0x0f, (byte) (0x90|(byte) cond), (byte) (0xc0 | (byte) byRegDest));

			if(bFPUorLogicalCompare) {
				DefineLabel(stEnd);
			}
		}

		/// <summary>
		/// Aligns ESP down to a multiple of 16 and stores the old ESP at the new [esp], so
		/// CodeEndStackAlignment16 can restore it with one pop; EAX is overwritten. E.g. ESP
		/// 0x1008: minus 4 gives 0x1004, AND 0x0f gives 4, ESP becomes 0x1000 and [0x1000] holds
		/// 0x1008.
		/// </summary>
		public void CodeStartStackAlignment16(Register regEDX) {
			// remember old stack value in edx
			CodeMove(regEDX, Register.ESP);

			// align
			CodeConstOp(Operator.MINUS, TypeClass.DWORD, Register.ESP, 0x04, OperatorFlags.None);
			
			// and current stack pointer with 0x0f
			CodeMove(Register.EAX, Register.ESP);
			CodeConstOp(Operator.AND, TypeClass.DWORD, Register.EAX, 0x0f, OperatorFlags.None);

			// sub pointer difference from esp
			CodeIntOp(Operator.MINUS, TypeClass.DWORD, Register.ESP, Register.EAX);

			// save original pointer before the esp is changed
			CodeStoreRelative(regEDX, Register.ESP, TypeClass.DWORD, 0, Register.NONE, -1, false);

			// record stack change (+adjustment +original pointer)
			RecordCodeGenStack(4+12);
		}
		/// <summary>
		/// The pop restores the saved ESP exactly; CodePop already records -4, so with the extra
		/// -12 the 16 counted at the start are removed.
		/// </summary>
		public void CodeEndStackAlignment16() {
			CodePop(Register.ESP);
			RecordCodeGenStack(-(12));
		}
		/// <summary>
		/// Releases stack with add esp, which also changes the flags; zero emits nothing.
		/// bCodegenStack chooses which counter is reduced and has to match the counter the bytes
		/// were added to.
		/// </summary>
		public void CodeClearStack(int iSizeStackFrame, bool bCodegenStack = false) {
			if(iSizeStackFrame==0)
				return;

			CodeConstOp(Operator.PLUS, TypeClass.DINT, Register.ESP, iSizeStackFrame, OperatorFlags.None);

			if(bCodegenStack) {
				RecordCodeGenStack(-iSizeStackFrame);
			} else {
				m_nStack-=iSizeStackFrame;
			}
		}

		/// <summary>
		/// The bytes are counted at once, but with bVersionGreaterEqualV34100 they are only
		/// accumulated; the combined sub or probe is emitted by Code before the next instruction,
		/// so an allocation with nothing emitted after it stays pending and EndGeneration reports
		/// it.
		/// </summary>
		public void CodeAllocateStack(int iSizeStackFrame, bool bCodegeStack = false) {
			if(iSizeStackFrame == 0)
				return;
				
			if(bCodegeStack) {
				RecordCodeGenStack(iSizeStackFrame);
			} else {
				m_nStack+=iSizeStackFrame;
			}
			
			if(m_CodeGen.bVersionGreaterEqualV34100) {
				// optimized stack allocation -> collect changes until allocation
				m_nStackToAllocate+=iSizeStackFrame;
			} else {
				DoCodeAllocateStack(iSizeStackFrame);
			}
		}
		/// <summary>
		/// Below 4096 bytes, or without Windows allocation, this is a plain sub esp. Larger frames
		/// are probed from the current top downward so each 4096-byte page is touched in order;
		/// e.g. 0x2800 bytes touches top-0x1000 and top-0x2000 in the loop and then the final top
		/// at top-0x2800.
		/// </summary>
		private void DoCodeAllocateStack(int iSizeStackFrame) {
			if(iSizeStackFrame == 0)
				return;
				
			// binary is compiled in safe mode and ElreVia runs on Win32
			if(iSizeStackFrame >= 4096 && m_bWindowsStackAllocation) {
				// ECX is saved because the probe loop uses it as the moving pointer; the push is
				// counted here and released by RecordCodeGenStack(-4) at the end.
				CodePush(Register.ECX);
				CodeLoadConstant(iSizeStackFrame, Register.EAX, TypeClass.DINT);

				// probe the stack page by page:
				// cmp eax,4096
				// jb end
				// start:
				//   sub ecx,4096
				//   sub eax,4096
				//   test [ecx],eax
				//   cmp eax,4096
				//   jae start
				// end:
				// ecx to esp
				CodeCompareConst(Register.EAX, 0x1000);
				if(m_CodeGen.bVersionGreaterEqualV34300) {
					// lea leaves the flags of the preceding cmp untouched, so the jb below still
					// tests EAX < 4096; with bVersionGreaterEqualV34300, ECX starts at esp+4, the
					// stack top before ECX was pushed.
					CodeLoadRelativeAddress(Register.ECX, Register.ESP, 0x04, Register.NONE, -1);
				} else {
					CodeLoadRelativeAddress(Register.ECX, Register.ESP, 0x08, Register.NONE, -1);
				}

				string stStart=m_Adapter.MakeUniqueLabel("__stackallocStart__"), stEnd=m_Adapter.MakeUniqueLabel("__stackallocEnd__");
				CodeJump(Condition.LT_UNSIGNED, stEnd);
				DefineLabel(stStart);

				CodeConstOp(Operator.MINUS, TypeClass.DINT, Register.ECX, 0x1000, OperatorFlags.None);
				CodeConstOp(Operator.MINUS, TypeClass.DINT, Register.EAX, 0x1000, OperatorFlags.None);
				// test [ecx], eax reads the page to touch it without changing memory.
				Code(0x85, (byte) 0x01);

				CodeCompareConst(Register.EAX, 0x1000);
				CodeJump(Condition.GE_UNSIGNED, stStart);

				DefineLabel(stEnd);
				// The remainder below 4096 is subtracted outside the loop; the test that follows
				// touches the final top.
				CodeIntOp(Operator.MINUS, TypeClass.DINT, Register.ECX, Register.EAX);

				// EAX keeps the address of the saved ECX, because ESP is replaced next.
				CodeMove(Register.EAX, Register.ESP);
				Code(0x85, (byte) 0x01);

				CodeMove(Register.ESP, Register.ECX);

				// loop end

				CodeLoadRelative(Register.ECX, Register.EAX, TypeClass.DINT, 0x00, Register.NONE, -1);
				// Without bVersionGreaterEqualV34300, EAX is also reloaded from the dword above
				// the saved ECX.
				if(!m_CodeGen.bVersionGreaterEqualV34300) {
					CodeLoadRelative(Register.EAX, Register.EAX, TypeClass.DINT, 0x04, Register.NONE, -1);
				}

				// Balances the push of ECX; the frame bytes themselves were counted by
				// CodeAllocateStack.
				RecordCodeGenStack(-4);
			} else {
				// sub esp, nLocals
				CodeConstOp(Operator.MINUS, TypeClass.DINT, Register.ESP, iSizeStackFrame, OperatorFlags.None);
			}
		}

		private void CodeWait() {
			// wait
			Code(0x9b);
		}
		/// <summary>
		/// Converts a value from the register form of tcFrom to that of tcTo: 32-bit integers in
		/// EAX, 64-bit ones in ECX:EAX, reals on the x87 stack. Real-to-real conversions emit
		/// nothing, as do identical types (under bVersionGreaterEqualV35800 only identical string
		/// and real types); conversions from reals to integers only raise internal errors.
		/// </summary>
		public void CodeConvert(TypeClass tcFrom, TypeClass tcTo, bool bImplicit) {
			// REALS
			if(m_Adapter.IsReal(tcFrom) && m_Adapter.IsReal(tcTo))
				return;
				
			// normal conversion
			if(m_CodeGen.bVersionGreaterEqualV35800) {
				// identical string and real types
				if((tcFrom==TypeClass.STRING && tcTo==TypeClass.STRING) ||
					(tcFrom==TypeClass.WSTRING && tcTo==TypeClass.WSTRING) ||
					(tcFrom==TypeClass.REAL && tcTo==TypeClass.REAL) ||
					(tcFrom==TypeClass.LREAL && tcTo==TypeClass.LREAL))
					return;
			} else {
				if(tcFrom==tcTo)
					return;
			}

			// __CAST BOOL BOOL NON SAFE MODE ALLOWED
			if(tcFrom == TypeClass.BOOL &&
				tcTo == TypeClass.BIT)
				return;
			if(tcFrom == TypeClass.BIT &&
				tcTo == TypeClass.BOOL)
				return;

			switch(tcTo) {
				// To BOOL/BIT, any nonzero value becomes 1 and zero stays 0.
				case TypeClass.BOOL:
				case TypeClass.BIT:
					switch(tcFrom) {
						case TypeClass.BYTE:
						case TypeClass.WORD:
						case TypeClass.DWORD:
						case TypeClass.SINT:
						case TypeClass.INT:
						case TypeClass.DINT:
						case TypeClass.USINT:
						case TypeClass.UINT:
						case TypeClass.UDINT:
						case TypeClass.TIME:
						case TypeClass.DATE:
						case TypeClass.DATEANDTIME:
						case TypeClass.TIMEOFDAY:
						case TypeClass.REFERENCE:
						case TypeClass.ENUM:
							// test eax,eax
							Code(0x85, (byte) 0xc0);
							// setnz eax
							CodeSetcc(Condition.NE, Register.EAX);
							// zero extend
							CodeZeroExtend(Register.EAX, 1);
							break;
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
							// A 64-bit value is nonzero exactly when the OR of its halves is, so
							// the result is converted like a DWORD.
							CodeIntOp(Operator.OR, TypeClass.DWORD, Register.EAX, Register.ECX);
							CodeConvert(TypeClass.DWORD, tcTo, false);
							break;
						default:
							DebugAssert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.DATEANDTIME:
				case TypeClass.TIMEOFDAY:
				case TypeClass.REFERENCE:
				case TypeClass.ENUM:
					switch(tcFrom) {
						case TypeClass.BOOL:
						case TypeClass.BIT:
							// and eax,1
							CodeConstOp(Operator.AND, TypeClass.DWORD, Register.EAX, 0x0001, OperatorFlags.None);
							break;
						case TypeClass.BYTE:
						case TypeClass.WORD:
						case TypeClass.DWORD:
						case TypeClass.SINT:
						case TypeClass.INT:
						case TypeClass.DINT:
						case TypeClass.USINT:
						case TypeClass.UINT:
						case TypeClass.UDINT:
						case TypeClass.TIME:
						case TypeClass.DATE:
						case TypeClass.DATEANDTIME:
						case TypeClass.TIMEOFDAY:
						case TypeClass.REFERENCE:
						case TypeClass.ENUM:
						{
							// Same-size or narrowing conversions keep only the target width,
							// extended by the target's signedness; e.g. DINT 300 (0x12C) to SINT
							// leaves 0x2C = 44.
							int nSizeFrom=m_Adapter.GetTypeSize(tcFrom);
							int nSizeTo=m_Adapter.GetTypeSize(tcTo);
							bool bSignedFrom=m_Adapter.IsSigned(tcFrom);
							bool bSignedTo=m_Adapter.IsSigned(tcTo);

							// Widening fills from the source's signedness; e.g. SINT to UINT: 0xFF
							// is sign-extended to 0xFFFFFFFF and then zero-extended from 16 bits
							// to 0x0000FFFF.
							if(nSizeFrom<nSizeTo) {
								// sign extend
								if(bSignedFrom) {
									CodeSignExtend(Register.EAX, nSizeFrom);
									if(!bSignedTo)
										CodeZeroExtend(Register.EAX, nSizeTo);
								}
								// zero extend
								else {
									CodeZeroExtend(Register.EAX, nSizeFrom);
								}
							} else {
								// sign mask
								if(bSignedTo)
									CodeSignExtend(Register.EAX, nSizeTo);
								// zero mask
								else
									CodeZeroExtend(Register.EAX, nSizeTo);
							}
							break;
						}
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
							// The low dword is taken as the value and converted as DINT or DWORD
							// to the 32-bit target.
							if(m_Adapter.IsSigned(tcFrom)) {
								CodeConvert(TypeClass.DINT, tcTo, false);
							} else {
								CodeConvert(TypeClass.DWORD, tcTo, false);
							}
							break;
						default:
							DebugAssert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.LWORD:
				case TypeClass.LINT:
				case TypeClass.ULINT:
				case TypeClass.LTIME:
					// Reals to 64-bit integers are reported as needing an external function;
					// nothing is emitted for them here.
					if(m_Adapter.IsReal(tcFrom)) {
						DebugAssert(false, "Conversion needs external function call");
					}
					if(!m_Adapter.IsLType(tcFrom)) {
						switch(tcFrom) {
							case TypeClass.LWORD:
							case TypeClass.LINT:
							case TypeClass.ULINT:
							case TypeClass.LTIME:
								break;
							// BOOL/BIT widen to 0 or 1 in EAX with a zero high dword in ECX.
							case TypeClass.BOOL:
							case TypeClass.BIT:
								// and eax,1
								CodeConstOp(Operator.AND, TypeClass.DWORD, Register.EAX, 0x0001, OperatorFlags.None);
								// and ecx,0
								CodeConstOp(Operator.AND, TypeClass.DWORD, Register.ECX, 0x0000, OperatorFlags.None);
								break;
							case TypeClass.BYTE:
							case TypeClass.WORD:
							case TypeClass.DWORD:
							case TypeClass.SINT:
							case TypeClass.INT:
							case TypeClass.DINT:
							case TypeClass.USINT:
							case TypeClass.UINT:
							case TypeClass.UDINT:
							case TypeClass.TIME:
							case TypeClass.DATE:
							case TypeClass.DATEANDTIME:
							case TypeClass.TIMEOFDAY:
							case TypeClass.REFERENCE:
							case TypeClass.ENUM:
								// implicit conversion is already exended
								if(m_CodeGen.bVersionGreaterEqualV35800 && !bImplicit && m_Adapter.GetTypeSize(tcFrom) < 4) {
									if(m_Adapter.IsSigned(tcFrom)) {
										CodeConvert(TypeClass.DINT, tcFrom, false);
									} else {
										CodeConvert(TypeClass.DWORD, tcFrom, false);
									}
								}
								// The high dword comes from the sign of EAX for signed sources
								// (cdq fills EDX, which is copied to ECX) and is zero otherwise;
								// e.g. DINT -5 becomes ECX 0xFFFFFFFF, EAX 0xFFFFFFFB.
								if(m_Adapter.IsSigned(tcFrom)) {
									// cdq
									UseReg(Register.EDX);
									Code(0x99);
									CodeMove(Register.ECX, Register.EDX);
									FreeReg(Register.EDX);
								} else {
									// xor ecx,ecx
									CodeClearRegister(Register.ECX);
								}
								break;
							default:
								DebugAssert(false, "Unsupported conversion!");
								break;
						}
					}
					break;
				case TypeClass.REAL:
				case TypeClass.LREAL:
					// Integer-to-real conversion requires the x87 and the
					// bVersionGreaterEqualV34400 flag.
					DebugAssert(FPU && m_CodeGen.bVersionGreaterEqualV34400, "Unsupported conversion!");
					switch(tcFrom) {
						case TypeClass.BOOL:
						case TypeClass.BIT:
						case TypeClass.BYTE:
						case TypeClass.WORD:
						case TypeClass.DWORD:
						case TypeClass.SINT:
						case TypeClass.INT:
						case TypeClass.DINT:
						case TypeClass.USINT:
						case TypeClass.UINT:
						case TypeClass.UDINT:
						case TypeClass.TIME:
						case TypeClass.DATE:
						case TypeClass.DATEANDTIME:
						case TypeClass.TIMEOFDAY:
						case TypeClass.REFERENCE:
						case TypeClass.ENUM:
							if(m_CodeGen.bVersionGreaterEqualV35300) {
								if(tcFrom == TypeClass.BOOL || tcFrom == TypeClass.BIT) {
									// and eax,1
									CodeConstOp(Operator.AND, TypeClass.DWORD, Register.EAX, 0x0001, OperatorFlags.None);
								}
							}

							// FPU: increment usage
							IncrementFPUEntries(1);

							// Signed values are loaded as 32-bit integers. Unsigned ones are
							// pushed with a zero high dword and loaded as 64-bit signed integers,
							// so values with the top bit set stay positive, e.g. 0x80000000
							// becomes 2147483648.0 rather than -2147483648.0.
							if(m_Adapter.IsSigned(tcFrom)) {
								// push eax
								CodePush(Register.EAX);

								// fild dword [esp]
								Code(0xdb, 0x04, (byte) 0x24);
								// wait
								Code(0x9b);

								// add esp, 4
								CodeClearStack(4, true);
							} else {
								// push 0x00000000
								Code(0x68, 0x00000000);
								// The raw push above bypasses CodePush, so it is counted here.
								RecordCodeGenStack(4);

								// push eax
								CodePush(Register.EAX);

								// fild qword [esp]
								Code(0xdf, 0x2c, (byte) 0x24);
								// wait
								Code(0x9b);
								// add esp,8
								CodeClearStack(8, true);
							}
							break;
						default:
							DebugAssert(false, "Unsupported conversion!");
							break;
					}
					break;
				default:
					DebugAssert(false, "Unsupported conversion!");
					break;
			}
		}
		/// <summary>
		/// Always uses a 32-bit immediate: 0x3d for EAX, 0x81 /7 for other registers.
		/// </summary>
		public void CodeCompareConst(Register byReg, int nImmediate)
		{
			if(byReg == Register.EAX) {
				// cmp eax, nImmediate
				Code(0x3d, nImmediate);
			} else {
				// cmp reg, nImmediate
				Code(0x81, (byte) (0xf8+(byte) byReg), nImmediate);
			}
		}
		/// <summary>
		/// Applies an operator with an immediate to byReg and returns the index of the instruction.
		/// ALU operators use the 3-byte 0x83 form with a sign-extended 8-bit immediate for
		/// -128..127, otherwise the short EAX form or 0x81 with 32 bits; e.g. and reg, 0x0f takes
		/// 0x83 while and reg, 0x100 takes 0x81. The reg field (/0 add, /1 or, /2 adc, /3 sbb, /4
		/// and, /5 sub, /6 xor, /7 cmp) is added to 0xc0 together with the register number.
		/// </summary>
		public int CodeConstOp(Operator op, TypeClass tc, Register byReg, int nImmediate, OperatorFlags Flags)
		{
			bool bEax=byReg == Register.EAX;
			int nIndex=-1;

			switch(op) {
				case Operator.OR:
				case Operator.OR_ELSE:
					// or reg, immediate  0-0x83
					// or reg, immediate 0x81
					if(nImmediate >= -128 && nImmediate <= 127) {
						// or byReg, nImmediate
						nIndex=Code(0x83, (byte) (0xc8+(byte) byReg), (byte) nImmediate);
					} else {
						// or eax,nImmediate
						if(bEax) {
							nIndex=Code(0x0d, nImmediate);
						} else {
							nIndex=Code(0x81, (byte) (0xc8+(byte) byReg), nImmediate);
						}
					}
					break;
				case Operator.AND:
				case Operator.AND_THEN:
					// and reg, immediate  0-0x83
					// and reg, immediate 0x81
					if(nImmediate >= -128 && nImmediate <= 127) {
						// and byReg, nImmediate
						nIndex=Code(0x83, (byte) (0xe0+(byte) byReg), (byte) nImmediate);
					} else {
						// and eax,nImmediate
						if(bEax) {
							nIndex=Code(0x25, nImmediate);
						} else {
							nIndex=Code(0x81, (byte) (0xe0+(byte) byReg), nImmediate);
						}
					}
					break;
				case Operator.XOR:
				case Operator.BOOL_XOR:
				// NOT is encoded as xor with the immediate, so the caller supplies the mask of
				// bits to flip; e.g. a mask of 0xFF flips the low 8 bits.
				case Operator.NOT:
					// xor reg, immediate  0-0x83
					// xor reg, immediate 0x81
					if(nImmediate >= -128 && nImmediate <= 127) {
						// xor byReg, nImmediate
						nIndex=Code(0x83, (byte) (0xf0+(byte) byReg), (byte) nImmediate);
					} else {
						// xor eax,nImmediate
						if(bEax) {
							nIndex=Code(0x35, nImmediate);
						} else {
							nIndex=Code(0x81, (byte) (0xf0+(byte) byReg), nImmediate);
						}
					}
					break;
				case Operator.MINUS:
				case Operator.MINUS_ADD:
					if((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow) {
						if(nImmediate >= -128 && nImmediate <= 127) {
							// sbb byReg, nImmediate
							nIndex=Code(0x83, (byte) (0xd8+(byte) byReg), (byte) nImmediate);
						} else {
							if(bEax) {
								nIndex=Code(0x1d, nImmediate);
							} else {
								nIndex=Code(0x81, (byte) (0xd8+(byte) byReg), nImmediate);
							}
						}
					} else {
						if(nImmediate >= -128 && nImmediate <= 127) {
							// sub byReg, nImmediate
							nIndex=Code(0x83, (byte) (0xe8+(byte) byReg), (byte) nImmediate);
						} else {
							if(bEax) {
								nIndex=Code(0x2d, nImmediate);
							} else {
								nIndex=Code(0x81, (byte) (0xe8+(byte) byReg), nImmediate);
							}
						}
					}
					break;
				case Operator.PLUS:
				case Operator.PLUS_ADD:
					if((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry) {
						if(nImmediate >= -128 && nImmediate <= 127) {
							// adc byReg, nImmediate
							nIndex=Code(0x83, (byte) (0xd0+(byte) byReg), (byte) nImmediate);
						} else {
							if(bEax) {
								nIndex=Code(0x15, nImmediate);
							} else {
								nIndex=Code(0x81, (byte) (0xd0+(byte) byReg), nImmediate);
							}
						}
					} else {
						if(nImmediate >= -128 && nImmediate <= 127) {
							// add byReg, nImmediate
							nIndex=Code(0x83, (byte) (0xc0+(byte) byReg), (byte) nImmediate);
						} else {
							if(bEax) {
								nIndex=Code(0x05, nImmediate);
							} else {
								nIndex=Code(0x81, (byte) (0xc0+(byte) byReg), nImmediate);
							}
						}
					}
					break;
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.LESS:
				case Operator.GREATER:
				case Operator.LESS_OR_EQ:
				case Operator.GREATER_OR_EQU:
				case Operator.EQUAL:
				case Operator.UNEQUAL:
					// BOOL and BIT compare only the low byte, with an 8-bit immediate (0x3c for
					// AL, 0x80 /7 otherwise).
					if(tc == TypeClass.BOOL || tc == TypeClass.BIT) {
						if(bEax) {
							nIndex=Code(0x3c, (byte) nImmediate);
						} else {
							nIndex=Code(0x80, (byte) (0xf8+(byte) byReg), (byte) nImmediate);
						}
					} else {
						if(nImmediate >= -128 && nImmediate <= 127) {
							// cmp byReg, nImmediate
							nIndex=Code(0x83, (byte) (0xf8+(byte) byReg), (byte) nImmediate);
						} else {
							if(bEax) {
								nIndex=Code(0x3d, nImmediate);
							} else {
								nIndex=Code(0x81, (byte) (0xf8+(byte) byReg), nImmediate);
							}
						}
					}
					break;
				case Operator.SHIFT_LEFT:
					// Shifting by one has its own opcode without an immediate.
					if(nImmediate == 1) {
						// shl byReg, 1
						nIndex=Code(0xd1, (byte) (0xe0+(byte) byReg));
					} else {
						// shl byReg, nImmediate
						nIndex=Code(0xc1, (byte) (0xe0+(byte) byReg), (byte) nImmediate);
					}
					// A left shift can move bits into the upper part of the register; for signed
					// types the result is re-extended from the type's width so the register keeps
					// a correct 32-bit value, e.g. INT 0x4000 shifted by 1 becomes 0xFFFF8000
					// (-32768).
					if(m_Adapter.IsSigned(tc))
						CodeSignExtend(byReg, m_Adapter.GetTypeSize(tc));
					break;
				case Operator.SHIFT_RIGHT:
					// Right shifts are arithmetic (sar) for signed types and logical (shr)
					// otherwise.
					if(m_Adapter.IsSigned(tc)) {
						if(nImmediate == 1) {
							// sar byReg, 1
							nIndex=Code(0xd1, (byte) (0xf8+(byte) byReg));
						} else {
							// sar byReg, nImmediate
							nIndex=Code(0xc1, (byte) (0xf8+(byte) byReg), (byte) nImmediate);
						}
					} else {
						if(nImmediate == 1) {
							// shr byReg, 1
							nIndex=Code(0xd1, (byte) (0xe8+(byte) byReg));
						} else {
							// shr byReg, nImmediate
							nIndex=Code(0xc1, (byte) (0xe8+(byte) byReg), (byte) nImmediate);
						}
					}
					break;
				case Operator.ROTATE_LEFT:
				{
					// Rotates act on the type's own width so bits wrap within the value instead of
					// leaving it: 1-byte types use the byte opcodes, 2-byte types the WORDPREFIX
					// form; reg field /0 gives rol here and /1 gives ror below.
					int nSize=m_Adapter.GetTypeSize(tc);
					bool bWord=false;
					if(nSize == 2)
						bWord=true;
					if(nImmediate == 1) {
						byte byOp=0xd1;
						if(nSize == 1)
							byOp=0xd0;	// byte op
						byte byReg1=(byte) (0xc0|(byte) byReg);
						if(bWord) {
							nIndex=Code(WORDPREFIX, byOp, byReg1);
						} else {
							nIndex=Code(byOp, byReg1);
						}
					} else {
						byte byOp=0xc1;
						if(nSize == 1)
							byOp=0xc0;	// byte op
						byte byReg1=(byte) (0xc0|(byte) byReg);
						if(bWord) {
							nIndex=Code(WORDPREFIX, byOp, byReg1, (byte) nImmediate);
						} else {
							nIndex=Code(byOp, byReg1, (byte) nImmediate);
						}
					}
					if(m_Adapter.IsSigned(tc))
						CodeSignExtend(byReg, nSize);
					break;
				}
				case Operator.ROTATE_RIGHT:
				{
					int nSize=m_Adapter.GetTypeSize(tc);
					bool bWord=false;
					if(nSize == 2)
						bWord=true;
					if(nImmediate == 1) {
						byte byOp=0xd1;
						if(nSize == 1)
							byOp=0xd0;	// byte op
						byte byReg1=(byte) (0xc8|(byte) byReg);
						if(bWord) {
							nIndex=Code(WORDPREFIX, byOp, byReg1);
						} else {
							nIndex=Code(byOp, byReg1);
						}
					} else {
						byte byOp=0xc1;
						if(nSize == 1)
							byOp=0xc0;	// byte op
						byte byReg1=(byte) (0xc8|(byte) byReg);
						if(bWord) {
							nIndex=Code(WORDPREFIX, byOp, byReg1, (byte) nImmediate);
						} else {
							nIndex=Code(byOp, byReg1, (byte) nImmediate);
						}
					}
					if(m_Adapter.IsSigned(tc))
						CodeSignExtend(byReg, nSize);
					break;
				}
				default:
					DebugAssert(false, "Operator not allowed");
					break;
			}
			// -1 when the operator is not supported.
			return(nIndex);
		}
		/// <summary>
		/// Operates on the top of the x87 stack: binary operations pop one operand and compares pop
		/// both, and the FPU depth is lowered to match. bReverse swaps the operand order for
		/// subtraction and division.
		/// </summary>
		public void CodeFPUOp(Operator op, bool bReverse) {
			switch(op) {
				case Operator.ABS:
					// fabs
					Code((byte) 0xd9, (byte) 0xe1);
					break;
				case Operator.COS:
					// fcos
					Code((byte) 0xd9, (byte) 0xff);
					break;
				case Operator.SIN:
					// fsin
					Code((byte) 0xd9, (byte) 0xfe);
					break;
				case Operator.SQRT:
					// fsqrt
					Code((byte) 0xd9, (byte) 0xfa);
					break;
				case Operator.MIN:
				case Operator.MAX:
				{
					// MIN/MAX: compare ST(0) with ST(1), copy the FPU flags to EFLAGS and skip the
					// 2-byte fxch when the top already holds the wanted value; ffree and fincstp
					// then discard the top, leaving the result. Which conditional jump is used
					// depends on bVersionGreaterEqualV35700.
					DecrementFPUEntries(1);
					// fcom st(1)
					Code((byte) 0xd8, (byte) 0xd1);
					// fstsw ax
					Code((byte) 0xdf, (byte) 0xe0);
					// sahf
					Code(0x9e);

					if(m_CodeGen.bVersionGreaterEqualV35700) {
						if(op == Operator.MIN) {
							// ja +2
							Code((byte) 0x77, (byte) 0x02);
						} else {
							// jbe +2
							Code((byte) 0x76, (byte) 0x02);
						}
					} else {
						if(op == Operator.MAX) {
							// jb +2
							Code((byte) 0x72, (byte) 0x02);
						} else {
							// jae +2
							Code((byte) 0x73, (byte) 0x02);
						}
					}
					// fxch st(1)
					Code((byte) 0xd9, (byte) 0xc9);
					// ffree st(0)
					Code((byte) 0xdd, (byte) 0xc0);
					// fincstp
					Code((byte) 0xd9, (byte) 0xf7);
					break;
				}
				case Operator.MINUS:
				case Operator.MINUS_ADD:
				{
					DecrementFPUEntries(1);
					// fsubrp	GT := right- left
					if(bReverse) {
						// GT := left - right (need for operator byte in reverse order)
						Code((byte) 0xde, (byte) 0xe1); 
					} else {
						// GT := right- left
						Code((byte) 0xde, (byte) 0xe9);
					}
					break;
				}
				case Operator.PLUS:
				case Operator.PLUS_ADD:
				{
					DecrementFPUEntries(1);
					// faddp		GT := right + left
					Code((byte) 0xde, (byte) 0xc1);
					break;
				}
				case Operator.DIV:
				case Operator.DIV_DIV:
				{
					DecrementFPUEntries(1);
					// fdivrp		GT := right / left
					if(bReverse) {
						// GT := left / right (need for operator byte in reverse order)
						Code((byte) 0xde, (byte) 0xf1);
					} else {
						// GT := right / left
						Code((byte) 0xde, (byte) 0xf9);
					}
					break;
				}
				case Operator.MUL:
				case Operator.MUL_MUL:
				{
					DecrementFPUEntries(1);
					// fmulp		GT := right * left
					Code((byte) 0xde, (byte) 0xc9);
					break;
				}
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.LESS:
				case Operator.GREATER:
				case Operator.LESS_OR_EQ:
				case Operator.GREATER_OR_EQU:
				case Operator.EQUAL:
				case Operator.UNEQUAL:
				{
					// Both operands are popped and the result exists only in the flags, so the
					// depth drops by 2; fstsw ax overwrites AX. For equality under
					// bVersionGreaterEqualV35700, fucompp is used, which does not signal an
					// invalid operation for quiet NaN operands. After sahf the x87 condition bits
					// sit in CF, PF and ZF, which unsigned-style conditions test.
					DecrementFPUEntries(2);
					// GT=rightreal
					// LT=leftreal
					if((op == Operator.EQ || op == Operator.NE || op == Operator.EQUAL || op == Operator.UNEQUAL) &&
						m_CodeGen.bVersionGreaterEqualV35700) {
						// fucompp
						Code((byte) 0xda, (byte) 0xe9);
					} else {
						// fcompp		compare GT to LT
						Code((byte) 0xde, (byte) 0xd9);
					}

					// fstsw		ax
					Code((byte) 0xdf, (byte) 0xe0);
					// sahf			transfer ST(0) register content to EFLAGS
					Code(0x9e); // Pentium Pro
					break;
				}
				default:
					DebugAssert(false, "Unsupported real operation");
					break;
			}
		}
		/// <summary>
		/// 8-bit register-to-register logic (0x22 and, 0x0a or, 0x32 xor) with the destination in
		/// reg and the source in r/m; NOT uses 0xf6 /2 on byRegSource only.
		/// </summary>
		public void CodeByteOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource) {
			byte byMod=(byte) ((byte) byRegDest<<3);
			
			switch(op) {
				case Operator.AND:
				case Operator.AND_THEN:
					// and byRegDest, byRegSource
					Code(0x22, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.OR:
				case Operator.OR_ELSE:
					// or byRegDest, byRegSource
					Code(0x0a, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.XOR:
				case Operator.BOOL_XOR:
					// xor byRegDest, byRegSource
					Code(0x32, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.NOT:
					// not byReg
					Code(0xf6, (byte) (0xd0+(byte) byRegSource));
					break;
				default:
					DebugAssert(false, "Byte operator not implemented");
					break;
			}
		}
		
		/// <summary>
		/// rdtsc delivers the counter in EDX:EAX; copying EDX to ECX gives the ECX:EAX 64-bit form.
		/// Always returns true.
		/// </summary>
		public bool CodeGetLTick() {
			// rdtsc
			UseReg(Register.EDX);
			Code(0x0f, (byte) 0x31);
			CodeMove(Register.ECX, Register.EDX);
			FreeReg(Register.EDX);
			return(true);
		}

		public void CodeMemoryBarrier() {
			// mfence
			Code(0x0f, 0xae, (byte) 0xf0);		// SSE2
		}

		/// <summary>
		/// Adds the register to the memory at [EDX] atomically; xadd leaves the old memory value in
		/// the register, so EAX/AX/AL holds the previous contents afterwards. ModRM 0x02 fixes EAX
		/// as register and [EDX] as address.
		/// </summary>
		public void CodeXAdd(TypeClass tc) {
			// lock xadd [Reg], others
			switch(m_Adapter.GetTypeSize(tc)) {
				case 1:
					// lock xadd BYTE [edx], al
					Code(0xf0, 0x0f, 0xc0, (byte) 0x02);
					break;
				case 2:
					// lock xadd WORD [edx], ax
					Code(0xf0, WORDPREFIX, 0x0f, 0xc1, 0x02);
					break;
				case 4:
					// lock xadd DWORD [edx], eax
					Code(0xf0, 0x0f, 0xc1, (byte) 0x02);
					break;
				default:
					DebugAssert(false, "Invalide typesize for __XAdd operator");
					break;
			}
		}

		/// <summary>
		/// Register-to-register integer operation with the result in byRegDest; MUL, DIV and MOD
		/// need EAX as destination because they use the one-operand forms that work on EDX:EAX.
		/// </summary>
		public void CodeIntOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource)
		{
			byte byMod=(byte) ((byte) byRegDest<<3);
			bool bSigned=m_Adapter.IsSigned(tc);
			
			switch(op) {
				case Operator.PLUS:
				case Operator.PLUS_ADD:
				// add byRegDest, byRegSource
					Code(0x03, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.MINUS:
				case Operator.MINUS_ADD:
					// sub byRegDest, byRegSource
					Code(0x2b, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.MUL:
				case Operator.MUL_MUL:
					// One-operand mul/imul computes EDX:EAX = EAX * source, so EDX receives the
					// high half.
					DebugAssert(byRegDest==Register.EAX, "Operator only allowed on EAX");
					// imul byRegDest, byRegSource
					if(bSigned) {
						Code(0xf7, (byte) (0xe8+(byte) byRegSource));
					} else {
						Code(0xf7, (byte) (0xe0+(byte) byRegSource));
					}
					break;
				case Operator.DIV:
				case Operator.MOD:
				case Operator.DIV_DIV:
				{
					// The MOD guard below tests ECX: if it is zero, EAX is cleared and ECX set to
					// 1, so the division gives remainder 0; jnz +7 skips the 2-byte xor and the
					// 5-byte mov.
					DebugAssert(byRegDest==Register.EAX, "Operator only allowed on EAX");

					// check, on ignore
					if(op == Operator.MOD) {
						// or ecx,ecx
						Code(0x0b, (byte) 0xc9);
						// jnz +7
						Code(0x75, (byte) 0x07);
						// clear eax
						CodeClearRegister(Register.EAX);
						// mov ecx,1
						Code(0xb9, 0x01);
					}

					// cdq or xor fills EDX as the high half of the dividend, so EDX is reserved,
					// and saved if in use, around the division; idiv/div leave the quotient in EAX
					// and the remainder in EDX.
					UseReg(Register.EDX);
					if(bSigned) {
						// cdq edx = sign extended value of eax
						Code(0x99);
						// idiv byRegSource
						Code(0xf7, (byte) (0xf8+(byte) byRegSource));
					} else {
						// mov edx,0
						Code(0x33, (byte) 0xd2);
						// udiv byRegSource
						Code(0xf7, (byte) (0xf0+(byte) byRegSource));				
					}
					
					// op was MOD so remainder is placed in EAX
					if(op == Operator.MOD) {
						CodeExchange(Register.EAX, Register.EDX);
					}

					FreeReg(Register.EDX);
					break;
				}
				case Operator.MIN:
				case Operator.MAX:
					// For strings the registers hold addresses; the flags come from
					// CodeStringCompare and MIN/MAX then copy the pointer.
					if(tc == TypeClass.STRING || tc == TypeClass.WSTRING) {
						CodeStringCompare(byRegDest, byRegSource, tc);
					} else {
						CodeCompareRegs(byRegDest, byRegSource, tc);
					}

					// The 2-byte jump skips the 2-byte mov when byRegDest already holds the wanted
					// value; e.g. signed MIN of 3 and 7 keeps 3, while MIN of 9 and 7 copies 7.
					if(bSigned) {
						if(op == Operator.MIN)
							Code(0x7c, (byte) 0x02);		//jl
						else
							Code(0x7d, (byte) 0x02);		//jge
					} else {
						if(op == Operator.MIN)
							Code(0x72, (byte) 0x02);		//jb
						else
							Code(0x73, (byte) 0x02);		//jae
					}
					CodeMove(byRegDest, byRegSource);
					break;
				case Operator.AND:
				case Operator.AND_THEN:
					// and byRegDest, byRegSource
					Code(0x23, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.OR:
				case Operator.OR_ELSE:
					// or byRegDest, byRegSource
					Code(0x0b, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.XOR:
				case Operator.BOOL_XOR:
					// xor byRegDest, byRegSource
					Code(0x33, (byte) (0xc0+(byte) byMod+(byte) byRegSource));
					break;
				case Operator.NOT:
					// not byReg
					Code(0xf7, (byte) (0xd0+(byte) byRegSource));
					break;
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.LESS:
				case Operator.GREATER:
				case Operator.LESS_OR_EQ:
				case Operator.GREATER_OR_EQU:
				case Operator.EQUAL:
				case Operator.UNEQUAL:
					if(tc == TypeClass.STRING || tc == TypeClass.WSTRING) {
						CodeStringCompare(byRegDest, byRegSource, tc);
					} else {
						CodeCompareRegs(byRegDest, byRegSource, tc);
					}
					break;
				// Works on byRegSource in place: compare with 0 and skip the 2-byte neg when the
				// value is not negative.
				case Operator.ABS:
					// cmp reg,0
					CodeCompareConst(byRegSource, 0);
					// jge +2
					Code(0x7d, (byte) 0x02);
					// neg reg
					CodeNegateRegister(byRegSource);
					break;
				// The shift count is taken from CL, so ECX must hold it.
				case Operator.SHIFT_RIGHT:
					if(m_Adapter.IsSigned(tc)) {
						// sar byRegDest, CL
						Code((byte) 0xd3, (byte) (0xf8+(byte) byRegDest));
					} else {
						// shr byRegDest, CL
						Code((byte) 0xd3, (byte) (0xe8+(byte) byRegDest));
					}
					break;
				// shl modre,cl = SAL
				case Operator.SHIFT_LEFT:
					// shl byRegDest, CL
					Code((byte) 0xd3, (byte) (0xe0+(byte) byRegDest));
					if(m_Adapter.IsSigned(tc))
						CodeSignExtend(byRegDest, m_Adapter.GetTypeSize(tc));
					break;
				// rol/ror modre,cl
				case Operator.ROTATE_LEFT:
				case Operator.ROTATE_RIGHT:
				{
					DebugAssert(byRegSource == Register.ECX, "Only ECX allowed!");

					TypeClass classShift=tc;
					int nSize=m_Adapter.GetTypeSize(classShift);
					bool bWord=false;
					if(nSize == 2)
						bWord=true;
					byte byOp=0xd3;
					if(nSize == 1)
						byOp=0xd2;	// byte op

					if(op == Operator.ROTATE_LEFT) {
						byte byReg1=(byte) (0xc0|(byte) byRegDest);
						if(bWord) {
							Code(WORDPREFIX, byOp, byReg1);
						} else {
							Code(byOp, byReg1);
						}
					} else if(op == Operator.ROTATE_RIGHT) {
						byte byReg1=(byte) (0xc8|(byte) byRegDest);
						if(bWord) {
							Code(WORDPREFIX, byOp, byReg1);
						} else {
							Code(byOp, byReg1);
						}
					} else {
						DebugAssert(false, "Wrong shift operation!");
						return;
					}
					if(m_Adapter.IsSigned(classShift))
						CodeSignExtend(byRegDest, nSize);
					break;
				}
				default:
					DebugAssert(false, "Operator not defined");
					break;
			}
		}
		/// <summary>
		/// Combines byRegDest with an operand at a relocated absolute address. For reals, the x87
		/// memory forms (0xd8 dword, 0xdc qword) use the reg field as operation selector, so
		/// byRegDest is replaced by the register whose number is that field: EAX fadd (/0), ECX
		/// fmul (/1), EBX fcomp (/3), ESP fsub (/4), EBP fsubr (/5), ESI fdiv (/6), EDI fdivr (/7).
		/// </summary>
		public void CodeRegMemOp(Operator op, TypeClass tc, Register byRegDest, int iArea, int nOffset, OperatorFlags Flags)
		{
			DebugAssert(m_Adapter.GetTypeSize(tc) >= 4, "Invalid operand size");

			m_ms.SetLength(0);

			// iOp counts the single opcode byte; CodeModRegRm adds the ModRM byte, so the
			// relocation offset is 2.
			int iOp=1;
			bool bPop=false;
			switch(op) {
				case Operator.PLUS:
				case Operator.PLUS_ADD:
					if(tc==TypeClass.REAL) {
						// fadd dword [nOffset]
						m_bw.Write((byte) 0xd8);
						byRegDest=Register.EAX;
					} else if(tc==TypeClass.LREAL) {
						// fadd qword [nOffset]
						m_bw.Write((byte) 0xdc);
						byRegDest=Register.EAX;
					} else if((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry) {
						// adc reg, [nOffset]
						m_bw.Write((byte) 0x13);
					} else {
						// add reg, [nOffset]
						m_bw.Write((byte) 0x03);
					}
					break;
				case Operator.MINUS:
				case Operator.MINUS_ADD:
					if(tc==TypeClass.REAL) {
						// fsub/fsubr dword [nOffset]
						m_bw.Write((byte) 0xd8);
						if((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse) {
							byRegDest=Register.EBP;
						} else {
							byRegDest=Register.ESP;
						}
					} else if(tc==TypeClass.LREAL) {
						// fsub/fsubr qword [nOffset]
						m_bw.Write((byte) 0xdc);
						if((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse) {
							byRegDest=Register.EBP;
						} else {
							byRegDest=Register.ESP;
						}
					} else if((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow) {
						// sbb reg, [nOffset]
						m_bw.Write((byte) 0x1b);
					} else {
						// sub reg, [nOffset]
						m_bw.Write((byte) 0x2b);
					}
					break;
				case Operator.MUL:
				case Operator.MUL_MUL:
					DebugAssert(IsRealWithFPU(tc), "Operator only supported for (L)REAL's");

					if(tc==TypeClass.REAL) {
						// fmul dword [nOffset]
						m_bw.Write((byte) 0xd8);
						byRegDest=Register.ECX;
					} else {
						// fmul qword [nOffset]
						m_bw.Write((byte) 0xdc);
						byRegDest=Register.ECX;
					}
					break;
				case Operator.DIV:
				case Operator.DIV_DIV:
					DebugAssert(IsRealWithFPU(tc), "Operator only supported for (L)REAL's");

					if(tc==TypeClass.REAL) {
						// fdiv/fdivr dword [nOffset]
						m_bw.Write((byte) 0xd8);
						if((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse) {
							byRegDest=Register.EDI;
						} else {
							byRegDest=Register.ESI;
						}
					} else if(tc==TypeClass.LREAL) {
						// fdiv/fdivr qword [nOffset]
						m_bw.Write((byte) 0xdc);
						if((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse) {
							byRegDest=Register.EDI;
						} else {
							byRegDest=Register.ESI;
						}
					}
					break;
				case Operator.AND:
				case Operator.AND_THEN:
					DebugAssert(!m_Adapter.IsReal(tc), "Operator AND not supported for (L)REAL");
					// and reg, [nOffset]
					m_bw.Write((byte) 0x23);
					break;
				case Operator.OR:
				case Operator.OR_ELSE:
					DebugAssert(!m_Adapter.IsReal(tc), "Operator OR not supported for (L)REAL");
					// or reg, [nOffset]
					m_bw.Write((byte) 0x0b);
					break;
				case Operator.XOR:
				case Operator.BOOL_XOR:
					DebugAssert(!m_Adapter.IsReal(tc), "Operator XOR not supported for (L)REAL");
					// xor reg, [nOffset]
					m_bw.Write((byte) 0x33);
					break;
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.LESS:
				case Operator.GREATER:
				case Operator.LESS_OR_EQ:
				case Operator.GREATER_OR_EQU:
				case Operator.EQUAL:
				case Operator.UNEQUAL:
					if(tc==TypeClass.REAL) {
						DebugAssert(!m_CodeGen.bVersionGreaterEqualV35700, "Invalid operation");
						// fcomp dword [nOffset]
						m_bw.Write((byte) 0xd8);
						byRegDest=Register.EBX;
						DecrementFPUEntries(1);
						// fcomp pops one value, and its result is moved into EFLAGS right after
						// the instruction with fstsw ax and sahf.
						bPop=true;
					} else if(tc==TypeClass.LREAL) {
						DebugAssert(!m_CodeGen.bVersionGreaterEqualV35700, "Invalid operation");
						// fcomp qword [nOffset]
						m_bw.Write((byte) 0xdc);
						byRegDest=Register.EBX;
						DecrementFPUEntries(1);
						bPop=true;
					} else {
						// cmp reg, [nOffset]
						m_bw.Write((byte) 0x3b);
					}
					break;
				default:
					DebugAssert(false, "Invalid operand");
					break;
			}
			iOp+=CodeModRegRm((byte) byRegDest, Register.NONE, Register.NONE, -1, nOffset, true, m_bw);
			m_bw.Flush();
			m_ms.Flush();
			int nIndex=Code(m_ms.ToArray());
			AddRelocation(nIndex, iArea, iOp);
			if(bPop) {
				// fstsw ax
				Code(0xdf, (byte) 0xe0);
				// sahf
				Code(0x9e);
			}
		}
		/// <summary>
		/// Register-based variant for 32-bit operands only, using [byRegBase + nOffset] without
		/// relocation; operators outside the listed integer ones raise an internal error and emit
		/// nothing.
		/// </summary>
		public void CodeRegMemOp(Operator op, TypeClass tc, Register byRegDest, Register byRegBase, int nOffset, OperatorFlags Flags)
		{
			DebugAssert(m_Adapter.GetTypeSize(tc) == 4, "Invalid operand size");

			if(op == Operator.PLUS || op == Operator.MINUS || 
				op == Operator.PLUS_ADD || op == Operator.MINUS_ADD || 
				op == Operator.AND || op == Operator.AND_THEN ||
				op == Operator.OR || op == Operator.OR_ELSE ||
				op == Operator.XOR || op == Operator.BOOL_XOR ||
				op == Operator.EQ || op == Operator.NE || op == Operator.GE || 
				op == Operator.GT || op == Operator.LE || op == Operator.LT ||
				op == Operator.LESS || op == Operator.GREATER || op == Operator.LESS_OR_EQ ||
				op == Operator.GREATER_OR_EQU || op == Operator.EQUAL || op == Operator.UNEQUAL) {

				m_ms.SetLength(0);
				switch(op) {
					case Operator.PLUS:
					case Operator.PLUS_ADD:
						if((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry) {
							// adc reg, [nOffset]
							m_bw.Write((byte) 0x13);
						} else {
							// add reg, [nOffset]
							m_bw.Write((byte) 0x03);
						}
						break;
					case Operator.MINUS:
					case Operator.MINUS_ADD:
						if((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow) {
							// sbb reg, [nOffset]
							m_bw.Write((byte) 0x1b);
						} else {
							// sub reg, [nOffset]
							m_bw.Write((byte) 0x2b);
						}
						break;
					case Operator.AND:
					case Operator.AND_THEN:
						// and reg, [nOffset]
						m_bw.Write((byte) 0x23);
						break;
					case Operator.OR:
					case Operator.OR_ELSE:
						// or reg, [nOffset]
						m_bw.Write((byte) 0x0b);
						break;
					case Operator.XOR:
					case Operator.BOOL_XOR:
						// xor reg, [nOffset]
						m_bw.Write((byte) 0x33);
						break;
					case Operator.EQ:
					case Operator.NE:
					case Operator.GE:
					case Operator.GT:
					case Operator.LE:
					case Operator.LT:
					case Operator.LESS:
					case Operator.GREATER:
					case Operator.LESS_OR_EQ:
					case Operator.GREATER_OR_EQU:
					case Operator.EQUAL:
					case Operator.UNEQUAL:
						// cmp reg, [nOffset]
						m_bw.Write((byte) 0x3b);
						break;
				}
				CodeModRegRm((byte) byRegDest, byRegBase, Register.NONE, -1, nOffset, false, m_bw);
				m_bw.Flush();
				m_ms.Flush();
				Code(m_ms.ToArray());
			} else {
				DebugAssert(false, "Invalid operand");
			}
		}
		/// <summary>
		/// Takes the address of a flag word in EAX and returns in EAX the previous value of its bit
		/// 0 while setting it atomically: lock bts sets the bit and leaves its old value in CF, and
		/// adc eax, 0 on the cleared EAX turns CF into 0 or 1.
		/// </summary>
		public void CodeTestAndSet() {
			UseReg(Register.ESI);
			CodeMove(Register.ESI, Register.EAX);
			CodeClearRegister(Register.EAX);

			// lock bts word [esi], 0x0000
			Code(0xf0, WORDPREFIX, 0x0f, 0xba, 0x2e, 0x00);
			// adc eax
			Code(0x83, 0xd0, (byte) 0x00);

			FreeReg(Register.ESI);
		}
		/// <summary>
		/// Copies uiSize bytes from [ESI] to [EDI] with string moves, which advance both registers.
		/// For STRING and WSTRING the terminator is not copied but written afterwards as 1 or 2
		/// zero bytes.
		/// </summary>
		public void CodeMemcopy(Register byRegDest, Register byRegSource, uint uiSize, TypeClass tc) {
			DebugAssert(byRegDest == Register.EDI && byRegSource == Register.ESI, "CodeMemcopy");
			if(tc==TypeClass.STRING) {
				uiSize-=1;
			}
			if(tc==TypeClass.WSTRING) {
				uiSize-=2;
			}

			// Byte-wise rep movsb is used when MemcopyBytewise is set, or when
			// bVersionGreaterEqualV35910 is set without bVersionGreaterEqualV35960.
			if(m_CodeGen.bVersionGreaterEqualV35910 && !m_CodeGen.bVersionGreaterEqualV35960 || m_CodeGen.MemcopyBytewise) {
				// contains bug 'rep movsd'
				
				// push ecx
				UseReg(Register.ECX);
				CodeLoadConstant(uiSize, Register.ECX);
				// rep movsb
				Code(0xf3, (byte) 0xa4);
				FreeReg(Register.ECX);
			} else {
				// Sizes above 7 copy whole dwords with rep movsd and keep size % 4 for the tail;
				// smaller sizes use at most one movsd. E.g. 11 bytes: rep movsd with ECX 2, then
				// movsw and movsb for the remaining 3; 6 bytes: movsd and movsw.
				if(uiSize > 7) {
					uint uiSizeDw=uiSize/4;
					uiSize%=4;

					// push ecx
					UseReg(Register.ECX);
					CodeLoadConstant(uiSizeDw, Register.ECX);
					// rep movsd
					Code(0xf3, (byte) 0xa5);
					// pop ecx
					FreeReg(Register.ECX);
				}

				if(uiSize >= 4) {
					// movsd
					Code(0xa5);
					uiSize-=4;
				}
				if(uiSize >= 2) {
					// movsw
					Code(WORDPREFIX, (byte) 0xa5);
					uiSize-=2;
				}
				if(uiSize > 0) {
					// movsb
					Code(0xa4);
				}
			}

			// EDI now points just past the copied bytes, where the terminator goes.
			if(tc==TypeClass.STRING) {
				// mov [edi],0
				Code(0xc6, 0x07, (byte) 0x00);
			}
			if(tc==TypeClass.WSTRING) {
				// mov [edi],0
				Code(WORDPREFIX, 0xc7, 0x07, 0x00, 0x00);
			}
		}

		/// <summary>
		/// Compares two zero-terminated strings whose addresses are in byDest and bySource and
		/// leaves the result only in the flags, from the first differing character or from the
		/// terminator test (ZF set) when they are equal. Operands are moved into EDI/ESI when
		/// needed, reserving those registers, and EAX is saved because AL/AX holds each character.
		/// </summary>
		public void CodeStringCompare(Register byDest, Register bySource, TypeClass tc) {
			if(byDest != Register.EDI) {
				DebugAssert(bySource != Register.EDI, "Stringcompare register mismatch");
				UseReg(Register.EDI);
				CodeMove(Register.EDI, byDest);
			}
			if(bySource != Register.ESI) {
				DebugAssert(byDest != Register.ESI, "Stringcompare register mismatch");
				UseReg(Register.ESI);
				CodeMove(Register.ESI, bySource);
			}
			CodePush(Register.EAX);
			switch(tc) {
				case TypeClass.STRING:
					// .loop
					Code(0x8a, (byte) 0x07);		// mov nReg1, byte [edi]
					Code(0x3a, (byte) 0x06);		// cmp nReg1, byte [esi]
					Code(0x75, (byte) 0x06);		// jne .end
					CodeIncrementReg(Register.EDI);	// inc edi
					CodeIncrementReg(Register.ESI);	// inc esi
					Code(0x0a, (byte) 0xc0);		// or byReg, byReg
					Code(0x75, (byte) 0xf4);		// jne .loop
					break;
				case TypeClass.WSTRING:
					// .loop
					Code(WORDPREFIX, 0x8b, (byte) 0x07);	// mov nReg1, word [edi]
					Code(WORDPREFIX, 0x3b, (byte) 0x06);	// cmp nReg1, word [esi]
					Code(0x75, (byte) 0x09);	// jne .end
					CodeIncrementReg(Register.EDI);	// inc edi
					CodeIncrementReg(Register.EDI);	// inc edi
					CodeIncrementReg(Register.ESI);	// inc esi
					CodeIncrementReg(Register.ESI);	// inc esi
					Code(WORDPREFIX, 0x0b, (byte) 0xc0);	// or byReg, byReg
					Code(0x75, (byte) 0xef);	// jne .loop
					break;
				default:
					DebugAssert(false, "Stringcompare (unknown type)");
					break;
			}
			// .end
			CodePop(Register.EAX);
			// The pop of EAX and the pops emitted by FreeReg leave the loop's flags intact for the
			// caller's jump or setcc.
			if(bySource != Register.ESI) {
				FreeReg(Register.ESI);
			}
			if(byDest != Register.EDI) {
				FreeReg(Register.EDI);
			}
		}
		/// <summary>
		/// movzx of the low 8 or 16 bits of the same register; size 4 emits nothing and other sizes
		/// raise an internal error. With byte operands, register numbers 4 to 7 name AH, CH, DH and
		/// BH.
		/// </summary>
		public void CodeZeroExtend(Register byReg, int nSize)
		{
			switch(nSize) {
				case 1:
				{
					// zero extend 1 byte to 4 byte signed value in eax
					byte byMod=(byte) ((byte) byReg<<3);
					Code(0x0f, 0xb6, (byte) (0xc0|byMod|(byte) byReg));
					break;
				}
				case 2:
				{
					// zero extend 2 byte to 4 byte signed value in eax
					byte byMod=(byte) ((byte) byReg<<3);
					Code(0x0f, 0xb7, (byte) (0xc0|byMod|(byte) byReg));
					break;
				}
				case 4:
					// nothing to do
					break;
				default:
					DebugAssert(false, "Code386: CodeZeroExtend");
					break;
			}
		}
		/// <summary>
		/// movsx counterpart of CodeZeroExtend; size 0 is treated like 1.
		/// </summary>
		public void CodeSignExtend(Register byReg, int nSize) {
			switch(nSize) {
				case 0:
				case 1:
				{
					// sign extend 1 byte to 4 byte signed value in eax
					byte byMod=(byte) ((byte) byReg<<3);
					Code(0x0f, 0xbe, (byte) (0xc0|byMod|(byte) byReg));
					break;
				}
				case 2:
				{
					// sign extend 2 byte to 4 byte signed value in eax
					byte byMod=(byte) ((byte) byReg<<3);
					Code(0x0f, 0xbf, (byte) (0xc0|byMod|(byte) byReg));
					break;
				}
				case 4:
					// nothing to do
					break;
				default:
					DebugAssert(false, "Code386: CodeSignExtend");
					break;
			}
		}
		public void CodeExtendRegister(TypeClass tc, Register Reg)
		{
			// does nothing for DINT/LINT
			if(m_Adapter.IsSigned(tc)) {
				CodeSignExtend(Reg, m_Adapter.GetTypeSize(tc));
			} else {
				CodeZeroExtend(Reg, m_Adapter.GetTypeSize(tc));
			}
		}

		/// <summary>
		/// One-byte inc r32 (0x40+reg); it changes every arithmetic flag except CF.
		/// </summary>
		private void CodeIncrementReg(Register byReg) {
			Code((byte) ((byte) 0x40+(byte) byReg));
		}

		/////////////////////////////////////////////////////////////////////
		// shared high level code generators
		/////////////////////////////////////////////////////////////////////
		internal Condition TranslateCondition(Operator op, bool bSigned) {
			// Maps comparison operators to Condition values; signedness picks the signed or
			// unsigned variant of the ordering operators, and any other operator yields VOID after
			// an internal error.
			Condition cond=Condition.VOID;
			switch(op) {
				case Operator.EQUAL:
				case Operator.EQ:
					cond=Condition.EQ;
					break;
				case Operator.UNEQUAL:
				case Operator.NE:
					cond=Condition.NE;
					break;
				case Operator.LESS:
				case Operator.LT:
					if(bSigned) {
						cond=Condition.LT_SIGNED;
					} else {
						cond=Condition.LT_UNSIGNED;
					}
					break;
				case Operator.LESS_OR_EQ:
				case Operator.LE:
					if(bSigned) {
						cond=Condition.LE_SIGNED;
					} else {
						cond=Condition.LE_UNSIGNED;
					}
					break;
				case Operator.GREATER:
				case Operator.GT:
					if(bSigned) {
						cond=Condition.GT_SIGNED;
					} else {
						cond=Condition.GT_UNSIGNED;
					}
					break;
				case Operator.GREATER_OR_EQU:
				case Operator.GE:
					if(bSigned) {
						cond=Condition.GE_SIGNED;
					} else {
						cond=Condition.GE_UNSIGNED;
					}
					break;
				default:
					DebugAssert(false, "Illegal bool operator");
					break;
			}
			return(cond);
		}

		/// <summary>
		/// cmp byReg1, byReg2, setting flags for byReg1 minus byReg2; BOOL and BIT compare only the
		/// 8-bit registers.
		/// </summary>
		internal void CodeCompareRegs(Register byReg1, Register byReg2, TypeClass tc) {
			byte byOp=(byte) ((byte) byReg1<<3);
			if(tc == TypeClass.BOOL || tc == TypeClass.BIT) {
				Code(0x3a, (byte) (0xc0+byOp+(byte) byReg2));
			} else {
				Code(0x3b, (byte) (0xc0+byOp+(byte) byReg2));
			}
		}
		/// <summary>
		/// 8-bit AND/OR of two registers, used to combine setcc results held in byte registers.
		/// </summary>
		internal void Code8BitOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource) {
			byte byOp=(byte) ((byte) byRegDest<<3);
			switch(op) {
				case Operator.AND:
				case Operator.AND_THEN:
					// and byRegDest, byRegSource
					Code(0x22, (byte) (0xc0|byOp|(byte) byRegSource));
					break;
				case Operator.OR:
				case Operator.OR_ELSE:
					// or byRegDest, byRegSource
					Code(0x0a, (byte) (0xc0|byOp|(byte) byRegSource));
					break;
				default:
					DebugAssert(false, "8 bit operator not defined");
					break;
			}
		}
		/// <summary>
		/// Jumps to stLabel when the selector compared by op with the case value holds. For 32-bit
		/// types the selector is in EAX and the value in ESI; for 64-bit types they are ECX:EAX and
		/// EDI:ESI, and the outcome is built as 0 or 1 in DL and tested with CodeJump(TRUE).
		/// </summary>
		internal void CodeCaseLabel(Operator op, TypeClass tc, string stLabel) {
			bool bSigned=m_Adapter.IsSigned(tc);
			if(!m_Adapter.IsLType(tc)) {
				// cmp esi, eax
				CodeCompareRegs(Register.EAX, Register.ESI, tc);

				// jc ELSE
				CodeJump(TranslateCondition(op, bSigned), stLabel);
			} else {
				switch(op) {
					case Operator.EQ:
					case Operator.NE:
					case Operator.EQUAL:
					case Operator.UNEQUAL:
					{
						Condition cond=Condition.EQ;
						if(op==Operator.NE || op==Operator.UNEQUAL)
							cond=Condition.NE;

						// eax - value
						CodeIntOp(op, TypeClass.DWORD, Register.ESI, Register.EAX);
						CodeSetcc(cond, Register.EDX);

						// ecx - value
						CodeIntOp(op, TypeClass.DWORD, Register.EDI, Register.ECX);
						// Passing ESI to setcc writes byte register 6, which is DH, so the AND
						// (EQ) or OR (NE) that follows combines DL and DH into DL, and the jump
						// tests bit 0 of EDX.
						CodeSetcc(cond, Register.ESI);

						// value = value1 AND value2
						if(cond == Condition.EQ) {
							Code8BitOp(Operator.AND, TypeClass.DWORD, Register.EDX, Register.ESI);
						} else {
							Code8BitOp(Operator.OR, TypeClass.DWORD, Register.EDX, Register.ESI);
						}
						break;
					}
					case Operator.LE:
					case Operator.LT:
					case Operator.GT:
					case Operator.GE:
					case Operator.LESS:
					case Operator.LESS_OR_EQ:
					case Operator.GREATER:
					case Operator.GREATER_OR_EQU:
					{
						TypeClass tc32=TypeClass.DWORD;
						if(bSigned) {
							tc32=TypeClass.DINT;
						}

						Condition condLHigh=TranslateCondition(op, bSigned);
						Condition condLLow=TranslateCondition(op, false);

						string stEnd=m_Adapter.MakeUniqueLabel("__LCompare2End__");

						// left cmp left
						CodeIntOp(op, tc32, Register.ECX, Register.EDI);
						CodeSetcc(condLHigh, Register.EDX);
						CodeJump(Condition.NE, stEnd);

						// switch right
						CodeIntOp(op, TypeClass.DWORD, Register.EAX, Register.ESI);
						CodeSetcc(condLLow, Register.EDX);

						DefineLabel(stEnd);
						break;
					}
					default:
						DebugAssert(false, "Operator not defined");
						break;
				}


				// if true jmp
				CodeJump(Condition.TRUE, stLabel, Register.EDX);
			}
		}

		/// <summary>
		/// Same scheme with the case value given as a constant: its low dword m_int0 is compared
		/// with EAX and its high dword m_int1 with ECX.
		/// </summary>
		internal void CodeCaseLabel(Operator op, TypeClass tc, Int64Union union, string stLabel) {
			bool bSigned=m_Adapter.IsSigned(tc);
			if(!m_Adapter.IsLType(tc)) {
				// cmp esi, union.m_low
				CodeConstOp(op, tc, Register.EAX, union.m_int0, OperatorFlags.None);

				// j?? ELSE
				CodeJump(TranslateCondition(op, bSigned), stLabel);
			} else {
				switch(op) {
					case Operator.EQ:
					case Operator.NE:
					case Operator.EQUAL:
					case Operator.UNEQUAL:
					{
						Condition cond=Condition.EQ;
						if(op == Operator.NE || op == Operator.UNEQUAL)
							cond=Condition.NE;

						// eax - value1 & value2
						CodeConstOp(op, TypeClass.DWORD, Register.EAX, union.m_int0, OperatorFlags.None);
						CodeSetcc(cond, Register.EDX);

						// ecx - value1 % value2
						CodeConstOp(op, TypeClass.DWORD, Register.ECX, union.m_int1, OperatorFlags.None);
						// As in the register version, this second result lands in DH through the
						// register number of ESI.
						CodeSetcc(cond, Register.ESI);
						
						// value = value1 AND value2
						if(cond == Condition.EQ) {
							Code8BitOp(Operator.AND, TypeClass.DWORD, Register.EDX, Register.ESI);
						} else {
							Code8BitOp(Operator.OR, TypeClass.DWORD, Register.EDX, Register.ESI);
						}
						break;
					}
					case Operator.LE:
					case Operator.LT:
					case Operator.GT:
					case Operator.GE:
					case Operator.LESS:
					case Operator.LESS_OR_EQ:
					case Operator.GREATER:
					case Operator.GREATER_OR_EQU:
					{
						TypeClass tc32=TypeClass.DWORD;
						if(bSigned) {
							tc32=TypeClass.DINT;
						}

						Condition condLHigh=TranslateCondition(op, bSigned);
						Condition condLLow=TranslateCondition(op, false);

						string stEnd=m_Adapter.MakeUniqueLabel("__LCaseCompareEnd__");

						// left cmp left
						CodeConstOp(op, tc32, Register.ECX, union.m_int1, OperatorFlags.None);
						CodeSetcc(condLHigh, Register.EDX);
						CodeJump(Condition.NE, stEnd);

						// switch right
						CodeConstOp(op, TypeClass.DWORD, Register.EAX, union.m_int0, OperatorFlags.None);
						CodeSetcc(condLLow, Register.EDX);

						DefineLabel(stEnd);
						break;
					}
					default:
						DebugAssert(false, "Operator not defined");
						break;
				}


				// if true jmp
				CodeJump(Condition.TRUE, stLabel, Register.EDX);
			}
		}

		public void CodeJump(Condition condition, string stLabel) {
			CodeJump(condition, stLabel, Register.EAX);
		}
		/// <summary>
		/// Emits a jump with a zero 32-bit displacement and then hands stLabel to UseLabel. VOID is
		/// an unconditional jmp; TRUE and FALSE test bit 0 of RegCond (the short test al, 1 for
		/// EAX) and jump if it is set or clear; flag conditions are ORed into 0x0f 0x80 as the x86
		/// condition code.
		/// </summary>
		public void CodeJump(Condition condition, string stLabel, Register RegCond) {
			// logical register conditions
			switch(condition) {
				case Condition.VOID:
					Code(0xe9, 0x00000000);
					break;
				case Condition.FALSE:
				case Condition.TRUE:
					if(RegCond == Register.EAX) {
						// test al,1
						Code(0xa8, (byte) 0x01);
					} else {
						// test reg,1
						Code(0xf6, (byte) (0xc0|(byte) RegCond), (byte) 0x01);
					}
					if(condition == Condition.TRUE) {
						//jnz
						Code(0x0f, 0x85, 0x00);
					} else {
						//jz
						Code(0x0f, 0x84, 0x00);
					}
					break;
				case Condition.LT_UNSIGNED:
				case Condition.GE_UNSIGNED:
				case Condition.EQ:
				case Condition.NE:
				case Condition.LE_UNSIGNED:
				case Condition.GT_UNSIGNED:
				case Condition.P:
				case Condition.NP:
				case Condition.LT_SIGNED:
				case Condition.GE_SIGNED:
				case Condition.LE_SIGNED:
				case Condition.GT_SIGNED:
					Code(0x0f, (byte) (0x80|(byte) condition), 0x00000000);
					break;
				default:
					DebugAssert(false, "Unknown condition");
					break;
			}
			UseLabel(stLabel);
		}

		/// <summary>
		/// Discards the x87 top without storing it: ffree marks ST(0) empty and fincstp moves the
		/// stack top, so the depth drops by one; nothing is emitted without FPU.
		/// </summary>
		public void PopFPUEntry() {
			if(FPU) {
				// FPU: restore original status
				// ffree st(0)
				Code(0xdd, (byte) 0xc0);
				// fincstp
				Code(0xd9, (byte) 0xf7);		
				DecrementFPUEntries(1);
			}
		}
	}
}
