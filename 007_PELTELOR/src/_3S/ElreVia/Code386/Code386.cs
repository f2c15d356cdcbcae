/*
 * Generates x86 code for CASE statements, FOR loops, assignments and real-valued operators as one
 * part of the Code386 generator. A CASE statement runs through Generate(ICaseStatement) in a fixed
 * order. The switch value goes into EAX, GenerateJumpTable claims runs of literal labels, and each
 * case label statement emits compares that branch to its own target. The bodies are then laid out
 * behind those targets. The passes hand labels to each other through GetLabel/SetLabel on the
 * expression nodes, so they must run in that order. Real operators take either the FPU path or the
 * SSE2 path, which passes results on through TopOfStack.XMMRegister.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
  public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler
  {
    // Generate a case range
    public bool Generate(ICaseRangeExpression caserange)
    {
      // Emits the two bound tests for a range entry, then a jump to the label that
      // Generate(ICaseLabelStatement) stored on this entry before calling here. Values outside
      // either bound branch to stOutside, which skips that jump. The switch value stays in EAX
      // (with ECX for two-register types) throughout.
      string stOutside = Adapter.MakeUniqueLabel("ENDLABEL");
      TypeClass tc = caserange.Low.Type.Class;
      Int64Union iValue = new Int64Union();

      // Check bounds
      if (caserange.Low.IsLiteral)
      {
        // For a literal bound, the switch value is compared directly against the constant and
        // branches to stOutside on GT.
        iValue.m_ulong = GetLiteral(caserange.Low.Literal(m_scope));
        m_cpu.CodeCaseLabel(Operator.GT, tc, iValue, stOutside);
      }
      else
      {
        // Evaluating the bound overwrites EAX, so the switch value is parked in ESI (and ECX in
        // EDI). The exchanges then put the switch value back in EAX and leave the bound in ESI:EDI
        // for the register-to-register compare.
        m_cpu.CodeMove(Register.ESI, Register.EAX);
        if (Use2Reg(tc))
          m_cpu.CodeMove(Register.EDI, Register.ECX);         // save eax:ecx in esi:edi
        AdapterGenerate(caserange.Low);
        m_cpu.CodeExchange(Register.EAX, Register.ESI);
        if (Use2Reg(tc))
          m_cpu.CodeExchange(Register.ECX, Register.EDI);
        m_cpu.CodeCaseLabel(Operator.GT, tc, stOutside);
      }

      // The high bound is tested the same way but with LT. It reads its own type class because the
      // two bounds may differ in type.
      tc = caserange.High.Type.Class;
      if (caserange.High.IsLiteral)
      {
        iValue.m_ulong = GetLiteral(caserange.High.Literal(m_scope));
        m_cpu.CodeCaseLabel(Operator.LT, tc, iValue, stOutside);
      }
      else
      {
        m_cpu.CodeMove(Register.ESI, Register.EAX);
        if (Use2Reg(tc))
          m_cpu.CodeMove(Register.EDI, Register.ECX);
        AdapterGenerate(caserange.High);
        m_cpu.CodeExchange(Register.EAX, Register.ESI);
        if (Use2Reg(tc))
          m_cpu.CodeExchange(Register.ECX, Register.EDI);
        m_cpu.CodeCaseLabel(Operator.LT, tc, stOutside);
      }

      // Generate Jump: into the case
      GenerateJump(GetLabel(caserange));
      // Clearing the entry's label stops the body-layout loop in Generate(ICaseStatement) from
      // defining the same case label a second time for this entry.
      SetLabel(caserange, null);
      DefineLabel(stOutside);
      return true;
    }

    // Generate a jumptable
    public void GenerateJumpTable(ICaseStatement casest)
    {
      // Splits the case labels into jump tables with MakeJumpTables and gives every covered entry
      // its own label. Because the entry now carries a label, Generate(ICaseLabelStatement) skips
      // its compare. Generate(ICaseStatement) then defines that label in front of the case body,
      // where the table entry leads.
      TypeClass tcSwitch = casest.Switch.Type.Class;
      IJumpTable[] jumpTables = Adapter.MakeJumpTables(casest, 5);	// use jump tables if at least 5 consecutive labels

      for (int jt = 0; jt < jumpTables.Length; jt++)
      {
        CompiledCode.JumpTable table = new CompiledCode.JumpTable(tcSwitch, jumpTables[jt].Start, jumpTables[jt].End);
        for (int i = 0; i < jumpTables[jt].Count; i++)
        {
          // The table-index suffix keeps labels from different tables apart.
          string stInside = Adapter.MakeUniqueLabel("JT") + "_" + jt.ToString();
          Int64Union iValue = new Int64Union();
          iValue.m_ulong = GetLiteral(jumpTables[jt][i].Literal(m_scope));
          // The literal is stored through m_ulong and checked through m_long against the table
          // span. For example, with Start 3 and End 9, the value 7 passes while 10 trips the
          // assert.
          DebugAssert(iValue.m_long >= table.Start && iValue.m_long <= table.End, "Unknown jumptable entry");
          SetLabel(jumpTables[jt][i], stInside);
          table.AddLabel(stInside, iValue.m_long);
        }
        m_cpu.AppendJumpTable(table);
      }
    }

    /// <summary>
    /// Emits the dispatch for one case label statement, where all entries share one target,
    /// stInside. Literal entries not claimed by a jump table get an EQ compare that branches to it,
    /// and other non-range entries are evaluated and compared. Range entries go to
    /// Generate(ICaseRangeExpression) with stInside as their jump target. fLabelAssigned records
    /// whether anything branches to stInside; if every entry sits in a jump table, the statement
    /// gets no label and Generate(ICaseStatement) defines none.
    /// </summary>
    public bool Generate(ICaseLabelStatement caselabel)
    {
      bool fLabelAssigned = false;
     	string stInside = Adapter.MakeUniqueLabel("CASE");
      for (int index = 0; index < (caselabel.cases.Length); index++)
      {
        string strCase = string.Empty;
        if(m_bDisassemble)
          strCase = caselabel.cases[index].ToString();
        TypeClass tc = caselabel.cases[index].Type.Class;
        if (caselabel.cases[index].IsLiteral)
        {		// Jump Table?
          // A non-null label here means GenerateJumpTable already covers this value, so no compare
          // is emitted.
          if (GetLabel(caselabel.cases[index]) == null)
          {  // not used as a jump-table entry
            if(m_bDisassemble)
              AppendComment(strCase); 
            Int64Union iValue = new Int64Union();
            iValue.m_ulong = GetLiteral(caselabel.cases[index].Literal(m_scope));
  			    m_cpu.CodeCaseLabel(Operator.EQ, tc, iValue, stInside);
            fLabelAssigned = true;
          }
        }
        else
        {				// complex case statement
          if(m_bDisassemble)
            AppendComment(strCase);  
          // The label is set before generating because a range entry reads it as its jump target.
          SetLabel(caselabel.cases[index], stInside);

          if (!(caselabel.cases[index] is ICaseRangeExpression))
          {
  			    // This is the same save, evaluate and exchange sequence as for a non-literal range
  			    // bound, so EAX still holds the switch value at the compare.
  			    m_cpu.CodeMove(Register.ESI, Register.EAX);
            if (Use2Reg(tc))
              m_cpu.CodeMove(Register.EDI, Register.ECX);
  			    AdapterGenerate(caselabel.cases[index]);
            m_cpu.CodeExchange(Register.EAX, Register.ESI);
            if (Use2Reg(tc))
              m_cpu.CodeExchange(Register.ECX, Register.EDI);
  			    m_cpu.CodeCaseLabel(Operator.EQ, tc, stInside);
          }
          else
            AdapterGenerate(caselabel.cases[index]);
          fLabelAssigned = true;
        }
      }
      if (fLabelAssigned)
        SetLabel(caselabel, stInside);
      return true;
    }

    public bool Generate(ICaseStatement casest)
    {
      // The keyword texts are used only for the disassembly comments.
      string CASE = Adapter.GetOperatorText(Operator.CASE);
      string OF = Adapter.GetOperatorText(Operator.OF);
      if (m_bDisassemble)
      {
        string strCase = string.Format("{0} ({1}) {2}", CASE, casest.Switch.ToString(), OF);
      	AppendComment(strCase);
      }
 
      // Create an ending label
    	string stOutside = Adapter.MakeUniqueLabel("END_CASE");

      // Get switch expressions into eax
      AdapterGenerate(casest.Switch);

      // generate Jump Table
      GenerateJumpTable(casest);

      // Compile the cases
      ICase[] cases = casest.Cases;
      // Each label statement emits its compares here, forming one chain right after the jump
      // tables. A value matching none of the compares falls through to the ELSE code or to the
      // jump to stOutside.
      foreach (ICase csCase in cases)
        AdapterGenerate(csCase.Label);

      // put out the else
      if (casest.Else != null)
      {
      	if (m_bDisassemble)
          AppendComment(Adapter.GetOperatorText(Operator.ELSE));
        m_cpu.DefineBreakpoint(casest.Else);
        AdapterGenerate(casest.Else);
        GenerateJump(stOutside);
      }
      else
        GenerateJump(stOutside);

      // Put out the cases.
      for (int i = 0; i < cases.Length; i++)
      {
        ICase thiscase = cases[i];
        // The label statement has a label only if some compare or range branches to it. Jump-table
        // entries carry their own labels, which the inner loop defines.
        string stInside = GetLabel(thiscase.Label);
        if (stInside != null)
          DefineLabel(stInside);	

        for (int index = 0; index < (thiscase.Label.cases.Length); index++)
        {
          string strLabel = GetLabel(thiscase.Label.cases[index]);
          if (strLabel != null)            					// some entries not used
            DefineLabel(strLabel);
        }

        // Create code for statements
        m_cpu.DefineBreakpoint(thiscase.Controlled);
        AdapterGenerate(thiscase.Controlled);

        // The last body needs no jump because stOutside is defined right after it.
        if (i != cases.Length - 1)
	      	GenerateJump(stOutside);
      }

      // Output the end label.
    	if (m_bDisassemble)
        AppendComment(Adapter.GetOperatorText(Operator.END_CASE));
      DefineLabel(stOutside);
      return true;
    }

    /// <summary>
    /// Lays out the loop as follows: counter start, loopstart label, condition test branching to
    /// stExit, body, stCounter label, counter step, jump back to loopstart, stExit label. BREAK and
    /// CONTINUE inside the body reach stExit and stCounter through m_stExitLabel and
    /// m_stContinueLabel.
    /// </summary>
    public bool Generate(IForStatement forloop)
    {
      string FOR = Adapter.GetOperatorText(Operator.FOR);
      string END_FOR = Adapter.GetOperatorText(Operator.END_FOR);
      if (m_bDisassemble)
      {
        string strFor = string.Format("{0} {1} TO {2}{3} DO", FOR,
                                       forloop.CounterStart.ToString(),
                                       forloop.UpperBound.ToString(),
                                       forloop.By != null ? " BY " + forloop.By.ToString() : string.Empty);
      	AppendComment(strFor);
      }

      // set up counter variables
      XMMRegister xmm = AdapterGenerate(forloop.CounterStart);
      // Any XMM register left over by the counter start is freed here, as it is again after the
      // counter step below.
      FreeLeftOverRegister(xmm);

    	string stExit = Adapter.MakeUniqueLabel(END_FOR);
    	string stCounter = Adapter.MakeUniqueLabel(FOR + "__COUNT");
	    string loopstart = DefineLabel(Adapter.MakeUniqueLabel(FOR));

      m_cpu.DefineBreakpoint(forloop.Condition);
      GenerateConditionalJump(forloop.Condition,
                              stExit,
                              true);

    	// set up in case somebody does break
  	  string oldexit = m_stExitLabel;
    	// The previous targets are saved and restored around the body. This keeps a nested loop's
    	// BREAK or CONTINUE from reaching the wrong loop, and it undoes this loop's targets
    	// afterwards.
    	m_stExitLabel = stExit;
    	// set up in case somebody does a continue
    	string oldcontinue = m_stContinueLabel;
    	m_stContinueLabel = stCounter;

	    //	Create  code for statements
      AdapterGenerate(forloop.Controlled);

	    // reset labels
	    m_stExitLabel = oldexit;
	    m_stContinueLabel = oldcontinue;

      // CONTINUE lands here, so it runs the counter step before the condition is tested again.
      DefineLabel(stCounter);

      if (forloop.By != null)
        m_cpu.DefineBreakpoint(forloop.By);
      xmm = AdapterGenerate(forloop.Counter);
      FreeLeftOverRegister(xmm);

	    // Jumping back to loopstart re-evaluates the condition on every pass, including the first.
	    GenerateJump(loopstart);

  	  DefineLabel(stExit);
	    if (m_bDisassemble)
        AppendComment(END_FOR);

      return true;
    }
    /// <summary>
    /// Non-scalar types (classes, strings, structures) are copied as memory blocks between two
    /// addresses. For scalars, the right side is evaluated and the left side's code stores it. On
    /// the SSE2 path, TopOfStack.XMMRegister is set to the right side's register both before and
    /// after the left side is generated, so the store sees the value and the assignment's result
    /// register matches it.
    /// </summary>
    public bool Generate(IAssignmentExpression assign)
    {
      if (m_bDisassemble)
      {
        string str = ((IExprement)assign).ToString();
        AppendComment(str);
      }
      TypeClass tc = assign.LValue.Type.Class;
      XMMRegister xmmLeft = null;							// support sse2 SET_VALUE optimization
 
      if (!Adapter.IsScalar(tc))
      { // class, string, structure type
        // do the assignment of blocks of memory
			  AdapterGenerate(assign.RValue);
			  // ESI holds the source address while the left side is evaluated. Reserving it here
			  // and freeing it after the copy keeps that code from taking it.
			  m_cpu.UseReg(Register.ESI);
			  m_cpu.CodeMove(Register.ESI, Register.EAX);
			  AdapterGenerate(assign.LValue);
			  m_cpu.UseReg(Register.EDI);
			  m_cpu.CodeMove(Register.EDI, Register.EAX);

        // The copy length is the smaller of the two dereferenced sizes. For example, a 16-byte
        // source into a 10-byte target copies 10 bytes, and a 4-byte source into an 8-byte target
        // copies 4.
        uint uiLeftSize = (uint)assign.RValue.Type.DeRefType.Size(Scope);
        uint uiRightSize = (uint)assign.LValue.Type.DeRefType.Size(Scope);
        if (uiLeftSize <= uiRightSize)
          uiRightSize = uiLeftSize;
			  m_cpu.CodeMemcopy(Register.EDI, Register.ESI, uiRightSize, tc);
			  m_cpu.FreeReg(Register.EDI);
			  m_cpu.FreeReg(Register.ESI);
      }
      else
      {	// bool, unsigned int, int, real
        bool bOptimizeSET_VALUE = false;
        // bOptimizeSET_VALUE is computed only when this flag is set, and
        // PushAttributes/PopAttributes are paired under the same flag, so the attribute stack
        // stays balanced.
        if (this.bVersionGreaterEqualV34100)								// no xxxSets commands in versions 3.4.0.0 or lower
          bOptimizeSET_VALUE = IsStatement();
        xmmLeft = AdapterGenerate(assign.RValue, false); 
        if (this.bVersionGreaterEqualV34100)
          PushAttributes(bOptimizeSET_VALUE);

        if (m_bSSE2)														// sse2 assumes a result in the xmm-register
          TopOfStack.XMMRegister = xmmLeft;

		    Adapter.Generate(assign.LValue);

        if (this.bVersionGreaterEqualV34100)
          PopAttributes();
      }
      // For block copies xmmLeft is still null, so this clears the register.
      if(m_bSSE2)															// XMM Operations return the destination operand in the XMM register if needed
        TopOfStack.XMMRegister = xmmLeft;
      return true;
    }
    /// <summary>
    /// Evaluates the operands on the FPU and emits the operator with CodeFPUOp. When no FPU is
    /// available or the operator is unsupported, it returns false after a debug assert.
    /// anNestingDepths decides evaluation order: the more deeply nested operand is generated first,
    /// and ties go backward.
    /// </summary>
    private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
    {
      if (!m_bFPU)
      {      
        DebugAssert(false, "Unsupported real operation");
        return false;
      }
      int iOperandsCount = op.Operands.Length;
      switch (op.Code)
      {
        case Operator.NOT:
        case Operator.ABS:
        case Operator.EXPT:
        case Operator.SQRT:
          DebugAssert(iOperandsCount == 1, "Only 1 operand expected");
  			  AdapterGenerate(op.Operands[0]);
          m_cpu.CodeFPUOp(op.Code, false);
          break;

        // LIMIT computes MIN(MAX(op0, op1), op2). For example, op0 5, op1 0 and op2 3 give MAX 5,
        // then MIN 3, so the result is 3.
        case Operator.LIMIT:
          AdapterGenerate(op.Operands[0]);
          AdapterGenerate(op.Operands[1]);
          m_cpu.CodeFPUOp(Operator.MAX, false);
          AdapterGenerate(op.Operands[2]);
          m_cpu.CodeFPUOp(Operator.MIN, false);
          break;

        case Operator.MIN:
        case Operator.MAX:
        case Operator.ADD:
        case Operator.SUB:
        case Operator.MUL:
        case Operator.DIV:
        case Operator.SET_ADD:
        case Operator.SET_SUB:
        case Operator.SET_MUL:
        case Operator.SET_DIV:
          DebugAssert(iOperandsCount == 2, "2 operands expected");

          // bExchange tells CodeFPUOp that the operands were pushed in reverse. For example,
          // depths [1, 3] evaluate Operands[1] first and set it.
          bool bExchange = false;
          if (anNestingDepths[0] > anNestingDepths[1])
          { // generate in forward order 
  			    AdapterGenerate(op.Operands[0]);
  			    AdapterGenerate(op.Operands[1]);
          }
          else
          { // generate in backward order
            AdapterGenerate(op.Operands[1]);
            AdapterGenerate(op.Operands[0]);
            bExchange = true;
          }
          m_cpu.CodeFPUOp(op.Code, bExchange);
          break;

        // relational operators
        case Operator.EQ:
        case Operator.NE:
        case Operator.LE:
        case Operator.LT:
        case Operator.GE:
        case Operator.GT:
        case Operator.SET_R_GT:
        case Operator.SET_R_LT:
        case Operator.SET_R_GE:
        case Operator.SET_R_LE:
        case Operator.SET_R_EQ:
        case Operator.SET_R_NE:
          DebugAssert(iOperandsCount == 2, "2 operands expected");

          // Under bVersionGreaterEqualV35700 the operator fixes the order: GT and GE go forward,
          // LT and LE go backward, and EQ and NE still follow the nesting depths.
          bool bForward = anNestingDepths[0] > anNestingDepths[1];
          if (this.bVersionGreaterEqualV35700)
          {
            switch (op.Code)
            {
              case Operator.GE:
              case Operator.GT:
              case Operator.SET_R_GT:
              case Operator.SET_R_GE:
                bForward = true;
                break;
              case Operator.LE:
              case Operator.LT:
              case Operator.SET_R_LT:
              case Operator.SET_R_LE:
                bForward = false;
                break;
              default:
                break;
            }
          }

          Condition cond = Condition.VOID;
          // In forward order, each operator maps to a condition directly, using the unsigned
          // conditions for the ordering tests. In backward order, the condition comes from
          // TranslateCondition.
          if (bForward)
          { // generate in forward order
            AdapterGenerate(op.Operands[0]);
            AdapterGenerate(op.Operands[1]);
            switch (op.Code)
            {
              case Operator.EQ:
              case Operator.SET_R_EQ:
                cond = Condition.EQ;
                break;
              case Operator.NE:
              case Operator.SET_R_NE:
                cond = Condition.NE;
                break;
              case Operator.GT:
              case Operator.SET_R_GT:
                cond = Condition.GT_UNSIGNED;
                break;
              case Operator.GE:
              case Operator.SET_R_GE:
                cond = Condition.GE_UNSIGNED;
                break;
              case Operator.LT:
              case Operator.SET_R_LT:
                cond = Condition.LT_UNSIGNED;
                break;
              case Operator.LE:
              case Operator.SET_R_LE:
                cond = Condition.LE_UNSIGNED;
                break;
              default:
                DebugAssert(false, "Illegal Operator");
                break;
            }
          }
          else
          { // generate in backward order
            AdapterGenerate(op.Operands[1]);
            AdapterGenerate(op.Operands[0]);
            cond = m_cpu.TranslateCondition(op.Code, false);
          }

          m_cpu.CodeFPUOp(op.Code, false);
          // The condition becomes a 0/1 value in EAX through setcc. The exception is when jump
          // optimization applies and the flag is off; then SetCondition stores the condition on
          // the node for later code to use instead.
          if (!this.GetOptimizeJump(op) || bVersionGreaterEqualV35700)
            m_cpu.CodeSetcc(cond, Register.EAX, bVersionGreaterEqualV35700);
          else
            this.SetCondition(op, cond);	// Optimize jump-operations
          break;

        case Operator.NEG:
        case Operator.IDNEG:
		    default:
        DebugAssert(false, "Unsupported real operation");
          return false;
      }
      return true;
    }
    /// <summary>
    /// Evaluates real operands into XMM registers and emits operators through m_SSE2Unit.
    /// GenerateSSE2RegMemOp gets the first chance and returns true once it has emitted the whole
    /// operation. Otherwise, arithmetic results stay in the first operand's register and are
    /// published through TopOfStack.XMMRegister, and the second operand's register is freed.
    /// Comparisons free both registers. The element type comes from the first operand's
    /// dereferenced type, not from tcOperator.
    /// </summary>
    private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
    {
      DebugAssert(this.m_bSSE2, "Unsupported real operation");
      TypeClass tc = op.Operands[0].Type.DeRefType.Class;
      DebugAssert(this.Adapter.IsReal(tc), "Invalid real operation");
      if (this.GenerateSSE2RegMemOp(op, tcOperator))  // operation has been handled
        return true;
       
      int iOperandsCount = op.Operands.Length;
      switch (op.Code)
      {
        case Operator.NOT:
        case Operator.EXPT:
        case Operator.SQRT:
          DebugAssert(iOperandsCount == 1, "Only 1 operand expected");
          XMMRegister xmmOperand = AdapterGenerate(op.Operands[0]);
          // These unary operations pass no second register, while ABS below passes the same
          // register as both operands.
          m_SSE2Unit.CodeRROp(op.Code, tc, xmmOperand, null);
          TopOfStack.XMMRegister = xmmOperand;
          break;

        case Operator.ABS:
          DebugAssert(iOperandsCount == 1, "Only 1 operand expected");
          XMMRegister xmm = AdapterGenerate(op.Operands[0]);
          m_SSE2Unit.CodeRROp(op.Code, tc, xmm, xmm);
          TopOfStack.XMMRegister = xmm;
          break;

        case Operator.LIMIT:
          // xmmResult accumulates the clamp: MAX against the lower bound, then MIN against the
          // upper bound. Each bound's register is freed once it has been used.
          XMMRegister xmmResult = AdapterGenerate(op.Operands[0]);
          XMMRegister xmmValue = AdapterGenerate(op.Operands[1]);
          m_SSE2Unit.CodeRROp(Operator.MAX, tc, xmmResult, xmmValue);
          m_SSE2Unit.FreeRegister(xmmValue);
          XMMRegister xmmUpper = AdapterGenerate(op.Operands[2]);
          m_SSE2Unit.CodeRROp(Operator.MIN, tc, xmmResult, xmmUpper);
          m_SSE2Unit.FreeRegister(xmmUpper);
          TopOfStack.XMMRegister = xmmResult;
          break;

        case Operator.MIN:
        case Operator.MAX:
        case Operator.ADD:
        case Operator.SUB:
        case Operator.MUL:
        case Operator.DIV:
        case Operator.SET_ADD:
        case Operator.SET_SUB:
        case Operator.SET_MUL:
        case Operator.SET_DIV:
          DebugAssert(iOperandsCount == 2, "2 operands expected");

          XMMRegister xmmOp1 = null, xmmOp2 = null;
          if (anNestingDepths[0] > anNestingDepths[1])
          { // generate in forward order
            xmmOp1 = AdapterGenerate(op.Operands[0]);
            xmmOp2 = AdapterGenerate(op.Operands[1]);
          }
          else
          { // generate in backward order
            xmmOp2 = AdapterGenerate(op.Operands[1]);
            xmmOp1 = AdapterGenerate(op.Operands[0]);
          }
          // Whatever the evaluation order, xmmOp1 holds Operands[0] and receives the result.
          m_SSE2Unit.CodeRROp(op.Code, tc, xmmOp1, xmmOp2);
          m_SSE2Unit.FreeRegister(xmmOp2);
          TopOfStack.XMMRegister = xmmOp1;
          break;

        // relational operators
        case Operator.EQ:
        case Operator.NE:
        case Operator.LE:
        case Operator.LT:
        case Operator.GE:
        case Operator.GT:
        case Operator.SET_R_GT:
        case Operator.SET_R_LT:
        case Operator.SET_R_GE:
        case Operator.SET_R_LE:
        case Operator.SET_R_EQ:
        case Operator.SET_R_NE:

          DebugAssert(iOperandsCount == 2, "2 operands expected");

          XMMRegister xmmOpExp1 = null, xmmOpExp2 = null;
          if (anNestingDepths[0] > anNestingDepths[1])
          { // generate in forward order/sort order (like meta compiler order is forward order also)
            xmmOpExp1 = AdapterGenerate(op.Operands[0]);
            xmmOpExp2 = AdapterGenerate(op.Operands[1]);
          }
          else
          { // generate in backward order
            xmmOpExp2 = AdapterGenerate(op.Operands[1]);
            xmmOpExp1 = AdapterGenerate(op.Operands[0]);
          }

          // Under the flag, GT and GE are rewritten as LT and LE with the registers swapped, so a
          // GT b becomes b LT a. The condition is taken from opCondition, while CodeRROp still
          // receives op.Code.
          Operator opCondition = op.Code;
          if (this.bVersionGreaterEqualV35700)              // positive correlation between Operator and Operands
          {
            switch (op.Code)
            {
              // negative correlation on comparison operators
              case Operator.GT:
              case Operator.SET_R_GT:
                opCondition = Operator.LT;
                XMMRegister swap = xmmOpExp1;
                xmmOpExp1 = xmmOpExp2;
                xmmOpExp2 = swap;
                break;
              case Operator.GE:
              case Operator.SET_R_GE:
                opCondition = Operator.LE;
                XMMRegister swap1 = xmmOpExp1;
                xmmOpExp1 = xmmOpExp2;
                xmmOpExp2 = swap1;
                break;
                // else positive correlation between Operator and Operands already given
              default:
                break;
            }
          }

          m_SSE2Unit.CodeRROp(op.Code, tc, xmmOpExp1, xmmOpExp2);
          Condition cond = m_cpu.TranslateCondition(opCondition, false);
          // This makes the same choice as the FPU path between setcc into EAX and a stored
          // condition.
          if (!this.GetOptimizeJump(op) || bVersionGreaterEqualV35700)
            m_cpu.CodeSetcc(cond, Register.EAX, bVersionGreaterEqualV35700);
          else
            this.SetCondition(op, cond);	// Optimize jump-operations
          // Both registers are freed because a comparison's result lives in EAX or in the stored
          // condition, not in an XMM register.
          m_SSE2Unit.FreeRegister(xmmOpExp1);                 
          m_SSE2Unit.FreeRegister(xmmOpExp2);                 
          break;

  			case Operator.NEG:
	  		case Operator.IDNEG:
        default:
          DebugAssert(false, "Unsupported real operation");
          return false;
      }
      return true;
    }
  }
}
