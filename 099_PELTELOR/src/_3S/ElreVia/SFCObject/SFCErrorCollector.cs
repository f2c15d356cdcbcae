namespace PELTELOR.ElreVia.SFCObject
{
	#region Namespaces (since including namespaces inside namespace is violaiting coding convention)
	
	using System;
	
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Collections.Generic;
	
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Objects;
	
	#endregion

	internal class SFCErrorCollector : ISFCElementVisitor
	{
		private LStringBuilder _sb = new LStringBuilder();
		private LStringBuilder _sbWarnings = new LStringBuilder();
		/// <summary>
		/// Label identifiers defined by steps, macros and parallel branches. Jumps are checked
		/// against it only at the end, so forward jumps resolve.
		/// </summary>
		private LDictionaryCI<ISFCAttribute> _labels = new LDictionaryCI<ISFCAttribute>();
		private LList<ISFCJump> _jumps = new LList<ISFCJump>();
		private LList<ISFCStep> _initSteps = new LList<ISFCStep>();
		private ISFCImplementationObject _impl;
		/// <summary>
		/// Names of the steps seen so far, used to detect clashes with action and action-variable
		/// names in either visiting order.
		/// </summary>
		private LDictionaryCI<ISFCStep> _steps = new LDictionaryCI<ISFCStep>();
		private LDictionaryCI<ISFCActionAssociation> _actions = new LDictionaryCI<ISFCActionAssociation>();
		private LDictionaryCI<ISFCAttribute> _stepActions = new LDictionaryCI<ISFCAttribute>();
		private LDictionaryCI<ISFCActionAssociation> _actionVars = new LDictionaryCI<ISFCActionAssociation>();
		/// <summary>
		/// Stays true until the first step, transition, jump or branch has been visited. At the
		/// end, a value of true means the chart was empty.
		/// </summary>
		private bool _bFirst = true;
		private bool _bFirstInBranch = false;
		/// <summary>
		/// Both start true so that the first element of the chart never fails the alternation
		/// check.
		/// </summary>
		private bool _bTransitionElement = true;
		private bool _bStepElement = true;
		private bool _bParallel = false;
		private string _stPou = null;
		private IMetaObject _owner = null;
		/// <summary>
		/// Index of the current element within its segment. VisitSegment and VisitBranch save and
		/// restore it around nested visits.
		/// </summary>
		private int _iElement;
		private ISFCSegment _currentSegment;

		// contains transitionen where it is save to repair error when transition is dragged after the branch
		private LList<ISFCTransition> _reparableTransitionsCase1 = new LList<ISFCTransition>();
                private LList<ISFCStep> _reparableStepsCase2 = new LList<ISFCStep>();
                private LList<ISFCStep> _reparableStepsCase3 = new LList<ISFCStep>();
		
		public SFCErrorCollector(ISFCImplementationObject impl, string stPOU, IMetaObject owner)
		{
			this._impl = impl;
			this._stPou = Common.GetIdentifier(stPOU);
			this._owner = owner;
		}
		
		/// <summary>
		/// Runs the whole-chart checks after the walk. Step labels of this object and of the first
		/// SFC implementation in each sub-object go into one dictionary, and a name that is already
		/// present gives StepConflictInAction. Because names from earlier sub-objects are kept,
		/// sub-objects are also checked against each other.
		/// </summary>
		public void CheckForGlobalErrors()
		{
			if (null != this._owner)
			{
				LDictionaryCI<string> actionNames = new LDictionaryCI<string>();
				SFCStepLabelCollector namesCollector = new SFCStepLabelCollector(this._owner.Name, actionNames);
				_impl.Root.Accept(namesCollector);
				foreach (Guid methodGuid in this._owner.SubObjectGuids)
				{
					IMetaObjectStub methods = APEnvironment.ObjectMgr.GetMetaObjectStub(this._owner.ProjectHandle, methodGuid);
					Type[] types = methods.EmbeddedObjectTypes;
					for (int i = 0; i < types.Length; i++)
					{
						if (typeof(ISFCImplementationObject).IsAssignableFrom(types[i]))
						{
							ISFCImplementationObject method = APEnvironment.ObjectMgr.GetObjectToRead(this._owner.ProjectHandle, methodGuid).Object.EmbeddedObjects[i] as ISFCImplementationObject;
							LDictionaryCI<string> localNames = new LDictionaryCI<string>();
							namesCollector = new SFCStepLabelCollector(methods.Name, localNames);
							method.Root.Accept(namesCollector);
							foreach (KeyValuePair<string, string> localName in localNames)
							{
								if (actionNames.ContainsKey(localName.Key))
									this._sb.Append(Common.GetErrorPragma("Error.StepConflictInAction", _impl.IDVOID, methods.Name, localName.Key, actionNames[localName.Key]));
								else
									actionNames.Add(localName.Key, localName.Value);
							}
							// Only the first embedded SFC implementation of each sub-object is
							// checked.
							break;
						}
					}
				}
			}
			
			if (this._bFirst)
				this._sb.Append(Common.GetWarningPragma("Warning.EmptySFC", this._impl.IDVOID));
			
			if (!this._bFirst)
			{
				if (this._initSteps.Count <= 0)
				{
					this._sb.Append(Common.GetErrorPragma("Error.NoInitStep", this._impl.IDVOID));
				}
				else
				{
					// The first init step is accepted, and every further one is reported. With
					// three init steps, the second and third each get an error.
					for (int i = 1; i < this._initSteps.Count; i++)
					{
						ISFCStep step = this._initSteps[i];
						if (null != step)
						{
							this._sb.Append(Common.GetErrorPragma("Error.MultipleInitSteps", step.Id));
						}
					}
				}
			}
			
			foreach (ISFCJump jump in this._jumps)
			{
				if (!this._labels.ContainsKey(Common.GetIdentifier(jump.Name)))
					this._sb.Append(Common.GetErrorPragma("Error.UndefinedLabel", jump.Id, jump.Name.Value.Value));
			}
		}

		public string Errors
		{
			get
			{
				return this._sb.ToString();
			}
		}

		public string Warnings
		{
			get
			{
				return this._sbWarnings.ToString();
			}
		}
		
		/// <remarks>Instead of adding the element as a child, we handle labels in here
		/// because the specification tells us that they are not elements</remarks>
		private void ProcessLabelElement(ISFCElement element)
		{
			Debug.Assert(null != element);
			
			ISFCAttribute attr = null;
			if (element is ISFCStep)
				attr = element.Name;
			else if (element is ISFCMacro)
				attr = element.Name;
			else if (element is ISFCBranch && ((ISFCBranch)element).Parallel)
				attr = element.Name;
			if (null != attr)
			{
				string stIdent = Common.GetIdentifier(attr);
				if (stIdent.Length > 0)
				{
					if (this._labels.ContainsKey(stIdent))
						this._sb.Append(Common.GetErrorPragma("Error.LabelAlreadyDefined", element.Id, attr.Value.Value));
					else
						this._labels[stIdent] = attr;
				}
			}
		}
		
		/// <summary>
		/// A step-like element must follow a transition-like one, and the reverse. The message
		/// names alternative or simultaneous branches when the element is the first in a branch
		/// segment.
		/// </summary>
		private void ProcessStepTransitionElement(ISFCElement element)
		{
			Debug.Assert(null != element);
			
			if (Common.IsStepElement(element))
			{
				if (!this._bTransitionElement)
				{
					if (this._bFirstInBranch)
						this._sb.Append(Common.GetErrorPragma("Error.AlternativeNeedsTransition", element.Id));
					else
						this._sb.Append(Common.GetErrorPragma("Error.StepNeedsTransition", element.Id));
				}
			}
			else
			{
				if (!this._bStepElement)
				{
					if (this._bFirstInBranch)
						this._sb.Append(Common.GetErrorPragma("Error.SimultaneousNeedsStep", element.Id));
					else
						this._sb.Append(Common.GetErrorPragma("Error.TransitionNeedsStep", element.Id));
				}
			}
		}
		
		private void SetCurrenElementType(ISFCElement element)
		{
			Debug.Assert(null != element);
			
			this._bStepElement = Common.IsStepElement(element);
			this._bTransitionElement = Common.IsTransitionElement(element);
		}

		private void ProcessStep(ISFCStep step)
		{
			Debug.Assert(null != step);
			
			if (step.InitStep)
			{
				this._initSteps.Add(step);
				// An init step anywhere inside a parallel branch, even a nested one, is an error.
				if (this._bParallel)
					this._sb.Append(Common.GetErrorPragma("Error.InitStepNotInParallelBranch", step.Id));
			}
		}
		
		private void ProcessJump(ISFCJump jump)
		{
			Debug.Assert(null != jump);
			this._jumps.Add(jump);
			// A jump must be the last element of its parent container. For example, a jump at
			// index 1 in a container of three elements is reported.
			ISFCContainer container = this._impl.GetElement(this._impl.FindItem(jump.IdParent)) as ISFCContainer;
			if (null != container && this._iElement >= 0 && this._iElement < container.Count - 1)
				this._sb.Append(Common.GetErrorPragma("Error.JumpOnlyAtEndOfBranch", jump.Id));
		}
		
		/// <summary>
		/// Checks a branch and each of its segments. A parallel branch makes its segments start as
		/// if after a transition, so each must begin with a step, and an alternative branch makes
		/// them start as if after a step. The state is restored after each segment, so every
		/// segment starts the same way. Afterwards the end of each segment is checked and the
		/// reparable cases are recorded. Finally the branch sets the state for whatever follows it.
		/// </summary>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			ISFCContainer parent = null;
			if (this._bFirst)
			{
				if (!sfcbranch.Parallel)
					this._sb.Append(Common.GetErrorPragma("Error.HasToStartWithStep", sfcbranch.Id));
			}
			
			this.CheckIdentifier(sfcbranch.Name, true);
			
			this._bFirst = false;
			
			// The segment that contains this branch, which the case-1 check below needs.
			ISFCSegment backupSegment = this._currentSegment;
			this.ProcessLabelElement(sfcbranch);
			this.ProcessStepTransitionElement(sfcbranch);
			bool bparallel = this._bParallel;
			// A branch counts as inside a parallel branch if any enclosing branch is parallel. The
			// earlier value is restored after the segments.
			this._bParallel = this._bParallel || sfcbranch.Parallel;
			this._bStepElement = !sfcbranch.Parallel;
			this._bTransitionElement = !this._bStepElement;
			
			//case1: no error because alternative branch is open
			bool bErrorCase1FirstSegment = false;
			bool bErrorCase1LastSegment = false;
			bool bMiddleSegmentNotJump = false;
			ISFCStep lastStepNotTransitionSegment = null;
			int iElement = this._iElement;
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
			{
				this._iElement = i;
				bool stepElementSegment = this._bStepElement;
				bool transitionElementSegment = this._bTransitionElement;
				
				this._bFirstInBranch = true;

				ISFCSegment segment = sfcbranch.GetSegment(i);
				segment.Accept(this);
				if (0 < segment.ElementCount)
				{
					if (sfcbranch.Parallel)
					{
						// A segment of a parallel branch has to end with a step-like element.
						if (!this._bStepElement)
						{
							ISFCElement lastElement = segment.GetElement(segment.ElementCount - 1);

							this._sb.Append(Common.GetErrorPragma("Error.SimultaneousNeedsStep", lastElement.Id));
							
							//case2: this is reparable for alternative branches
							if (lastElement is ISFCBranch && !(lastElement as ISFCBranch).Parallel)
							{
								ISFCBranch branch = lastElement as ISFCBranch;
								// Case 2 applies when the offending last element is an alternative
								// branch with at least two segments. Its first segment must end
								// with a step after at least one other element, its last segment
								// must end with a jump, and every middle segment must end with a
								// jump.
								if (branch.SegmentCount > 1)
								{
									ISFCSegment firstSegment = branch.GetSegment(0);
									ISFCSegment lastSegment = branch.GetSegment(branch.SegmentCount - 1);
									
									// consistency check:
									// are there middle segments not ended with a jump?
									bool bMiddleNotJump = false;
									for (int j = 1; j < branch.SegmentCount - 1; j++)
									{
										ISFCSegment middleSegment = branch.GetSegment(j);
										if (!(middleSegment.GetElement(middleSegment.ElementCount - 1) is ISFCJump))
										{
											bMiddleNotJump = true;
											break;
										}
									}
									
									ISFCStep step = firstSegment.GetElement(firstSegment.ElementCount - 1) as ISFCStep;
									ISFCJump jump = lastSegment.GetElement(lastSegment.ElementCount - 1) as ISFCJump;
									if (step != null && jump != null && !bMiddleNotJump && firstSegment.ElementCount > 1)
									{
											_reparableStepsCase2.Add(step);
									}
								}
							}
						}
					}
					else
					{
						ISFCElement lastElement = segment.GetElement(segment.ElementCount - 1);
						// A segment of an alternative branch has to end with a transition unless
						// it ends with a jump.
						if ((!this._bTransitionElement) && (!(lastElement is ISFCJump)))
						{
							this._sb.Append(Common.GetErrorPragma("Error.AlternativeNeedsTransition", lastElement.Id));
							
							//case1: first Segment has to be repaired
							if (i == 0)
								bErrorCase1FirstSegment = true;
						}
					
						//case1: intermediate segments need closing jump
						if (!(lastElement is ISFCJump) && i > 0 && i < sfcbranch.SegmentCount - 1)
							bMiddleSegmentNotJump = true;
						
						// last segment need jump
						if (lastElement is ISFCJump && i == sfcbranch.SegmentCount - 1)
							bErrorCase1LastSegment = true;
						
						// remember a step that ends the first segment
						if (lastElement is ISFCStep && i == 0 && segment.ElementCount > 1)
						{
							lastStepNotTransitionSegment = lastElement as ISFCStep;
						}
					}
				}
				this._bStepElement = stepElementSegment;
				this._bTransitionElement = transitionElementSegment;
			}
			this._bParallel = bparallel;
			this._bFirstInBranch = false;
			// _iElement goes back to the branch's own index in its containing segment before the
			// case-1 check looks at the next element.
			this._iElement = iElement;
			
			//case1: error reparable
			if (bErrorCase1FirstSegment && bErrorCase1LastSegment && !bMiddleSegmentNotJump && backupSegment.ElementCount > this._iElement + 1)
			{
				ISFCElement nextElement = backupSegment.GetElement(this._iElement + 1);
				if (nextElement is ISFCTransition)
				{
					this._reparableTransitionsCase1.Add(nextElement as ISFCTransition);
				}
				
				// special case 3: transition missing in branch parallel to step
				else if (nextElement is ISFCBranch && !(nextElement as ISFCBranch).Parallel && lastStepNotTransitionSegment != null)
				{
					this._reparableStepsCase3.Add(lastStepNotTransitionSegment);
				}
			}
			
			this.SetCurrenElementType(sfcbranch);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			if (this._bFirst)
				this._sb.Append(Common.GetErrorPragma("Error.HasToStartWithStep", sfctrans.Id));
			
			this.ProcessStepTransitionElement(sfctrans);
			this.SetCurrenElementType(sfctrans);
			
			this._bFirst = false;
			this._bFirstInBranch = false;
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			int iElement = this._iElement;
			ISFCSegment previousSegment = this._currentSegment;
			// The final-element warning is checked only while nothing has been visited yet. Older
			// compilers need a real jump at the end. Newer ones accept any end that
			// SFCVirtualJumpFinder treats as a jump.
			if (this._bFirst)
			{
				SFCFinalElementFinder finder = new SFCFinalElementFinder();
				sfcsegment.Accept(finder);
				
				ISFCElement lastElement = finder.LastElement;
				
				if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1)) 
				{
					if (!(lastElement is ISFCJump) && lastElement != null)
					{
						this._sbWarnings.Append(Common.GetWarningPragma("Warning.LastElementNoJump", lastElement.Id));
					}
				}
				else if (lastElement != null)
				{
					SFCVirtualJumpFinder jumpFinder = new SFCVirtualJumpFinder();
					lastElement.Accept(jumpFinder);
					if (!jumpFinder.IsJump)
						this._sbWarnings.Append(Common.GetWarningPragma("Warning.LastElementNoJump", lastElement.Id));
				}
			}
			
			this._currentSegment = sfcsegment;

			for (int i = 0; i < sfcsegment.ElementCount; i++)
			{
				this._iElement = i;
				sfcsegment.GetElement(i).Accept(this);
			}
			// Restoring the index and segment lets a nested segment return control to the outer
			// loop with its state intact.
			this._iElement = iElement;
			this._currentSegment = previousSegment;
		}

		/// <summary>
		/// Main, entry and exit actions may be empty and are recorded the first time each name is
		/// seen. Each is reported if a step of that name was seen earlier. The step's own actions
		/// are recorded before its name is checked, so a step A whose main action is A reports a
		/// conflict. The step name is then checked against association names, step action names and
		/// action variable names, and is stored only if none of them clashes.
		/// </summary>
		public void VisitStep(ISFCStep sfcstep)
		{
			string stStep = this.CheckIdentifier(sfcstep.Name, false);
			string stAction = this.CheckIdentifier(sfcstep.MainAction, true);
			
			if (!string.IsNullOrEmpty(stAction) && !this._stepActions.ContainsKey(stAction))
			{
				this._stepActions[stAction] = sfcstep.MainAction;
			}
			if (!string.IsNullOrEmpty(stAction) && this._steps.ContainsKey(stAction))
			{
				this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", sfcstep.MainAction.Id, stAction));
			}
			
			stAction = this.CheckIdentifier(sfcstep.EntryAction, true);
			if (!string.IsNullOrEmpty(stAction) && !this._stepActions.ContainsKey(stAction))
			{
				this._stepActions[stAction] = sfcstep.EntryAction;
			}
			if (!string.IsNullOrEmpty(stAction) && this._steps.ContainsKey(stAction))
			{
				this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", sfcstep.EntryAction.Id, stAction));
			}
			
			stAction = this.CheckIdentifier(sfcstep.ExitAction, true);
			if (!string.IsNullOrEmpty(stAction) && !this._stepActions.ContainsKey(stAction))
			{
				this._stepActions[stAction] = sfcstep.ExitAction;
			}
			if (!string.IsNullOrEmpty(stAction) && this._steps.ContainsKey(stAction))
			{
				this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", sfcstep.ExitAction.Id, stAction));
			}
			
			if (null != stStep)
			{
				if (this._actions.ContainsKey(stStep))
				{
					ISFCActionAssociation act = this._actions[stStep];
					this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", act.Id, stStep));
				}
				else if (this._stepActions.ContainsKey(stStep))
				{
					ISFCAttribute action = this._stepActions[stStep];
					this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", action.Id, stStep));
				}
				else if (this._actionVars.ContainsKey(stStep))
				{
					ISFCActionAssociation action = this._actionVars[stStep];
					this._sb.Append(Common.GetErrorPragma("Error.ActionVarStepConflict", action.Id, stStep));
				}
				else if (!this._steps.ContainsKey(stStep))
					this._steps[stStep] = sfcstep;
			}
			
			this.ProcessLabelElement(sfcstep);
			this.ProcessStep(sfcstep);
			this.ProcessStepTransitionElement(sfcstep);
			this.SetCurrenElementType(sfcstep);
			
			// Associations are visited after the step has been registered, so they see its name in
			// _steps.
			for (int i = 0; i < sfcstep.ActionCount; i++)
			{
				sfcstep.GetActionAssociation(i).Accept(this);
			}
			
			this._bFirst = false;
			this._bFirstInBranch = false;
		}

		/// <summary>
		/// Reports an association whose action name or variable name clashes with a step seen
		/// earlier. Otherwise the first association of each action is kept, and on newer compilers
		/// a later association with a different symbol gives a warning on both associations.
		/// </summary>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			string stAction = this.CheckIdentifier(sfcaa.Name, false);
			if (null != stAction)
			{
				string stVarName = sfcaa.VariableName;
				
				if (this._steps.ContainsKey(stAction))
				{
					this._sb.Append(Common.GetErrorPragma("Error.ActionStepConflict", sfcaa.Id, stAction));
				}
				else if (this._steps.ContainsKey(stVarName))
				{
					this._sb.Append(Common.GetErrorPragma("Error.ActionVarStepConflict", sfcaa.Id, stVarName));
				}
				else
				{
					ISFCActionAssociation actAssoc;
					if (!this._actions.TryGetValue(stAction, out actAssoc))
					{
						this._actions[stAction] = sfcaa;
					}
					// warning if different attributes on same ACTION:
					else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,8,0))
					{
						string oldSymbol = actAssoc.Symbol.Value.Value;
						string newSymbol = sfcaa.Symbol.Value.Value;
						if(oldSymbol != newSymbol)
						{
							this._sbWarnings.Append(Common.GetWarningPragma("Warning.InconsistentAccessRights", actAssoc.Id, stAction, actAssoc.Symbol.Value.SymbolicValue));
							this._sbWarnings.Append(Common.GetWarningPragma("Warning.InconsistentAccessRights", sfcaa.Id, stAction, sfcaa.Symbol.Value.SymbolicValue));
						}
					}
					if (!this._actionVars.ContainsKey(stVarName))
						this._actionVars[stVarName] = sfcaa;
				}
			}
		}
		
		public void VisitJump(ISFCJump sfcjump)
		{
			this.CheckIdentifier(sfcjump.Name, false);
			if (this._bFirst)
				this._sb.Append(Common.GetErrorPragma("Error.HasToStartWithStep", sfcjump.Id));
			this.ProcessJump(sfcjump);
			this.ProcessStepTransitionElement(sfcjump);
			this.SetCurrenElementType(sfcjump);
			
			this._bFirst = false;
			this._bFirstInBranch = false;
		}
		
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			// A macro is a label, but the step/transition state is set by the elements of its
			// segment and not by the macro itself.
			this.CheckIdentifier(sfcmacro.Name, false);
			
			this.ProcessLabelElement(sfcmacro);
			
			ISFCSegment segment = sfcmacro.GetSegment();
			if (segment.ElementCount <= 0)
				this._sbWarnings.Append(Common.GetWarningPragma("Warning.EmptyMacro", sfcmacro.Id, sfcmacro.Name.Value.Value));
				
			segment.Accept(this);
		}
		
		/// <summary>
		/// Parses the attribute text as a single operand. It is accepted only if the scanner's next
		/// token is EOF and the operand is a variable, component access, call, index access or
		/// global-scope expression, and the trimmed text is then returned. If no operand parses and
		/// bAllowEmpty is set, null is returned without an error. Any other case reports the owning
		/// element and returns null, which callers treat as having no usable name.
		/// </summary>
		protected string CheckIdentifier(ISFCAttribute attribute, bool bAllowEmpty)
		{
			string stRetVal = null;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(attribute.Value.Value, false, false, false, false);
			scanner.AllowMultipleUnderlines = true;
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			Debug.Assert(null != parser);
			IExpression exp = parser.ParseOperand();
			IToken token;
			scanner.GetNext(out token);
			if (null == exp && bAllowEmpty)
				return stRetVal;
			if (null != exp && token.Type == TokenType.EOF)
				if (exp is IVariableExpression || exp is ICompoAccessExpression
													      			 		|| exp is ICallExpression || exp is IIndexAccessExpression
													      			 		|| exp is IGlobalScopeExpression)
				{
					stRetVal = attribute.Value.Value.Trim();
					return stRetVal;
				}
			
			ISFCElement element = this._impl.GetElement(attribute);
			this._sb.Append(Common.GetErrorPragma("Error.StepMacroLabelNoIdentifier", element.Id, Common.EscapeIdentifier(attribute.Value.Value)));
			return stRetVal;
		}
		
		/// <summary>
		/// Each property returns a snapshot array of the elements recorded during the walk.
		/// </summary>
		public ISFCTransition[] ReparableTransitions
		{ get { return this._reparableTransitionsCase1.ToArray(); } }

		public ISFCStep[] ReparableSteps
		{ get { return this._reparableStepsCase2.ToArray(); } }
		
		public ISFCStep[] ReparableStepsCase3
		{ get { return this._reparableStepsCase3.ToArray(); } }
	}
}
