/*
 * Walks one network and fills an ImplicitVariablesList with entries of action name, element id and
 * index, one for each place where a value exists without being stored in a named variable. One
 * public constructor scans IL lines in order, using state flags and a stack that saves them at
 * each parenthesis. The other walks a box tree through the visitor methods. Both first run the
 * private constructor, which sets _implObj, _stActionName and _bTransition, then clear the list,
 * so results are read from Vars after construction. The visitor methods share _bTopLevelElement
 * and _ibtaTopLevel, which tell a nested element whether its parent was the tree root or a
 * top-level assignment.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.ActionObject;


namespace PELTELOR.ElreVia.NWLObject
{

	/// <summary>
	/// Add to SignatureCollector all variables which are used implicit in NetworkWithIL
	/// </summary>
    public class NWLImplicitVariablesGenerator : IBoxTreeVisitor4
	{

        /// <summary>
        /// True only while the root element is being visited; the box-tree constructor sets it and
        /// the first visit that descends clears it, so nested elements see false.
        /// </summary>
        private bool _bTopLevelElement;
		/// <summary>
		/// Saves the IL state flags at each "(" line and restores them at the matching ")" line.
		/// </summary>
		private LStack<ILStackEntry> _stack = new LStack<ILStackEntry>();
        /// <summary>
        /// Result list; both public constructors clear it before filling it.
        /// </summary>
        private ImplicitVariablesList _implVars = new ImplicitVariablesList();
        private INWLImplementationObject _implObj;
        private string _stActionName;
        private bool _bTransition;
        /// <summary>
        /// Assignment at the root of the tree, recorded by VisitAssign so the box directly beneath
        /// it can tell that it feeds a top-level assignment; other visits reset it to null.
        /// </summary>
        private IBoxTreeAssign _ibtaTopLevel;

 
 		/// <summary>
		/// Add to VarDeclCollector all variables which are used implicit in NetworkWithIL
        /// </summary>
		/// <param name="inwil">NetworkWithIL under test</param>
        /// <param name="implObj">implementation object which holds the NetworkWithIL</param>
        public NWLImplicitVariablesGenerator(INetworkWithIL inwil, INWLImplementationObject implObj)
            : this(implObj)
        {
            // Replaces the name set by the private constructor: the owner's name is kept only when
            // the owner is an action, otherwise it is null.
            if ((_implObj != null) && (_implObj.OwnerObject != null) && (typeof(IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType())))
            {
                _stActionName = _implObj.OwnerObject.MetaObject.Name;
            }
            else
            {
                _stActionName = null;
            }
            _implVars.RemoveAll();
            // A transition owner leaves the list empty and its IL lines are not scanned.
            if ((_implObj != null) && (_implObj.OwnerObject != null) && (typeof(ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType())))
            {
                return;
            }

		    // bStatement marks a loaded value, bLastAssigned marks that the value has been stored,
		    // bExpression marks a pending call that a ")" postfix ends, and bLastInfix is restored
		    // from the stack.
		    bool bExpression = false;
		    bool bStatement = false;
		    bool bLastAssigned = false;
		    bool bLastInfix = false;
			
			// create a fresh scanner to read the input text
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);

		    for (int iCounter = 0; iCounter < inwil.ILLineCount; iCounter++)
		    {
		        IILStatement ilStat = inwil.GetILLine(iCounter);

		        string stOperator = String.Empty;
		        string stOperand = String.Empty;

		        if (ilStat.Operator != null)
		        {
		            // Operators are compared in upper case, so "ld" and "LD" take the same branch.
		            stOperator = ilStat.Operator.ToUpperInvariant().Trim();
		        }
		        if ((ilStat.Operand != null) && (ilStat.Operand.OperandExpr != null))
		        {
		            stOperand = (ilStat.Operand.OperandExpr.Trim());
		        }

		        // Lines with no operator, operand or prefix are skipped, and the flags keep their
		        // state across them.
		        if (((stOperator != "")) || (ilStat.Operand != null && ilStat.Operand.OperandExpr != null && ilStat.Operand.OperandExpr.TrimEnd(new char[] { }) != "") || ilStat.PreFix != null && ilStat.PreFix.TrimEnd(new char[] { }) != "")
		        {
		            // A load starts a new value that has not yet been stored.
		            if (stOperator == "LD" || stOperator == "LDN")
		            {
		                bStatement = true;
		                bLastAssigned = false;
		            }
                    else if (stOperator == "ST" || stOperator == "STN" || stOperator == "S" || stOperator == "R")
                        {
		                // Store, set and reset consume the current value, so a later jump or call
		                // does not record it.
		                bLastAssigned = true;
		            }
		            else if (stOperator == "JMP" || stOperator == "RET")
		            {
                        // because of IEC-process use LD JMP to catch a value of stack
                        if (bStatement && !bLastAssigned)
                        {
                            // Example: "LD x" then "JMP lbl" with no store in between leaves
                            // bStatement true and bLastAssigned false, so the jump line's id is
                            // added with index 0.
                            _implVars.Add(_stActionName, ilStat.Id, 0);
                        }
		                bLastAssigned = false;
		                bStatement = false;
		            }
                    else if (stOperator == "JMPC" || stOperator == "JMPCN" || stOperator == "RETC" || stOperator == "RETCN")
                    {
                        // Conditional jumps and returns reset the flags without adding an entry.
                        bLastAssigned = false;
                        bStatement = false;
                    }
		            else if (stOperator == "CAL")
		            {
                        // A loaded value that was never stored before a CAL is recorded under the
                        // CAL line's id.
                        if (bStatement && !bLastAssigned)
                        {
                            _implVars.Add(_stActionName, ilStat.Id, 0);
                        }
		                // Remembers the call so that a later ")" postfix clears the flags.
		                bExpression = true;
		                bLastAssigned = false;
		                bStatement = false;
		            }
		            else if (stOperator == "CALC" || stOperator == "CALCN")
		            {
		                bExpression = true;
		                bLastAssigned = false;
		                bStatement = false;
		            }
				    else if (ilStat.PreFix == ":=" || ilStat.PreFix == "=>")
				    {
				    }
					else if (ilStat.PreFix == ")")
					{
						// A ")" with an empty stack is ignored and the flags stay as they are.
						if (_stack.Count > 0)
						{
							ILStackEntry stackEntry = _stack.Pop();
							// Stack entries hold marker strings, so a non-empty string means the
							// flag was set when the "(" was pushed.
							bStatement = (string.IsNullOrEmpty(stackEntry.CurrentLine)) ? false : true;
							bLastInfix = (string.IsNullOrEmpty(stackEntry.LastInFixOperator)) ? false : true;
							bLastAssigned = (string.IsNullOrEmpty(stackEntry.LastAssign)) ? false : true;
						}
					}
					else 
					{
						// A line with an operand but no operator counts as a loaded value; a "("
						// prefix on it also saves the current flags first.
						if (stOperator == "")
						{
							if (ilStat.PreFix == "(")
							{
                                if(!bLastInfix) bStatement = true;
								ILStackEntry stackEntry = new ILStackEntry((bStatement ? "statement" : string.Empty), (bLastInfix ? "lastinfix" : string.Empty), "-1", (bLastAssigned ? "assigned" : string.Empty),false);
								_stack.Push(stackEntry);
								bLastInfix = false;
								bStatement = true;
								bLastAssigned = false;
							}
                            bStatement = true;
					    }
						else if (stOperator.Length != 0)
						{
							if (ilStat.PreFix == "(")
							{
                                if(!bLastInfix) bStatement = true;
								// The operator text is stored in the infix slot, so after the
								// matching ")" bLastInfix becomes true.
								ILStackEntry stackEntry = new ILStackEntry((bStatement ? "statement" : string.Empty), stOperator, "-1", (bLastAssigned ? "assigned" : string.Empty),false);
								_stack.Push(stackEntry);
								bLastInfix = false;
                                // In "ADD( x" the operand x is loaded inside the parenthesis, so
                                // bStatement is true; "ADD(" alone leaves it false.
                                bStatement = (!String.IsNullOrEmpty(stOperand));
								bLastAssigned = false;
							}
							else
							{
								bStatement = true;
								// Only the first token of the operator is checked; if it is Equal
								// the value counts as assigned, otherwise bLastAssigned keeps its
								// previous value.
								scanner.Initialize(stOperator);
								IToken lastFoundToken ;
								TokenType tokenType = scanner.GetNext(out lastFoundToken);
								if (tokenType == TokenType.Equal) bLastAssigned = bStatement ;
							}
						}
					}

		            // A closing postfix after a call ends that call's expression and clears all
		            // three flags.
		            if (ilStat.PostFix == ")")
		            {
		                if (bExpression)
		                {
		                    bExpression = false;
		                    bLastAssigned = false;
		                    bStatement = false;
		                }
		            }
		        }
		    }
            // because of IEC-process use LD S1 
            if (bStatement && !bLastAssigned)
            {
                _implVars.Add(_stActionName, inwil.Id, 0);
            }
		}
	
		/// <summary>
		/// Visits the tree from its root, with _bTopLevelElement set so the first element visited
		/// knows it is the root.
		/// </summary>
		public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj)
            : this(implObj)
		{
			_bTopLevelElement = true;
            _ibtaTopLevel = null;
            _implVars.RemoveAll();
            if ((!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)) && ((_implObj != null) && _implObj.OwnerObject != null) && _bTransition)
            {
                return;
            }

		    ibt.Visit(this);
		}

        /// <summary>
        /// Shared setup: keeps the implementation object and, when it has an owner, fills
        /// _stActionName and _bTransition from GetObjectType, discarding the other out values.
        /// </summary>
        private NWLImplicitVariablesGenerator(INWLImplementationObject implObj)
        {
            _implObj = implObj;
            if (implObj != null && implObj.OwnerObject != null)
            {
                bool bAction, bTransition, bStepAction;
                AdIdentifyObject.GetObjectType(implObj.OwnerObject, out _stActionName, out _bTransition, out bStepAction, out bAction, out bTransition);
            }
        }

        /// <summary>
		/// Collects variables into a list
		/// </summary>
		public ImplicitVariablesList Vars
		{
		    get { return _implVars; }
		}

		#region IBoxTreeVisitor2 Members

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			// nothing to do here
		}

		#endregion

		#region IBoxTreeVisitor Members

		/// <summary>
		/// Decides from the EN/ENO setup, the outputs and the compiler version whether the box
		/// holds an unnamed value, and then visits its inputs.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
            IBoxTree[] aibtInputItemList = ibtb.InputItemList;
            IOperand[] aoOutputs = ibtb.Outputs.List;

            // The top-level state is copied before any child is visited, because children change
            // the fields; all later decisions in this method use the copies.
            bool bTopLevelElement = _bTopLevelElement;
            IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;

            // Cleared so that boxes nested below do not see the top-level assignment.
            _ibtaTopLevel = null;

            bool bOpHasValues = Common.OperatorLikeCall(ibtb);
            bool bUserDefinedConnection = (ibtb.CallType == Operator.NoOperator) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);

            bool bEn = Common.GetEnByPropertyOrParam(ibtb);
            bool bEno = Common.GetEnoByPropertyOrParam(ibtb);

		    // True only when the box has both EN and ENO.
		    bool teststreaming_as = (bEn && bEno);

            int iLowIndex = 0;
            if (Common.CompilerVersionInVersionsRangeB() && ibtaTopLevel != null && bEn && !bEno && !Common.IsComparisonOperator(ibtb))
            {
                _implVars.Add(_stActionName, ibtb.Id, 0);
            }

            if (bEn)
            {
                // Input 0 is the EN input; it is visited here, and the later loops start at
                // iLowIndex so it is not visited twice.
                iLowIndex = 1;
                //Binding.VisitNodes springt immer an input node position0 und führt dann Bindung aus
                _bTopLevelElement = false;
                aibtInputItemList[0].Visit(this);
            }
            int? ibx = Common.GetBoxMainOutputIndex(ibtb);
            int iCount = aoOutputs.Length;


            // With EN and ENO, Add is called once for each null output slot from index 1 on, so
            // two null slots give two calls with the same box id.
            if (teststreaming_as)
            {
                for (int iIndex = 1; iIndex < iCount; iIndex++)
                {
                    if (aoOutputs[iIndex] == null)
                    {
                        _bTopLevelElement = false;
                        _implVars.Add(_stActionName, ibtb.Id, 0);
                    }
                }
            }

            // At the root, a box with ENO always gets an entry; a box with EN but no ENO gets one
            // only in the version ranges tested below.
            if ((bTopLevelElement) && ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))))
            {
                if (bEno)
                {
                    _implVars.Add(_stActionName, ibtb.Id, 0);
                }
                else if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) 
                        || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110) 
                        && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))) 
                        && (bEn) 
                        && (!bEno))
                {
                    _implVars.Add(_stActionName, ibtb.Id, 0);
                }
            }
            
            // Operator-like boxes and user-defined connections visit every input after EN; other
            // boxes skip empty operand inputs.
            if ((bOpHasValues && Common.GetOperator(ibtb) != null) || bUserDefinedConnection)
            {
                bool bEmptyOp = Common.IsEmptyOperand(aoOutputs, APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0));
                if (bTopLevelElement && bEmptyOp)
                {
                    _bTopLevelElement = false;
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) || ibtb.CallType != Operator.Jump)
                    {
                        _implVars.Add(_stActionName, ibtb.Id, 0);
                    }
                }

                if (teststreaming_as)
                {
                    if (ibtb.Outputs.List.Length > 1)
                    {
                        IOperand oOut = ibtb.Outputs.List[1];
                        if (oOut != null)
                        {
                            // An output whose text starts with "?" or is blank counts as
                            // unconnected and is added under its own id.
                            if ((oOut.OperandExpr.Trim().StartsWith("?")) || (oOut.OperandExpr.Trim() == ""))
                            {
                                _implVars.Add(_stActionName, oOut.Id, 0);
                            }
                        }
                    }
                }
                for (int iInputCount = iLowIndex; iInputCount < aibtInputItemList.Length; iInputCount++)
                {
                    aibtInputItemList[iInputCount].Visit(this);
                }
            }
            else
            {
                _bTopLevelElement = false;
                if (teststreaming_as)
                {
                    if (ibtb.Outputs.List.Length > 1)
                    {
                        // Only Less_Or_Equal and Equal boxes add an entry for a "?" output at slot
                        // 1.
                        if ((ibtb.CallType == Operator.Less_Or_Equal) || (ibtb.CallType == Operator.Equal))
                        {
                            IOperand oOut = ibtb.Outputs.List[1];
                            if (oOut != null && oOut.OperandExpr.Trim().StartsWith("?"))
                            {
                                _implVars.Add(_stActionName, oOut.Id, 0);
                            }
                        }
                    }

                }
                // A null main output index fails the ibx > 0 test; otherwise the entry uses that
                // index instead of 0.
                if (ibx.HasValue && ibx > 0 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    if ((ibtb.CallType == Operator.Less_Or_Equal) || (ibtb.CallType == Operator.Equal))
                    {
                        _implVars.Add(_stActionName, ibtb.Id, ibx.Value);
                    }
                }
                // Null inputs and operand inputs with blank text are skipped; any other non-null
                // input is visited.
                for (int iInputCount = iLowIndex; iInputCount < aibtInputItemList.Length; iInputCount++)
                {
                    IBoxTreeOperand ibto1 = aibtInputItemList[iInputCount] as IBoxTreeOperand;
                    if (aibtInputItemList[iInputCount] != null && ibto1 == null ||
                        (ibto1 != null && ibto1.Operand.OperandExpr.Trim().Length != 0))
                    {
                        aibtInputItemList[iInputCount].Visit(this);
                    }

                }

            }
		}

		/// <summary>
		/// Records assignment outputs that are unconnected, then records itself as the top-level
		/// assignment if it is the root, and finally visits its right-hand side.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
            bool bTopLevelElement = _bTopLevelElement;

            if (_bTopLevelElement)
            {
                _bTopLevelElement = false;
            }
			IOperand[] aoOutputs = ibta.Outputs.List;
			if (aoOutputs != null)
			{
			    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
			    {
			        if (aoOutputs.Length > 1 || !bTopLevelElement)
			        {
			            _implVars.Add(_stActionName, ibta.Id, 0);
			        }
			        for (int iIndex = 0; iIndex < aoOutputs.Length; iIndex++)
			        {
			            IOperand oOutput = aoOutputs[iIndex];
			            // Return and jump outputs never produce an entry.
			            if (oOutput.Flags.Return || oOutput.Flags.Jump)
			            {
			                continue;
			            }
			            if ((oOutput.OperandExpr.Trim().StartsWith("?")) || (oOutput.OperandExpr.Trim() == ""))
			            {
			                // This path uses the output's own id and its position; the older path
			                // below uses the assignment's id with index 0 for each unconnected
			                // output.
			                _implVars.Add(_stActionName, oOutput.Id, iIndex);
			            }
			        }
			    }
			    else
			    {

			        foreach (IOperand oOutput in aoOutputs)
			        {
			            if (oOutput.Flags.Return || oOutput.Flags.Jump)
			            {
			                continue;
			            }
			            if ((oOutput.OperandExpr.Trim().StartsWith("?")) || (oOutput.OperandExpr.Trim() == ""))
			            {
			                _implVars.Add(_stActionName, ibta.Id, 0);
			            }
			        }
			    }

			}
            if (bTopLevelElement)
            {
                _ibtaTopLevel = ibta;
            }
            else
            {
                _ibtaTopLevel = null;
            }

            // The right-hand side is visited last, so a box directly under a root assignment sees
            // it in _ibtaTopLevel.
            ibta.RValue.Visit(this);
		}

		/// <summary>
		/// A demux clears the top-level state and visits only its input.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
            _bTopLevelElement = false;
            _ibtaTopLevel = null;
			if (ibtdm.Input != null)
			{
                ibtdm.Input.Visit(this);
			}
		}

		/// <summary>
		/// Nothing below a mux is visited, so its inputs add no entries.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		#endregion

		#region IBoxTreeVisitor4 Members

		public void Visit(IBoxTreeTerminator ibtt)
		{
			// nothing to do here
		}

		#endregion


		#region IBoxTreeVisitor3 Members

		public void Visit(IBoxTreeParallel ibtp)
		{
            bool bTopLevelElement = _bTopLevelElement;
            _ibtaTopLevel = null;
            _bTopLevelElement = false;
			if (ibtp.Input != null)
			{
            	ibtp.Input.Visit(this);
			}
            if (bTopLevelElement)
            {
                _implVars.Add(_stActionName, ibtp.Id, 0);
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                foreach (var ibt in ibtp.Trees)
                {
                    ibt.Visit(this);
                }
            }
		}

		#endregion
	}
}
