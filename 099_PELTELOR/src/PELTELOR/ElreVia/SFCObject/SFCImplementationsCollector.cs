/*
 * Turns a visited SFC chart into one block of generated structured text. A visitor walk over
 * segments, branches, steps, transitions, jumps, macros and action associations fills a set of
 * string buffers, and at the same time builds a tree of generator steps and transitions in which
 * each transition records its predecessor and successor steps. Reading Implementations the first
 * time renders that tree, wraps the init, reset, pause and error-quit flag code, and joins every
 * buffer in a fixed order. The visit must therefore finish before Implementations is first read,
 * because later visits do not reach the frozen flag blocks or the step/transition code. The
 * wrapping is chosen by flag use and by compiler-version checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Visitor that gathers the implementation code for one SFC chart; construct it, let the chart
	/// accept it, then read Implementations.
	/// </summary>
	internal class SFCImplementationsCollector : ISFCElementVisitor
	{
		/// <summary>
		/// Meta object whose sub-objects IsTransitionObject searches by name.
		/// </summary>
		private IMetaObjectStub _most;
		/// <summary>
		/// Object the chart belongs to; an action or a POU decides where the constructor looks for
		/// sibling SFC actions.
		/// </summary>
		private IObject _owner;
		private LStringBuilder _sbErrors = new LStringBuilder();
		/// <summary>
		/// Calls made on the cycle a step becomes active, detected as _x set while x still holds
		/// the previous cycle's value.
		/// </summary>
		private LStringBuilder _sbEntryActions = new LStringBuilder();
		/// <summary>
		/// Calls made on the cycle a step is left, detected as _x cleared while x is still set.
		/// </summary>
		private LStringBuilder _sbExitActions = new LStringBuilder();
		private LStringBuilder _sbMainActions = new LStringBuilder();
		/// <summary>
		/// One AC.RESET() call for each distinct action variable, emitted near the top of the
		/// output.
		/// </summary>
		private LStringBuilder _sbInitACB = new LStringBuilder();
		/// <summary>
		/// Per-step elapsed-time updates and max-time checks; on older compilers also the x := _x
		/// copy and the qualifier code.
		/// </summary>
		private LStringBuilder _sbInitStep = new LStringBuilder();
		/// <summary>
		/// On newer compilers the x := _x copies, placed after the main actions so entry and exit
		/// tests still see last cycle's x.
		/// </summary>
		private LStringBuilder _sbPostActions = new LStringBuilder();
		private LStringBuilder _sbIecActions = new LStringBuilder();
		private LStringBuilder _sbActionDeactivate = new LStringBuilder();
		private LStringBuilder _sbActionActivate = new LStringBuilder();
		/// <summary>
		/// Transition variable assignments built by VisitTransition.
		/// </summary>
		private LStringBuilder _sbTransitionAssignment = new LStringBuilder();
		/// <summary>
		/// Replaced by a fresh builder and filled by the generator tree in GeneratePendingElements.
		/// </summary>
		private LStringBuilder _sbStepTransition = new LStringBuilder();
		private LStringBuilder _sbBranchReset = new LStringBuilder();
		/// <summary>
		/// Statements run on init or reset; assembled during visits and wrapped only in
		/// GeneratePendingElements.
		/// </summary>
		private LStringBuilder	_sbInitFlagCode = new LStringBuilder();
		/// <summary>
		/// Statements run while paused or quitting an error; refresh _t of non-initial steps.
		/// </summary>
		private LStringBuilder	_sbPauseFlagCode = new LStringBuilder();
		/// <summary>
		/// Final init/reset, pause and SFCTrans blocks, each filled once by
		/// GeneratePendingElements.
		/// </summary>
		private LStringBuilder	_sbInitResetFlag = new LStringBuilder();
		private LStringBuilder	_sbPauseFlag = new LStringBuilder();
		private LStringBuilder	_sbTransFlag = new LStringBuilder();
		/// <summary>
		/// First association seen for each action variable name; later associations of the same
		/// variable only add qualifier code.
		/// </summary>
		private LDictionaryCI<ISFCActionAssociation>	_actions = new LDictionaryCI<ISFCActionAssociation>();
		/// <summary>
		/// Maps a jump label to the list of step names the jump activates.
		/// </summary>
		private LDictionaryCI<IList> _branchLabels;
		private string _stNamespace;
		private string _stPOU;
		private SFCProperty _property;
		private SFCGeneratorSegment _sfcGenerator;
		/// <summary>
		/// Container that new generator steps, transitions and sub-containers are added to; saved
		/// and restored around branches and segments.
		/// </summary>
		private SFCGeneratorContainer _currentContainer = null;
		/// <summary>
		/// Transitions waiting for their successor step; the next step or jump attaches itself to
		/// each and then clears the list.
		/// </summary>
		private LList<SFCGeneratorTrans> _currentTrans = new LList<SFCGeneratorTrans>();
		/// <summary>
		/// Steps waiting to become predecessors of the next transition; VisitTransition consumes
		/// and clears them.
		/// </summary>
		private LList<SFCGeneratorStep> _currentSteps = new LList<SFCGeneratorStep>();
		/// <summary>
		/// Element following the one being visited in its segment, used by VisitStep to analyse the
		/// next transition on a timeout.
		/// </summary>
		private ISFCSegmentElement _nextElement;
		/// <summary>
		/// Variable name of the step being visited; action associations read it, so they must be
		/// visited inside VisitStep.
		/// </summary>
		private string _stCurrentStep = null;
		/// <summary>
		/// Names of sibling or child actions implemented in SFC, sorted by name.
		/// </summary>
		private LList<string> _localSFCActions = new LList<string>();
		/// <summary>
		/// Calls that re-initialise local SFC actions, placed inside the init/reset block.
		/// </summary>
		private LStringBuilder _sbCallLocalActionsToInit = new LStringBuilder();
		/// <summary>
		/// Set on the first read of Implementations so pending elements are generated and action
		/// code is added only once.
		/// </summary>
		private bool _bClosed;

		/// <summary>
		/// Stores the context, starts the generator tree with a root segment and writes the flag
		/// checks before any element is visited.
		/// </summary>
		public SFCImplementationsCollector(LDictionaryCI<IList> branchLabels,
			string stNamespace, string stPOU, SFCProperty property, IMetaObjectStub most, IObject owner)
		{
			_most = most;
			_branchLabels = branchLabels;
			_stNamespace = stNamespace;
			_stPOU = stPOU;
			_property = property;
			_owner = owner;

			// The root segment stays in _sfcGenerator for rendering; _currentContainer moves as
			// branches and segments are entered.
			_sfcGenerator = new SFCGeneratorSegment();
			_currentContainer = _sfcGenerator;

			// error messages
			this.AddFlagMessages(_sbErrors, Flags.SFCInit);
			// Each call adds either a defined-and-typed check for a used flag or a warning for an
			// unused flag variable that is still declared.
			this.AddFlagMessages(_sbErrors, Flags.SFCReset);
			this.AddFlagMessages(_sbErrors, Flags.SFCError);
			this.AddFlagMessages(_sbErrors, Flags.SFCEnableLimit);
			this.AddFlagMessages(_sbErrors, Flags.SFCPause);
			this.AddFlagMessages(_sbErrors, Flags.SFCQuitError);
			this.AddFlagMessages(_sbErrors, Flags.SFCTrans);
			this.AddFlagMessages(_sbErrors, Flags.SFCTip);
			this.AddFlagMessages(_sbErrors, Flags.SFCTipMode);
			this.AddFlagMessages(_sbErrors, Flags.SFCErrorStep);
			this.AddFlagMessages(_sbErrors, Flags.SFCErrorPOU);
			this.AddFlagMessages(_sbErrors, Flags.SFCCurrentStep);

			// The two analysis flags are checked only when the analysis feature is enabled,
			// matching the analysis code emitted in VisitStep.
			if (Common.UseAnalyzationFeature)
			{
				this.AddFlagMessages(_sbErrors, Flags.SFCErrorAnalyzation);
				this.AddFlagMessages(_sbErrors, Flags.SFCErrorAnalyzationTable);
			}
            

			// add names of all local SFC actions to a list
			if (_owner != null)
			{
				int nProjectHandle = _owner.MetaObject.ProjectHandle;
				Guid objectGuid = _owner.MetaObject.ObjectGuid;
				Guid[] subObjectGuids = null;
				// For an action owner the siblings under its parent are scanned; for a POU owner
				// its own children are scanned.
				if (typeof(IActionObject).IsAssignableFrom(_owner.GetType()))
				{
					subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _owner.MetaObject.ParentObjectGuid).SubObjectGuids;
				}
				else if (typeof(IPOUObject).IsAssignableFrom(_owner.GetType()))
				{
					subObjectGuids = _owner.MetaObject.SubObjectGuids;
				}
				if (subObjectGuids != null)
				{
					// Sorting by name makes the list, and so the later reset calls, independent of
					// sub-object order; a repeated name keeps the last Guid.
					SortedDictionary<string, Guid> objectSortedDictionary = new SortedDictionary<string, Guid>();
					foreach (Guid subObjectGuid in subObjectGuids)
					{
						IMetaObjectStub subMostmeta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
						System.Diagnostics.Debug.Assert(subMostmeta != null);

						objectSortedDictionary[subMostmeta.Name] = subObjectGuid;
					}

					// iterate to sorted list
					foreach (Guid subObjectGuid in objectSortedDictionary.Values)
					{
						IMetaObjectStub subMostmeta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
						System.Diagnostics.Debug.Assert(subMostmeta != null);

						// Counted as a local SFC action only when it is an action whose single
						// embedded object is an SFC implementation.
						if (typeof(IActionObject).IsAssignableFrom(subMostmeta.ObjectType))
						{
							Type[] subTypes = subMostmeta.EmbeddedObjectTypes;
							if (subTypes != null && subTypes.Length == 1 && typeof(ISFCImplementationObject).IsAssignableFrom(subTypes[0]))
							{
								_localSFCActions.Add(subMostmeta.Name);
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// Assembles the full implementation; the first read also generates the pending blocks,
		/// later reads reuse the already filled buffers.
		/// </summary>
		public string Implementations
		{
			get
			{
				bool bFirstRead = !_bClosed;
				if (!_bClosed) 
				{
					this.GeneratePendingElements();
				}
				_bClosed = true;

				LStringBuilder stb = new LStringBuilder();
				// Implicit declarations are switched on for the generated body and off again at
				// its end.
				stb.Append("{implicit on}\r\n");

				stb.Append(_sbErrors);
				stb.Append(_sbInitACB);

				// Rising-edge detection: with SFCTip TRUE and __SFCTipSave FALSE from the last
				// cycle, __SFCTipEdge is TRUE for exactly one cycle.
				if (this.FlagUsed(Flags.SFCTip)) 
				{
					stb.AppendFormat("\t__SFCTipEdge := SFCTip AND NOT __SFCTipSave;\r\n");
					stb.AppendFormat("\t__SFCTipSave := SFCTip;\r\n");
				}
				// Init/reset and pause blocks may RETURN, so they come before any step or action
				// code runs.
				stb.Append( _sbInitResetFlag );
				stb.Append( _sbPauseFlag );
				stb.Append( _sbTransFlag );
				// Exit actions are emitted before entry actions, so a step that is left runs its
				// exit call before the next step's entry call in the same cycle.
				stb.Append( _sbExitActions );
				stb.Append( _sbEntryActions );
				stb.Append(_sbInitStep);
				stb.Append( _sbMainActions );
				stb.Append(_sbPostActions);
				stb.Append( _sbIecActions );
				
				// use linear dependent action generation
				if (bFirstRead && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
				{
					LList<ISFCActionAssociation> actionList = new LList<ISFCActionAssociation>(_actions.Values);
					actionList.Sort(ActionComparer.Default);
					foreach (ISFCActionAssociation sfcaa in actionList)
					{
						this.GenerateActionActivation(sfcaa);
						this.GenerateActionDeactivation(sfcaa);
					}
				}

				// All deactivations precede all activations, so final calls of actions that turn
				// off run before the calls of active ones.
				stb.Append(_sbActionDeactivate);
				stb.Append(_sbActionActivate);
				// Transition variables are assigned before the step/transition code that tests
				// them.
				stb.Append( _sbTransitionAssignment );
				stb.Append( _sbStepTransition );

				stb.Append("{implicit off}\r\n");
				return stb.ToString();
			}
		}

		/// <summary>
		/// A parallel branch fans out from the same incoming transitions and joins the steps ending
		/// each segment; an alternative branch fans out from the same steps and joins the
		/// transitions ending each segment.
		/// </summary>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			SFCGeneratorContainer oldContainer = _currentContainer;
			// The flag passed is the negation of Parallel, so TRUE marks an alternative branch.
			SFCGeneratorContainer branchContainer = new SFCGeneratorBranch(!sfcbranch.Parallel);
			_currentContainer.Add(branchContainer);

			_currentContainer = branchContainer;
			LList<SFCGeneratorStep> oldStepList = _currentSteps;
			_currentSteps = new LList<SFCGeneratorStep>();
			LList<SFCGeneratorTrans> oldTransList = _currentTrans;
			_currentTrans = new LList<SFCGeneratorTrans>();

			if (sfcbranch.Parallel)
			{
				for (int i=0; i<sfcbranch.SegmentCount; i++)
				{
					// Each parallel segment starts from a copy of the transitions that led into
					// the branch.
					_currentTrans.Clear();
					_currentTrans.AddRange(oldTransList);

					sfcbranch.GetSegment(i).Accept(this);

					if (_currentSteps.Count > 0)
					{
						// Steps ending each segment collect in the outer step list, so the
						// following transition gets all of them as predecessors.
						oldStepList.AddRange(_currentSteps);
					}
					_currentSteps.Clear();
				}
				// After a parallel branch no transition is pending and the collected steps become
				// the current steps.
				_currentTrans.Clear();
				_currentSteps = oldStepList;
			}
			else
			{
				for (int i=0; i<sfcbranch.SegmentCount; i++)
				{
					// Each alternative segment starts from a copy of the steps that led into the
					// branch.
					_currentSteps.Clear();
					_currentSteps.AddRange(oldStepList);

					sfcbranch.GetSegment(i).Accept(this);

					if (_currentTrans.Count > 0)
					{
						// Transitions ending each segment collect in the outer list, so the
						// following step becomes successor of all of them.
						oldTransList.AddRange(_currentTrans);
					}
					_currentTrans.Clear();
				}
				// After an alternative branch the collected transitions stay pending and no step
				// is pending.
				_currentTrans = oldTransList;
				_currentSteps.Clear();
			}

			_currentContainer = oldContainer;
		}

		/// <summary>
		/// Creates a generator transition whose predecessors are the pending steps and emits the
		/// assignment of the transition variable.
		/// </summary>
		public void VisitTransition(ISFCTransition sfctrans)
		{
			string stTrans = sfctrans.VariableName;
			SFCGeneratorTrans testrans = new SFCGeneratorTrans();
			_currentContainer.Add(testrans);

			_currentTrans.Add(testrans);
			foreach (SFCGeneratorStep step in _currentSteps)
			{
				testrans.AddPredecessor(step);
			}
			// Condition wrapped by GenerateTransCondition, e.g. "((Trans1) OR __SFCTipEdge)" when
			// SFCTip is used without SFCTipMode.
			testrans.TransitionCondition = GenerateTransCondition( stTrans );

			// With CalcActiveTransOnly the transition expression is evaluated only when the step
			// condition of its predecessors holds, stored in a temporary variable.
			if (this.CalcActiveTransOnly)
			{
				string stTransTmp = stTrans + SFCDeclarationsCollector.TRANSITION_TMPVAR_POSTFIX;
				// StepCondition is read after the predecessors were added above.
				_sbTransitionAssignment.AppendFormat("\t{0} := {1};\r\n", stTransTmp, testrans.StepCondition);
				_sbTransitionAssignment.AppendFormat("IF {0} THEN\r\n", stTransTmp);
				_sbTransitionAssignment.AppendFormat("\t{0}{1} := {2}{3};\r\n",
					Common.GetPositionPragma(sfctrans.Id),
					stTrans,
					Common.GetPositionPragma(sfctrans.Name.Id),
					sfctrans.Name.Value.Value
					);
				_sbTransitionAssignment.AppendFormat("END_IF\r\n");
				testrans.TransVarTmp = stTransTmp;
			}
			else
			{
				_sbTransitionAssignment.AppendFormat("{0}{1} := {2}{3};\r\n", 
					Common.GetPositionPragma(sfctrans.Id),
					stTrans,
					Common.GetPositionPragma(sfctrans.Name.Id),
					sfctrans.Name.Value.Value);
				testrans.TransVarTmp = null;
			}

			// The pending steps are consumed, so the next transition does not inherit them.
			_currentSteps.Clear();
		}

		/// <summary>
		/// Adds a sequence container and visits its elements in order, giving each one a look at
		/// the element after it.
		/// </summary>
		public void VisitSegment(ISFCSegment sfcsegment)
		{
			SFCGeneratorContainer oldContainer = _currentContainer;
			SFCGeneratorContainer sequenceContainer = new SFCGeneratorSegment();
			_currentContainer.Add(sequenceContainer);
			_currentContainer = sequenceContainer;

			for (int i=0; i<sfcsegment.ElementCount; i++)
			{
				// The last element has no successor, and _nextElement is reset after every element
				// so it never leaks to a later visit.
				if (i<sfcsegment.ElementCount-1)
				{
					_nextElement = sfcsegment.GetElement(i + 1);
				}
				sfcsegment.GetElement(i).Accept(this);
				_nextElement = null;
			}
			_currentContainer = oldContainer;
		}

		/// <summary>
		/// Emits all code for one step and adds a generator step that the pending transitions point
		/// to.
		/// </summary>
		public void VisitStep(ISFCStep sfcstep)
		{
			_stCurrentStep = sfcstep.VariableName;
			string stVarType = sfcstep.GetVariableType(_stNamespace);

			_sbErrors.AppendFormat( "{{IF NOT hastype(variable:{0}, {1})}}\r\n\t", _stCurrentStep, stVarType);
			_sbErrors.Append(Common.GetCompileErrorPragma("Error.ImpVarHasWrongType", sfcstep.Id, _stCurrentStep, stVarType));
			_sbErrors.AppendFormat("\t;\r\n{{END_IF}}\r\n");

			// dynamic timer
			_sbInitStep.Append( Common.GetPositionPragma( sfcstep.Id ) );
			// While the step is active, t is the time since activation: TIME() minus the _t stamp
			// written on activation.
			_sbInitStep.AppendFormat("\r\nIF {0}._x THEN\r\n", _stCurrentStep);
			_sbInitStep.AppendFormat( "\t{0}.t := TIME() - {0}._t;\r\n", _stCurrentStep);
			string stMaxTime;
			// The max-time text comes from the raw value, the expression text or the token
			// depending on compiler version; an empty result skips all timeout code.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
			{
				stMaxTime = string.IsNullOrEmpty(sfcstep.MaxTime.Value.Value) 
					? string.Empty 
					: sfcstep.MaxTime.Value.Value.Trim();
			}
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60))
			{
				stMaxTime = Common.GetExpressionText(sfcstep.MaxTime.Value.Value);
			}
			else
			{
				stMaxTime = Common.GetToken( sfcstep.MaxTime );
			}

			if (stMaxTime.Length > 0)
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
				{
                    stMaxTime = string.Format("{0}({1})", Common.GetPositionPragma(sfcstep.MaxTime.Id), stMaxTime);
				}
				// Timeout code is emitted only when SFCError is used; SFCEnableLimit adds a
				// run-time enable and SFCTipMode suppresses the error in tip mode.
				if ( this.FlagUsed( Flags.SFCError) )
				{
					if ( this.FlagUsed( Flags.SFCEnableLimit) )
					{
						_sbInitStep.AppendFormat( "\tIF SFCEnableLimit AND {0}.t >= {1} THEN\r\n", _stCurrentStep, stMaxTime );
						if (this.FlagUsed( Flags.SFCTipMode))
						{
							_sbInitStep.AppendFormat( "\t\tIF NOT SFCTipMode THEN\r\n" );
							_sbInitStep.AppendFormat( "\t\t\tSFCError := TRUE;\r\n" );
							if (this.FlagUsed( Flags.SFCErrorStep))
							{
								_sbInitStep.AppendFormat( "\t\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name) );
							}
							if (this.FlagUsed( Flags.SFCErrorPOU))
							{
								_sbInitStep.AppendFormat( "\t\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU) );
							}
							if (Common.UseAnalyzationFeature)
							{
								if (this.FlagUsed( Flags.SFCErrorAnalyzation))
								{
									// A following transition is analysed by its own expression; a
									// following alternative branch by the ANDed first transitions
									// of its segments.
									if (_nextElement is ISFCTransition)
									{
										ISFCTransition nextTransition = _nextElement as ISFCTransition;
										string nextTransitionExpression = this.GetElementExpression(nextTransition);
										_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransition.Name.Value.Value);
									}
									else if (_nextElement is ISFCBranch)
									{
										ISFCBranch nextBranch = _nextElement as ISFCBranch;
										if (!nextBranch.Parallel)
										{
											string nextTransitionExpression = null;
											for (int i = 0; i < nextBranch.SegmentCount; ++i)
											{
												ISFCSegment segment = nextBranch.GetSegment(i);
												if (segment.ElementCount > 0)
												{
													ISFCElement firstElement = segment.GetElement(0);
													if (firstElement is ISFCTransition)
													{
														ISFCTransition nextTransition = firstElement as ISFCTransition;
														if (nextTransitionExpression == null)
														{
															nextTransitionExpression = nextTransition.Name.Value.Value;
														}
														else
														{
															// With segments starting with t1, t2 and t3 the
															// expression grows to "((t1) AND (t2)) AND (t3)";
															// segments not starting with a transition are
															// skipped.
															nextTransitionExpression = "(" + nextTransitionExpression + ") AND (" + nextTransition.Name.Value.Value + ")";
														}
													}
												}
											}

											_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransitionExpression);
										}
									}
							
								}
							
								// The table variant repeats the same choice of expression, writing
								// to SFCErrorAnalyzationTable instead of the string.
								if (this.FlagUsed( Flags.SFCErrorAnalyzationTable))
								{
									if (_nextElement is ISFCTransition)
									{
										ISFCTransition nextTransition = _nextElement as ISFCTransition;
										_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", nextTransition.Name.Value.Value);
									}
									else if (_nextElement is ISFCBranch)
									{
										ISFCBranch nextBranch = _nextElement as ISFCBranch;
										if (!nextBranch.Parallel)
										{
											string nextTransitionExpression = null;
											for (int i = 0; i < nextBranch.SegmentCount; ++i)
											{
												ISFCSegment segment = nextBranch.GetSegment(i);
												if (segment.ElementCount > 0)
												{
													ISFCElement firstElement = segment.GetElement(0);
													if (firstElement is ISFCTransition)
													{
														ISFCTransition nextTransition = firstElement as ISFCTransition;
														if (nextTransitionExpression == null)
														{
															nextTransitionExpression = nextTransition.Name.Value.Value;
														}
														else
														{
															nextTransitionExpression = "(" + nextTransitionExpression + ") AND (" + nextTransition.Name.Value.Value + ")";
														}
													}
												}
											}

											_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", nextTransitionExpression);
										}
									}
								}
							}

							_sbInitStep.AppendFormat( "\t\tEND_IF\r\n" );
						}
						else
						{
							// Without SFCTipMode the error is set whenever the enabled limit is
							// exceeded.
							_sbInitStep.AppendFormat("\t\tSFCError := TRUE;\r\n");
							if (this.FlagUsed( Flags.SFCErrorStep))
							{
								_sbInitStep.AppendFormat( "\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name) );
							}
							if (this.FlagUsed( Flags.SFCErrorPOU))
							{
								_sbInitStep.AppendFormat( "\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU) );
							}
							if (Common.UseAnalyzationFeature)
							{
								if (this.FlagUsed( Flags.SFCErrorAnalyzation))
								{
									if (_nextElement is ISFCTransition)
									{
										ISFCTransition nextTransition = _nextElement as ISFCTransition;
										_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransition.Name.Value.Value);
									}
									else if (_nextElement is ISFCBranch)
									{
										ISFCBranch nextBranch = _nextElement as ISFCBranch;
										if (!nextBranch.Parallel)
										{
											string nextTransitionExpression = null;
											for (int i = 0; i < nextBranch.SegmentCount; ++i)
											{
												ISFCSegment segment = nextBranch.GetSegment(i);
												if (segment.ElementCount > 0)
												{
													ISFCElement firstElement = segment.GetElement(0);
													if (firstElement is ISFCTransition)
													{
														ISFCTransition nextTransition = firstElement as ISFCTransition;
														if (nextTransitionExpression == null)
														{
															nextTransitionExpression = nextTransition.Name.Value.Value;
														}
														else
														{
															nextTransitionExpression = "(" + nextTransitionExpression + ") AND (" + nextTransition.Name.Value.Value + ")";
														}
													}
												}
											}

											_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransitionExpression);
										}
									}
								}
							
								if (this.FlagUsed( Flags.SFCErrorAnalyzationTable))
								{
									if (_nextElement is ISFCTransition)
									{
										ISFCTransition nextTransition = _nextElement as ISFCTransition;
										_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", nextTransition.Name.Value.Value);
									}
									else if (_nextElement is ISFCBranch)
									{
										ISFCBranch nextBranch = _nextElement as ISFCBranch;
										if (!nextBranch.Parallel)
										{
											string nextTransitionExpression = null;
											for (int i = 0; i < nextBranch.SegmentCount; ++i)
											{
												ISFCSegment segment = nextBranch.GetSegment(i);
												if (segment.ElementCount > 0)
												{
													ISFCElement firstElement = segment.GetElement(0);
													if (firstElement is ISFCTransition)
													{
														ISFCTransition nextTransition = firstElement as ISFCTransition;
														if (nextTransitionExpression == null)
														{
															nextTransitionExpression = nextTransition.Name.Value.Value;
														}
														else
														{
															nextTransitionExpression = "(" + nextTransitionExpression + ") AND (" + nextTransition.Name.Value.Value + ")";
														}
													}
												}
											}

											_sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", nextTransitionExpression);
										}
									}
								}
							}
						}
						_sbInitStep.AppendFormat( "\tEND_IF\r\n" );
					}
					else
					{
						// Without SFCEnableLimit the limit is always checked.
						_sbInitStep.AppendFormat("\tIF {0}.t >= {1} THEN\r\n", _stCurrentStep, stMaxTime);
						_sbInitStep.AppendFormat("\t\tSFCError := TRUE;\r\n");
						if (this.FlagUsed( Flags.SFCErrorStep))
						{
							_sbInitStep.AppendFormat( "\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name) );
						}
						if (this.FlagUsed( Flags.SFCErrorPOU))
						{
							_sbInitStep.AppendFormat( "\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU) );
						}
						_sbInitStep.AppendFormat( "\tEND_IF\r\n" );

					}
				}
			}
			_sbInitStep.AppendFormat( "END_IF\r\n" );

			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 10))
			{
				_sbInitStep.AppendFormat("{0}.x := {0}._x;\r\n", _stCurrentStep);
			}
			else
			{
				_sbPostActions.Append(Common.GetPositionPragma(sfcstep.Id)); 
				_sbPostActions.AppendFormat("{0}.x := {0}._x;\r\n", _stCurrentStep);
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)
				&& sfcstep.InitStep && this.FlagUsed( Flags.SFCCurrentStep))
			{
				_sbInitFlagCode.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name) );
			}
			// Init sets _x and x TRUE for the initial step and FALSE for all others.
			_sbInitFlagCode.AppendFormat("\t{0}._x := {0}.x := {1};\r\n", _stCurrentStep, sfcstep.InitStep ? "TRUE" : "FALSE");

			// Non-initial steps also get their _t refreshed on init and while paused.
			if (!sfcstep.InitStep)
			{
				_sbInitFlagCode.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
				_sbPauseFlagCode.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
			}
			// ENTRY action
			if (Common.GetIdentifier(sfcstep.EntryAction).Length > 0)
			{
				string stEntryActionCode = Common.GetIdentifier(sfcstep.EntryAction);
				_sbEntryActions.AppendFormat("\r\nIF {0}._x AND NOT {0}.x THEN\r\n", _stCurrentStep);
				_sbEntryActions.AppendFormat("\t{0}{1}();\r\n", Common.GetPositionPragma(sfcstep.EntryAction.Id), stEntryActionCode);
				_sbEntryActions.AppendFormat("END_IF\r\n");
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					this.GenerateLocalActionsReset(stEntryActionCode);
				}
			}

			// EXIT action
			if (Common.GetIdentifier(sfcstep.ExitAction).Length > 0)
			{
				string stExitActionCode = Common.GetIdentifier(sfcstep.ExitAction);
				_sbExitActions.AppendFormat("\r\nIF NOT {0}._x AND {0}.x THEN\r\n", _stCurrentStep);
				_sbExitActions.AppendFormat("\t{0}{1}();\r\n",
					Common.GetPositionPragma(sfcstep.ExitAction.Id),
					stExitActionCode);
				_sbExitActions.AppendFormat("END_IF\r\n");
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					this.GenerateLocalActionsReset(stExitActionCode);
				}
			}

			// MAIN action
			if (Common.GetIdentifier(sfcstep.MainAction).Length > 0)
			{
				string stMainActionCode = Common.GetIdentifier(sfcstep.MainAction);
				_sbMainActions.AppendFormat("\r\nIF {0}._x THEN\r\n", _stCurrentStep);
				_sbMainActions.AppendFormat("\t{0}{1}();\r\n", Common.GetPositionPragma(sfcstep.MainAction.Id), stMainActionCode);
				_sbMainActions.AppendFormat("END_IF\r\n");
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					this.GenerateLocalActionsReset(stMainActionCode);
				}
			}

			// generiere Transition Condition
			SFCGeneratorStep testep = new SFCGeneratorStep();
			_currentSteps.Add(testep);
			// Code run when a transition into this step fires: sets SFCTrans and records the step
			// name when those flags are used.
			LStringBuilder sbResetFlag = new LStringBuilder();
			if (this.FlagUsed(Flags.SFCTrans))
			{
				sbResetFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
			}
			if (this.FlagUsed(Flags.SFCCurrentStep))
			{
				sbResetFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name) );
			}
			string stResetFlag = sbResetFlag.ToString();

			LStringBuilder sbActivation = new LStringBuilder();
			// Activation sets _x, clears t and stamps _t, so the timer code starts counting from
			// zero.
			sbActivation.AppendFormat("\t{0}._x := TRUE;\r\n", _stCurrentStep);
			sbActivation.AppendFormat("\t{0}.t := t#0ms;\r\n", _stCurrentStep);
			sbActivation.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
			testep.Activation = sbActivation.ToString();

			// Each transition waiting for a successor now points to this step; its Flags are
			// replaced by this step's code.
			foreach (SFCGeneratorTrans sgt in _currentTrans)
			{
				sgt.AddSuccessor(testep);
				sgt.Flags = stResetFlag;
			}

			// Action associations are visited while _stCurrentStep still names this step, since
			// their code uses it.
			for (int i=0; i<sfcstep.ActionCount; i++)
			{
				sfcstep.GetActionAssociation(i).Accept(this);
			}

			string stMinTime;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
			{
				stMinTime = string.IsNullOrEmpty(sfcstep.MinTime.Value.Value)
					? string.Empty
					: sfcstep.MinTime.Value.Value.Trim();
			}
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60))
			{
				stMinTime = Common.GetExpressionText( sfcstep.MinTime.Value.Value );
			}
			else
			{
				stMinTime = Common.GetToken( sfcstep.MinTime );
			}

			if (stMinTime.Length > 0)
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
				{
					stMinTime = string.Format("{0}({1})", Common.GetPositionPragma(sfcstep.MinTime.Id), stMinTime);
				}
				// With min time, e.g. "Step2" and T#2s, the condition is "(Step2.x AND Step2.t >=
				// T#2s)", so the step cannot be left earlier.
				testep.Condition = "(" + _stCurrentStep + ".x AND " + _stCurrentStep + ".t >= " + stMinTime +")";
			}
			else
			{
				testep.Condition = _stCurrentStep + ".x";
			}

			LStringBuilder sbDeactivation = new LStringBuilder();
			sbDeactivation.AppendFormat("\t{0}._x := FALSE;\r\n", _stCurrentStep);
			sbDeactivation.AppendFormat("\t{0}.t := t#0ms;\r\n", _stCurrentStep);
			testep.Deactivation = sbDeactivation.ToString();

			// Clearing the current step and pending transitions ends this step's context; the
			// transitions now have their successor.
			_stCurrentStep = null;
			_currentTrans.Clear();
		}

		/// <summary>
		/// Returns true when a sub-object of mos has exactly the given name; false when none
		/// matches.
		/// </summary>
		static bool IsTransitionObject(IMetaObjectStub mos, string stTransitionName)
		{
			foreach ( Guid guid in mos.SubObjectGuids )
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub( mos.ProjectHandle, guid );
				if(mo.Name == stTransitionName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds an __AnalyzeExpression call for a transition or for the segments of an
		/// alternative branch, combining sub-results with AND; returns null for other elements.
		/// </summary>
		private string GetElementExpression(ISFCElement sfcelem)
		{
			if (sfcelem is ISFCTransition)
			{
				ISFCTransition nextTransition = _nextElement as ISFCTransition;
				string nextTransitionExpression = nextTransition.Name.Value.Value;
				if (!IsTransitionObject(_most, nextTransition.Name.Value.Value))
				{
					return string.Format("__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransition.Name.Value.Value);
				}
			}
			else if (_nextElement is ISFCBranch)
			{
				ISFCBranch nextBranch = _nextElement as ISFCBranch;
				if (!nextBranch.Parallel)
				{
					string nextTransitionExpression = null;
					for (int i = 0; i < nextBranch.SegmentCount; ++i)
					{
						ISFCSegment segment = nextBranch.GetSegment(i);
						if (segment.ElementCount > 0)
						{
							string subTransitionExpression = this.GetElementExpression(segment.GetElement(0));
							if (subTransitionExpression != null)
							{
								if (nextTransitionExpression == null)
								{
									nextTransitionExpression = subTransitionExpression;
								}
								else
								{
									nextTransitionExpression = "(" + nextTransitionExpression + ") AND (" + subTransitionExpression + ")";
								}
							}
						}
					}

					return string.Format("__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", nextTransitionExpression);
				}
			}
			return null;
		}

		/// <summary>
		/// Emits the per-cycle ACB call and, for an action that is not a BOOL variable, one final
		/// call when the action turns off.
		/// </summary>
		private void GenerateActionDeactivation(ISFCActionAssociation sfcaa)
		{
			string stActionName = Common.GetIdentifier(sfcaa.Name);
			string stActionVariable = sfcaa.VariableName;

			// _x takes the ACB output Q; x still holds last cycle's state, so x AND NOT _x is the
			// falling edge.
			_sbActionDeactivate.AppendFormat("{0}.AC();\r\n", stActionVariable);
			_sbActionDeactivate.AppendFormat("{0}._x := {0}.AC.Q;\r\n", stActionVariable);
			_sbActionDeactivate.AppendFormat("\r\n{{IF NOT hastype(variable:{0}, BOOL)}}\r\n", stActionName);
			_sbActionDeactivate.AppendFormat("\tIF {0}.x AND NOT {0}._x THEN\r\n", stActionVariable);
			_sbActionDeactivate.AppendFormat("\t\t{0}{1}();\r\n", Common.GetPositionPragma(sfcaa.Name.Id), stActionName);
			_sbActionDeactivate.AppendFormat("\tEND_IF\r\n");
			_sbActionDeactivate.AppendFormat("{{ELSE}}\r\n");
			// When the action name is a BOOL variable, it simply mirrors _x.
			_sbActionDeactivate.AppendFormat("\t{0} := {1}._x;\r\n", stActionName, stActionVariable);
			_sbActionDeactivate.AppendFormat("{{END_IF}}\r\n");
		}

		/// <summary>
		/// Emits activation: the action is active while Q is set or, once active, while AC.P holds,
		/// and is called every active cycle.
		/// </summary>
		private void GenerateActionActivation(ISFCActionAssociation sfcaa)
		{
			string stActionName = Common.GetIdentifier(sfcaa.Name);
			string stActionVariable = sfcaa.VariableName;

			_sbActionActivate.AppendFormat("{0}.AC();\r\n", stActionVariable);
			// The OR with _x AND AC.P keeps an action active after Q drops as long as P is set.
			_sbActionActivate.AppendFormat("{0}._x := {0}.AC.Q OR ({0}._x AND {0}.AC.P);\r\n", stActionVariable);

			_sbActionActivate.AppendFormat("{{IF NOT hastype(variable:{0}, BOOL)}}\r\n", stActionName);
			_sbActionActivate.AppendFormat("\tIF {0}._x THEN\r\n", stActionVariable);
			_sbActionActivate.AppendFormat("\t\t{0}.x := {0}._x;\r\n", stActionVariable);
			_sbActionActivate.AppendFormat("\r\n\t\t{0}{1}();\r\n", Common.GetPositionPragma(sfcaa.Name.Id), stActionName);
			_sbActionActivate.AppendFormat("\tEND_IF\r\n");
			_sbActionActivate.AppendFormat("\t{0}.x := {0}._x;\r\n", stActionVariable);
			_sbActionActivate.AppendFormat("{{ELSE}}\r\n");
			_sbActionActivate.AppendFormat("\t{0}.x := {0}._x;\r\n", stActionVariable);
			_sbActionActivate.AppendFormat("\t{0} := {1}._x;\r\n", stActionName, stActionVariable);
			_sbActionActivate.AppendFormat("{{END_IF}}\r\n");
		}

		/// <summary>
		/// Emits checks and qualifier code for one action association of the current step; the
		/// first association of a variable also sets up its init code.
		/// </summary>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			string stActionName = Common.GetIdentifier(sfcaa.Name);
			string stActionVariable = sfcaa.VariableName;
			string stActionType = sfcaa.GetVariableType(_stNamespace);

			// generate prototypes
			_sbErrors.AppendFormat( "{{IF NOT hastype(variable:{0}, {1})}}\r\n\t", stActionVariable, stActionType);
			_sbErrors.Append(Common.GetCompileErrorPragma("Error.ImpVarHasWrongType", sfcaa.Id, stActionVariable, stActionType));
			_sbErrors.AppendFormat("\t;\r\n{{END_IF}}\r\n");

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 50))
			{
				_sbErrors.AppendFormat("{{IF defined (TTTZZZTThjgasdg)}}\r\n");
				_sbErrors.AppendFormat("\tIF FALSE THEN\r\n");
				_sbErrors.AppendFormat("\t\t{0}{1} := FALSE;\r\n", Common.GetPositionPragma(sfcaa.Name.Id), sfcaa.Name.Value.Value);
				_sbErrors.AppendFormat("\tEND_IF\r\n");
				_sbErrors.AppendFormat("{{END_IF}}\r\n");
			}

			// Only the first association of an action variable gets ACB reset, init and (on older
			// compilers) activation code, so shared actions are not duplicated.
			if ( !_actions.ContainsKey(stActionVariable)) {

				_actions[stActionVariable] = sfcaa;
				// reset action association control block init
				_sbInitACB.AppendFormat( "{0}.AC.RESET();\r\n", stActionVariable);

				// When linear dependent action generation is used, action deactivation and activation
				// statements must be moved out of the Branch() procedure.
				if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
				{
					this.GenerateActionDeactivation(sfcaa);
					this.GenerateActionActivation(sfcaa);
				}

				// On init the action is cleared and the ACB is called with R0 held TRUE, then R0
				// is released.
				_sbInitFlagCode.AppendFormat("\t\t\t{0}._x := {0}.x := FALSE;\r\n", stActionVariable);
				_sbInitFlagCode.AppendFormat("\t\t\t{0}.AC.R0 := TRUE;\r\n", stActionVariable);
				if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
				{
					_sbInitFlagCode.AppendFormat("\t\t\t{{IF NOT hastype(variable:{0}, BOOL)}}\r\n", stActionName);
					_sbInitFlagCode.AppendFormat("\t\t\t\t{0}();\r\n", stActionName);
					_sbInitFlagCode.AppendFormat("\t\t\t{{ELSE}}\r\n");
					_sbInitFlagCode.AppendFormat("\t\t\t\t{0} := FALSE;\r\n", stActionName);
					_sbInitFlagCode.AppendFormat("\t\t\t{{END_IF}}\r\n");
				}
				else
				{
					_sbInitFlagCode.AppendFormat("\t\t\t{0}.AC();\r\n", stActionVariable);
					_sbInitFlagCode.AppendFormat("\t\t\t{{IF hastype(variable:{0}, BOOL)}}\r\n", stActionName);
					_sbInitFlagCode.AppendFormat("\t\t\t\t{0} := FALSE;\r\n", stActionName);
					_sbInitFlagCode.AppendFormat("\t\t\t{{END_IF}}\r\n");
				}
				_sbInitFlagCode.AppendFormat("\t\t\t{0}.AC.R0 := FALSE;\r\n", stActionVariable);

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
				{
					this.GenerateLocalActionsReset(stActionName);
				}
			}
			LStringBuilder sbCode;
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 24))
			{
				sbCode = _sbInitStep;
			}
			else
			{
				sbCode = _sbIecActions;
			}

			sbCode.Append(Common.GetPositionPragma(sfcaa.Qualifier.Id));

			IToken token = null;
			// The qualifier text is scanned: the first token is the qualifier, the rest is its
			// optional parameter.
			IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(sfcaa.Qualifier.Value.Value, false, false, false, false);
			scanner.GetNext(out token);
			string stParameter = string.Empty;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20))
			{
				stParameter = sfcaa.Qualifier.Value.Value.Substring(scanner.SourceOffset);
			}
			// Accepted qualifiers are identifiers, '*' taken as S and '/' taken as R.
			if (token.Type == TokenType.Identifier ||
				(token.Type == TokenType.Operator && (scanner.GetOperator(token) == Keywords.STAR ||scanner.GetOperator(token) == Keywords.SLASH)))
			{
				string stQualifier = string.Empty;
				if (token.Type == TokenType.Identifier)
				{
					stQualifier = scanner.GetIdentifier(token);
				}
				else if (scanner.GetOperator(token) == Keywords.STAR)
				{
					stQualifier = "S";
				}
				else if (scanner.GetOperator(token) == Keywords.SLASH)
				{
					stQualifier = "R";
				}
				// A bare T is rejected with a qualifier-not-defined error and no further code.
				if (String.Compare(stQualifier, "T", StringComparison.OrdinalIgnoreCase) == 0)
				{
					sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNotDefined", sfcaa.Qualifier.Id, stQualifier));
					return;
				}
                string stAcbQualifier = stQualifier;
                // S and R address the ACB inputs S0 and R0; e.g. qualifier "S" yields "Var.AC.S0
                // S= Step.x;".
                if (string.Compare(stQualifier, "S", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stQualifier, "R", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    stAcbQualifier = stQualifier + "0";
                }

				// Unknown qualifiers become a compile error because the matching ACB input is not
				// defined.
				sbCode.AppendFormat("{{IF NOT defined(variable:{0}.AC.{1})}}\r\n\t", stActionVariable, stAcbQualifier);
				sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNotDefined", sfcaa.Qualifier.Id, stQualifier));
				sbCode.AppendFormat("{{ELSE}}\r\n");

				// S= sets the ACB input while the current step is active.
				sbCode.AppendFormat("\t{0}.AC.{1} S= {2}.x;\r\n", stActionVariable, stAcbQualifier, _stCurrentStep);

				scanner.GetNext(out token);

				// On older compilers the parameter is just the text of the second token.
				if (string.IsNullOrEmpty(stParameter))
				{
					stParameter = scanner.GetTokenText(token);
				}

				if (token.Type != TokenType.Undefined)
				{
					// An integer literal parameter is accepted only for a time-controlled
					// qualifier and written to AC.T.
					if (token.Type == TokenType.IntegerLiteral)
					{
						sbCode.AppendFormat("{{IF NOT hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n\t", stActionVariable, stAcbQualifier);
						sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNotTimeControlled", sfcaa.Qualifier.Id, stQualifier));
						sbCode.AppendFormat("{{ELSE}}\r\n");

						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
						{
							sbCode.AppendFormat("\t{0}.AC.T := {1};\r\n", stActionVariable, stParameter);
						}
						else
						{
							sbCode.AppendFormat("\tIF {0}.x THEN\r\n", _stCurrentStep);
							sbCode.AppendFormat("\t\t{0}.AC.T := {1};\r\n", stActionVariable, stParameter);
							sbCode.AppendFormat("\tEND_IF\r\n");
						}

						sbCode.AppendFormat("{{END_IF}}\r\n");
					}
					else
					{
						// A non-literal parameter must be a TIME variable for a time-controlled
						// qualifier; otherwise it goes to the qualifier's _P input.
						sbCode.AppendFormat("{{IF hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n", stActionVariable, stAcbQualifier);
						sbCode.AppendFormat("\t{{IF NOT hastype(variable:{0}, TIME)}}\r\n\t\t", stParameter);
						sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNeedsTime", sfcaa.Qualifier.Id, stQualifier));
						sbCode.AppendFormat("\t{{ELSE}}\r\n");

						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
						{
							sbCode.AppendFormat("\t\t{0}.AC.T := {1};\r\n", stActionVariable, stParameter);
						}
						else
						{
							sbCode.AppendFormat("\t\tIF {0}.x THEN\r\n", _stCurrentStep);
							sbCode.AppendFormat("\t\t\t{0}.AC.T := {1};\r\n", stActionVariable, stParameter);
							sbCode.AppendFormat("\t\tEND_IF\r\n");
						}

						sbCode.AppendFormat("\t{{END_IF}}\r\n");
						sbCode.AppendFormat("{{ELSE}}\r\n");

						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
						{
							sbCode.AppendFormat("\t{0}.AC.{1}_P := {2};\r\n", stActionVariable, stAcbQualifier, stParameter);
						}
						else
						{
							sbCode.AppendFormat("\tIF {0}.x THEN\r\n", _stCurrentStep);
							sbCode.AppendFormat("\t\t{0}.AC.{1}_P := {2};\r\n", stActionVariable, stAcbQualifier, stParameter);
							sbCode.AppendFormat("\tEND_IF\r\n");
						}

						sbCode.AppendFormat("{{END_IF}}\r\n");
					}
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20))
					{
						IExpression expression = null;
						IScanner expScanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stParameter, false, false, false, false);
						IParser2 parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(expScanner) as IParser2;
						System.Diagnostics.Debug.Assert(parser != null);
						expression = parser.ParseExpression();
						expScanner.GetNext(out token);
						if (token.Type != TokenType.Undefined)
						{
							sbCode.Append(Common.GetErrorPragma("Error.OnlyOneParameterPerQualifierAllowed", sfcaa.Qualifier.Id));
						}
						if (expression == null)
						{
							sbCode.Append(Common.GetErrorPragma("Error.WrongQualifierParameter", sfcaa.Qualifier.Id, stParameter));
						}
					}
					else
					{
						scanner.GetNext(out token);
					}
				}		
				else
				{
					// No parameter: an error when the qualifier needs a time, or when it has a _P
					// input that needs a parameter.
					sbCode.AppendFormat("{{IF hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n\t", stActionVariable, stAcbQualifier);
					sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNeedsTime", sfcaa.Qualifier.Id, stQualifier));
					sbCode.AppendFormat("{{ELSE}}\r\n");

					sbCode.AppendFormat("\t{{IF defined(variable:{0}.AC.{1}_P)}}\r\n\t\t", stActionVariable, stAcbQualifier);
					sbCode.Append(Common.GetCompileErrorPragma("Error.QualifierNeedsParameter", sfcaa.Qualifier.Id, stQualifier));
					sbCode.AppendFormat("\t{{END_IF}}\r\n");
					sbCode.AppendFormat("{{END_IF}}\r\n");
				}

				// On older compilers a token after the parameter means more than one parameter was
				// given.
				if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20) && token.Type != TokenType.Undefined)
				{
					sbCode.Append(Common.GetErrorPragma("Error.OnlyOneParameterPerQualifierAllowed", sfcaa.Qualifier.Id));
				}
				sbCode.AppendFormat("{{END_IF}}\r\n");
			}
			else
			{
				// Text that is not a valid qualifier is reported with its rest; an empty qualifier
				// is reported as missing.
				if (token.Type != TokenType.Undefined)
				{
					sbCode.Append(Common.GetErrorPragma("Error.QualifierNotDefined", sfcaa.Qualifier.Id, stParameter));
				}
				else
				{
					sbCode.Append(Common.GetErrorPragma("Error.NoQualifier", sfcaa.Qualifier.Id, stActionVariable));
				}
			}
		}

		/// <summary>
		/// Makes each pending transition activate the jump target: every step listed under a branch
		/// label, or otherwise the step named by the jump.
		/// </summary>
		public void VisitJump(ISFCJump sfcjump)
		{
			string stJump = Common.GetIdentifier(sfcjump.Name);
			if (_branchLabels.ContainsKey(stJump))
			{
				// Each listed step gets its own generator step; its SFCCurrentStep value is the
				// listed name.
				foreach( string subName in _branchLabels[stJump] )
				{
					SFCGeneratorStep testep = new SFCGeneratorStep();

					LStringBuilder sbResetFlag = new LStringBuilder();
					if (this.FlagUsed(Flags.SFCTrans))
					{
						sbResetFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
					}
					if (this.FlagUsed(Flags.SFCCurrentStep))
					{
						sbResetFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", subName );
					}

					string stResetFlag = sbResetFlag.ToString();
					LStringBuilder sbActivation = new LStringBuilder();
					sbActivation.AppendFormat("\t{0}._x := TRUE;\r\n", subName);
					sbActivation.AppendFormat("\t{0}.t := t#0ms;\r\n", subName);
					sbActivation.AppendFormat("\t{0}._t := TIME();\r\n", subName);
					testep.Activation = sbActivation.ToString();

					foreach (SFCGeneratorTrans sgt in _currentTrans)
					{
						sgt.AddSuccessor(testep);
						// Flags is replaced for each listed step, so the transitions keep the code
						// of the last name in the list.
						sgt.Flags = stResetFlag;
					}
				}
			}
			else
			{
				// A plain jump activates the step variable with the jump's name, resetting its
				// timer.
				SFCGeneratorStep testep = new SFCGeneratorStep();

				LStringBuilder sbResetFlag = new LStringBuilder();
				if (this.FlagUsed(Flags.SFCTrans))
				{
					sbResetFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
				}
				if (this.FlagUsed(Flags.SFCCurrentStep))
				{
					sbResetFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", stJump );
				}

				string stResetFlag = sbResetFlag.ToString();
				LStringBuilder sbActivation = new LStringBuilder();
				sbActivation.AppendFormat("\t{0}._x := TRUE;\r\n", stJump);
				sbActivation.AppendFormat("\t{0}.t := t#0ms;\r\n", stJump);
				sbActivation.AppendFormat("\t{0}._t := TIME();\r\n", stJump);
				testep.Activation = sbActivation.ToString();

				foreach (SFCGeneratorTrans sgt in _currentTrans)
				{
					sgt.AddSuccessor(testep);
					sgt.Flags = stResetFlag;
				}

			}

			// The transitions now have their successors; they are not passed on to the next
			// element.
			_currentTrans.Clear();
		}

		/// <summary>
		/// The macro body is visited in place, so its elements join the current chain of steps and
		/// transitions.
		/// </summary>
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			sfcmacro.GetSegment().Accept(this);
		}


		/// <summary>
		/// For a local SFC action, appends a call preceded by setting __InitLocalActions, once per
		/// reference.
		/// </summary>
		private void GenerateLocalActionsReset(string stLocalAction)
		{
			if (_localSFCActions.Contains(stLocalAction))
			{
				_sbCallLocalActionsToInit.AppendFormat("\t__InitLocalActions := TRUE;\r\n");
				_sbCallLocalActionsToInit.AppendFormat("\t{0}();\r\n", stLocalAction);
			}
		}

		/// <summary>
		/// Wraps the transition in parentheses; with SFCTip a tip edge forces it, and with
		/// SFCTipMode the normal condition is ignored in tip mode.
		/// </summary>
		private string GenerateTransCondition( string stTrans )
		{
			if ( this.FlagUsed( Flags.SFCTip ) )
			{
				if ( this.FlagUsed( Flags.SFCTipMode ) )
				{
					return string.Format("(({0}) AND NOT SFCTipMode OR __SFCTipEdge)", stTrans);
				}
				else
				{
					return string.Format("(({0}) OR __SFCTipEdge)", stTrans);
				}
			}
			else
			{
				return string.Format("({0})", stTrans);
			}
		}

		/// <summary>
		/// Runs on the first read only: renders the generator tree and wraps the collected init and
		/// pause code in their flag blocks.
		/// </summary>
		private void GeneratePendingElements()
		{
			// A fresh builder ensures the rendered tree is the only content.
			_sbStepTransition = new LStringBuilder();
			// generate SFC out of _sbStepTransition
			_sfcGenerator.Generate(_sbStepTransition, false);

			// Error flags and analysis results are cleared on init and reset.
			if ( this.FlagUsed( Flags.SFCError ) )
			{
				_sbInitFlagCode.AppendFormat( "SFCError := FALSE;\r\n" );
				if ( this.FlagUsed( Flags.SFCErrorStep ) )
				{
					_sbInitFlagCode.AppendFormat( "SFCErrorStep := '';\r\n" );
				}
				if ( this.FlagUsed( Flags.SFCErrorPOU ) )
				{
					_sbInitFlagCode.AppendFormat( "SFCErrorPOU := '';\r\n" );
				}

				if (Common.UseAnalyzationFeature)
				{
					if ( this.FlagUsed( Flags.SFCErrorAnalyzation ) )
					{
						_sbInitFlagCode.AppendFormat("SFCErrorAnalyzation := '';\r\n");
					}

					if ( this.FlagUsed( Flags.SFCErrorAnalyzationTable ) )
					{
						// Each entry of the analysis table up to TABLE_UPPER_BOUND is emptied.
						_sbInitFlagCode.AppendFormat("FOR __AnalyzeExpressionTable.Index := 0 TO TABLE_UPPER_BOUND DO\r\n");
						_sbInitFlagCode.AppendFormat("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].name := ''; \r\n");
						_sbInitFlagCode.AppendFormat("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].address := ''; \r\n");
						_sbInitFlagCode.AppendFormat("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].comment := ''; \r\n");
						_sbInitFlagCode.AppendFormat("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].value := FALSE; \r\n");
						_sbInitFlagCode.AppendFormat("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].failed := FALSE; \r\n");
						_sbInitFlagCode.AppendFormat("END_FOR\r\n");
					}
				}
			}

			// Before 3.2.0 SFCInit resets and RETURNs every cycle it is set, while SFCReset resets
			// once and lets the chart run on.
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
			{
				if ( this.FlagUsed( Flags.SFCInit ) )
				{
					if ( this.FlagUsed( Flags.SFCReset ) )
					{
						_sbInitResetFlag.AppendFormat("IF SFCInit OR SFCReset THEN\r\n");
						_sbInitResetFlag.Append(_sbInitFlagCode);
						_sbInitResetFlag.AppendFormat("\tIF SFCInit THEN\r\n");
						_sbInitResetFlag.AppendFormat("\t\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("\tEND_IF\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}
					else
					{
						_sbInitResetFlag.AppendFormat("IF SFCInit THEN\r\n");
						_sbInitResetFlag.Append(_sbInitFlagCode);
						_sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}
				}
				else if ( this.FlagUsed( Flags.SFCReset ) )
				{
					_sbInitResetFlag.AppendFormat("IF SFCReset THEN\r\n");
					_sbInitResetFlag.Append(_sbInitFlagCode);
					_sbInitResetFlag.AppendFormat("END_IF\r\n");
				}
			}

			bool bExtendedInitReset = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
			{
				if ( this.FlagUsed( Flags.SFCInit ) )
				{
					if ( this.FlagUsed( Flags.SFCReset ) )
					{
						_sbInitResetFlag.AppendFormat("IF SFCInit OR SFCReset THEN\r\n");
						_sbInitResetFlag.Append(_sbInitFlagCode);

						// Local action re-init calls run after the step and action init code.
						if (_sbCallLocalActionsToInit.Length > 0)
						{
							_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
						}

						if (bExtendedInitReset)
						{
							// __InitLocalActions, set just before each local action call, makes
							// the reset cycle also return; the flag is cleared first.
							_sbInitResetFlag.AppendFormat("\tIF SFCInit OR __InitLocalActions THEN\r\n");
							_sbInitResetFlag.Append("\t\t__InitLocalActions := FALSE;\r\n");
						}
						else
						{
							_sbInitResetFlag.AppendFormat("\tIF SFCInit THEN\r\n");
						}
						_sbInitResetFlag.AppendFormat("\t\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("\tEND_IF\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}
					else
					{
						_sbInitResetFlag.AppendFormat("IF SFCInit THEN\r\n");
						_sbInitResetFlag.Append(_sbInitFlagCode);
						
						if (_sbCallLocalActionsToInit.Length > 0)
						{
							_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
						}

						if (bExtendedInitReset)
						{
							_sbInitResetFlag.Append("\t__InitLocalActions := FALSE;\r\n");
						}

						_sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}
				}
				else if ( this.FlagUsed( Flags.SFCReset ) )
				{
					_sbInitResetFlag.AppendFormat("IF SFCReset THEN\r\n");
					_sbInitResetFlag.Append(_sbInitFlagCode);

					if (_sbCallLocalActionsToInit.Length > 0)
					{
						_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
					}

					if (bExtendedInitReset)
					{
						_sbInitResetFlag.AppendFormat("IF __InitLocalActions THEN\r\n");
						_sbInitResetFlag.Append("\t__InitLocalActions := FALSE;\r\n");
						_sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}

					_sbInitResetFlag.AppendFormat("END_IF\r\n");
				}
			}

			// While SFCPause is set, error flags are cleared, timers of non-initial steps are
			// re-stamped and the chart returns without stepping.
			if (this.FlagUsed(Flags.SFCPause))	
			{
				_sbPauseFlag.AppendFormat("IF SFCPause THEN\r\n");
				if (FlagUsed(Flags.SFCError))
				{
					_sbPauseFlag.AppendFormat("\tSFCError := FALSE;\r\n");
				}
				if (FlagUsed(Flags.SFCErrorStep))
				{
					_sbPauseFlag.AppendFormat("\tSFCErrorStep := '';\r\n");
				}
				if (FlagUsed(Flags.SFCErrorPOU))
				{
					_sbPauseFlag.AppendFormat("\tSFCErrorPOU := '';\r\n");
				}
				_sbPauseFlag.Append(_sbPauseFlagCode);
				_sbPauseFlag.AppendFormat("\tRETURN;\r\n");
				_sbPauseFlag.AppendFormat("END_IF\r\n");
			}
    
			// SFCQuitError does the same clearing and return, but only when SFCError is used.
			if ( this.FlagUsed( Flags.SFCQuitError ) && this.FlagUsed( Flags.SFCError ) )
			{
				_sbPauseFlag.AppendFormat("IF SFCQuitError THEN\r\n");
				_sbPauseFlag.AppendFormat("\tSFCError := FALSE;\r\n");
				if ( this.FlagUsed( Flags.SFCErrorStep ) )
				{
					_sbPauseFlag.AppendFormat( "\tSFCErrorStep := '';\r\n" );
				}
				if ( this.FlagUsed( Flags.SFCErrorPOU ) )
				{
					_sbPauseFlag.AppendFormat( "\tSFCErrorPOU := '';\r\n" );
				}
				_sbPauseFlag.Append(_sbPauseFlagCode);
				_sbPauseFlag.AppendFormat("\tRETURN;\r\n");
				_sbPauseFlag.AppendFormat("END_IF\r\n");
			}

			// SFCTrans is cleared at the start of each cycle; a firing transition sets it TRUE
			// again through its Flags code.
			if (this.FlagUsed(Flags.SFCTrans))
			{
				_sbTransFlag.AppendFormat("SFCTrans := FALSE;\r\n");
			}
		}

		/// <summary>
		/// True when the chart's properties mark the flag as used.
		/// </summary>
		private bool FlagUsed(Flags flag)
		{
			return _property.GetFlagData(flag).Use;
		}

		private bool CalcActiveTransOnly
		{
			get
			{
				return _property.CalcActiveTransOnly;
			}
		}

		/// <summary>
		/// Used flag: its variable must be declared with the right type or a compile error follows;
		/// unused flag still declared: a warning unless marked 'ignore-duplicate'.
		/// </summary>
		private void AddFlagMessages(LStringBuilder sb, Flags flag)
		{
			string stVar;
			string stType;

			if (this.FlagUsed(flag))
			{
				// The flag's enum value indexes both name and type tables, so they must follow the
				// enum's order.
				stVar = FlagDefinition.FLAGS_VARIABLE[(int)flag];
				stType = FlagDefinition.FLAGS_VARIABLE_TYPE[(int)flag];
				sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", stVar);
				sb.AppendFormat("\t{{IF NOT hastype(variable:{0}, {1}, FALSE)}}\r\n\t\t", stVar, stType);
				sb.Append(Common.GetCompileErrorPragma("Error.ImpVarHasWrongType", stVar, stType));
				sb.AppendFormat("\t\t;\r\n\t{{END_IF}}\r\n");
				sb.AppendFormat("{{ELSE}}\r\n\t", stVar);
				sb.Append(Common.GetCompileErrorPragma("Error.ImpVarNotDefined", stVar));
				sb.AppendFormat("\t;\r\n{{END_IF}}\r\n");
			}
			else 
			{
				stVar = FlagDefinition.FLAGS_VARIABLE[(int)flag];
				sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", stVar);
				sb.AppendFormat("\t{{IF NOT hasattribute(variable:{0}, 'ignore-duplicate')}}\r\n", stVar);
				sb.Append(Common.GetCompileWarningPragma("Warning.ImpVarDisabled", stVar));
				sb.AppendFormat("\t\t;\r\n\t{{END_IF}}\r\n");
				sb.AppendFormat("{{END_IF}}\r\n");
			}
		}
	}
}
