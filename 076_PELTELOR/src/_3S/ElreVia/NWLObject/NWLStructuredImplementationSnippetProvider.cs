/*
 * Translates one structured network-language body into a sequence of language-model statements.
 * The base class walks networks, operands, boxes, assignments, demuxes, terminators and parallels,
 * and calls the overrides here; each override asks Builder for expressions and statements. Items
 * hand values forward through _exprLast, which each Process or Trigger call overwrites and
 * CurrentExpression exposes, so a box's inputs are the expressions its predecessors left behind.
 * Statements go through AddStatement into SwitchStatements when a parallel has installed one,
 * otherwise into Result, and any assignment queued in _pendingStatement follows right after the
 * next statement added. EN/ENO pins turn calls into IF statements guarded by implicit variables
 * from ImplVarList, and many steps branch on the compiler version reported by
 * APEnvironment.CompilerVersionMgr.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Generates implementation snippets for implementations held as structured 
    /// content for bodies with language type LT_NWL.
    /// </summary>
    internal class NWLStructuredImplementationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        #region fields

        /// <summary>
        /// The value the most recently processed item produced. Each Process and Trigger override
        /// overwrites it, and CurrentExpression hands it to whatever consumes that item's output.
        /// Null means the item left nothing usable: an empty operand, a top-level terminator, or a
        /// box whose result went into a retval variable. Trigger reads it as the CLK input, and
        /// PostProcess(IBoxTreeOperand) may wrap it in an AND with a parallel-branch variable.
        /// </summary>
        private IExpression _exprLast;         // last expression generated from a box and used to connect to the input of the next box
        /// <summary>
        /// An open sequence that lives inside an IF guarded by a box's EN variable. While it is
        /// non-null, Process(IBoxTreeAssign) puts its implicit-variable and output assignments into
        /// it instead of into the result, so they run only when EN holds. The box branch keeps it
        /// open only when useEn is set, and Process(IBoxTreeAssign) always closes it after its
        /// output loop.
        /// </summary>
        private ISequenceStatement _seqEn;     // holds en-dependend items
        /// <summary>
        /// Read only in the call branch of Process(IBoxTreeBox). When it is true, a CALLINST box
        /// that has an instance, has no EN/ENO pair and has a main output access returns early. In
        /// that case the box emits no call statement and only leaves the instance output access in
        /// _exprLast.
        /// </summary>
        private bool _bStopOnInstance;            // true, if only Instance should be added for a method call or the assignment before
        /// <summary>
        /// Checked only when an operator-like box has both EN and ENO. When it is true, the
        /// operator's assignment is not wrapped in IF on the EN/ENO variable. It is then added
        /// directly, and only if the box is top level.
        /// </summary>
        private bool _bIgnoreEnEno;            // this boxtreeobject will be processed ignoring EN/ENO

        #region some things which must be done after the current statement

        /// <summary>
        /// Output assignments that must run after the call which produced them, for example x :=
        /// NOT implVar for a negated output pin. It is created on demand and appended to. The call
        /// branch may fold it into the call statement. Otherwise AddStatement emits it immediately
        /// after the next statement it adds, and then resets it to null.
        /// </summary>
        protected ISequenceStatement _pendingStatement;
        #endregion

        #endregion


        #region methods

        /// <summary>
        /// Checks EN es well as ENO and creates an appropriate error statement, if neccessary.
        /// </summary>
        /// <param name="ibtb">The NWL-Box</param>
        private void CheckEnEno(IBoxTreeBox ibtb)
        {
        #region Bug 00005970: Inkonsistenz zwischen EN bzw. ENO und Parameter-Liste nicht erkannt und markiert

            // Only boxes implementing IBoxTreeBox5 carry explicit En/Eno values, so all other
            // boxes skip both checks in this method.
            if (ibtb is IBoxTreeBox5)
            {
                IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;

                // When En or Eno is unset, the signature itself is inspected for EN/ENO pins. The
                // method then returns either way, so the ENO-connection check further down runs
                // only when both values are present.
                if (!ibtb5.En.HasValue || !ibtb5.Eno.HasValue)
                {
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 50) || Common.GetEnByPropertyOrParam(ibtb))
                    {
                        // The object read here is the one being translated (this provider's
                        // project handle and object guid). Its guid is the key for the signature
                        // lookup below; if the object cannot be read, nothing is checked.
                        IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.GuidObject);
                        if (obj != null)
                        {
                            Guid calledPouGuid = obj.ObjectGuid;
                            IPreCompileContext precompilecontext;
                            // FindSignature supplies the precompile context that belongs to the
                            // guid. When none exists, the context registered for Guid.Empty is
                            // used instead. A scope is opened before the identifier info is
                            // queried.
                            APEnvironment.LanguageModelMgr.FindSignature(calledPouGuid, out precompilecontext);
                            if (precompilecontext == null)
                            {
                                precompilecontext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                            }
                            if (precompilecontext != null)
                            {
                                precompilecontext.CreatePrecompileScope(Guid.Empty);
                                // get the ISignature from the corresponding identifer info for a given POU
                                IIdentifierInfo[] info = precompilecontext.GetIdentifierInfo(calledPouGuid, ibtb.BoxType);
                                // Only the signature of the first identifier info found for the
                                // box type is examined.
                                if (info != null && info.Length > 0)
                                {
                                    ISignature sig = info[0].Signature;
                                    if (sig != null)
                                    {
                                        IVariable[] ins = sig.AllInputs;
                                        IVariable[] outs = sig.Outputs;

                                        // A signature with no inputs or no outputs, seen while the
                                        // project is still loading, is queued in
                                        // ObjectsToCheckAfterLoad with its guids and name so that
                                        // it can be examined again once loading has finished.
                                        if ((ins.Length == 0) || (outs.Length == 0))
                                        {
                                            if (!NWLImplementationObject.ProjectLoadAlreadyFinished)
                                            {
                                                ObjectToCheckAfterProjectLoad objectToCheckAfterProjectLoad = new ObjectToCheckAfterProjectLoad(calledPouGuid, sig.ObjectGuid, sig.OrgName);
                                                NWLImplementationObject.ObjectsToCheckAfterLoad.Add(objectToCheckAfterProjectLoad);
                                                // add it in any case to be able to distinguish wrong signatures caused by unarchived compile context
                                            }
                                        }

                                        // The inconsistency being detected: the box itself has no
                                        // En or Eno value, yet the signature's first input is
                                        // named EN or its first output is named ENO. The names are
                                        // compared after upper-casing and trimming, so an input
                                        // named "en " counts as EN.
                                        if (((ins.Length > 0) && (ins[0].OrgName.ToUpperInvariant().Trim() == "EN"))
                                            || ((outs.Length > 0) && (outs[0].OrgName.ToUpperInvariant().Trim() == "ENO")))
                                        {
                                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                                                || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 120)
                                                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)
                                                )
                                                )
                                            {
                                                // The position is set before the error is created so
                                                // that the error statement is attached to the box's
                                                // owner field.
                                                SetPosition(ibtb, NWLElementPosition.OwnerField);
                                                IStatement errorStatement = Builder.CreateErrorStatement(Strings.NWLErrEnEnoInconsistency);
                                                AddStatement(errorStatement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return;
                }

                if (Common.GetEnoByPropertyOrParam(ibtb) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 40))
                {
                    IBoxTreeBox7 ibtb7 = ibtb as IBoxTreeBox7;
                    if (ibtb7 != null)
                    {
                        if (ibtb7.MainOutputIndex.HasValue == true && ibtb7.MainOutputIndex.Value > 0)
                        {
                            SetPosition(ibtb, NWLElementPosition.PanelItem);
                            AddStatement(Builder.CreateErrorStatement(Strings.NWLErrEnoNotConnected));
                        }
                    }
                }
            }
        #endregion
        }

        /// <summary>
        /// Creates an <see cref="NWLStructuredImplementationSnippetProvider"/>.
        /// </summary>
        /// <param name="builder5">The language model builder.</param>
        /// <param name="ownerObject">The owning object.</param>
        /// <param name="snippetParams">The specific snippet parameters.</param>
        internal NWLStructuredImplementationSnippetProvider(ILanguageModelBuilder5 builder5, IObject ownerObject, SnippetParams snippetParams)
            : base(builder5, ownerObject, snippetParams)
        {
        }

        #region method SetPosition

        /// <summary>
        /// Assigns the position information for the NWL language model expression for the passed <paramref name="item"/> 
        /// </summary>
        /// <param name="item">The item for which the position information is requested.</param>
        /// <param name="lElementPosition">The NWL element position.</param>
        /// <returns>The expressment position.</returns>
        protected IExprementPosition SetPosition(INWLItem item, long lElementPosition)
        {
            // Every caller in this class discards the returned position and calls this right
            // before creating the statement or expression it places. The value combines the item's
            // Id with one of the NWLElementPosition codes.
            if (item != null)
            {
                return Builder.CreateExprementPosition(NWLElementPosition.Combine(item.Id, lElementPosition));
            }
            else
            {
                // A null item yields position -1. The trailing note marks this as standing for the
                // object as a whole.
                return Builder.CreateExprementPosition(-1); // object
            }
        }
        #endregion


        /// <summary>
        /// Transfers an <see cref="INetwork"/> item to the NWL language model.
        /// </summary>
        /// <param name="inw">The network to process.</param>
        protected override void Process(INetwork inw)
        {
            // The network's own position is set first, so the label and IL statements below are
            // created after it.
            SetPosition(inw, NWLElementPosition.Network);

            // Only networks with a non-empty label produce a label statement.
            if (inw.Label != null && inw.Label != "")
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 110))
                {
                    string labelAsSnippet = inw.Label.Trim();
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(labelAsSnippet, false, false, false, false);
                    IToken oToken;
                    // A label that scans as exactly one identifier followed by end of input gets a
                    // colon appended, so the snippet parses as a label. For example, "Start"
                    // becomes "Start:". Text that scans to more tokens, such as one already ending
                    // in a colon, is left unchanged.
                    if (scanner.GetNext(out oToken) == TokenType.IDENTIFIER && scanner.GetNext(out oToken) == TokenType.EOF)
                    {
                        labelAsSnippet = labelAsSnippet + ":";
                    }

                    // The snippet is prefixed with "{p N}", where N is the network Id combined
                    // with the panel-item code. The parsed statements therefore carry that
                    // position, for example "{p N}Start:".
                    long lElementPosition = NWLElementPosition.Combine(inw.Id, NWLElementPosition.PanelItem);
                    labelAsSnippet = "{p " + lElementPosition + "}" + labelAsSnippet;

                    ISequenceStatement2 labelStatement = Builder.ParseSTSnippet(labelAsSnippet);
                    AddStatement(labelStatement);
                }
                else
                {
                    // The older path removes one trailing colon and does not trim. For example,
                    // "Loop:" becomes the label "Loop".
                    string sLabel = inw.Label.EndsWith(":") ? inw.Label.Substring(0, inw.Label.Length - 1) : inw.Label;
                    SetPosition(inw, NWLElementPosition.PanelItem);
                    ILabelStatement topstatement = Builder.CreateLabelStatement(sLabel);
                    AddStatement(topstatement);
                }
            }

            // Networks that carry IL code with ILActive set have that code converted by
            // AdapterILCode into an ST snippet. The parsed result is appended after the label.
            INetworkWithIL networkWithIL = inw as INetworkWithIL;
            if (networkWithIL != null)
            {
                if (networkWithIL.ILActive == true)
                {
                    string snippetFromIL = new AdapterILCode().GetImplementationSnippetFromIL(networkWithIL, true, true);
                    ISequenceStatement ilCodeSnippet = Builder.ParseSTSnippet(snippetFromIL);
                    AddStatement(ilCodeSnippet);
                }
            }
        }

        /// <summary>
        /// Transfers all post processing statements for specific elements of an <see cref="INetwork"/> item collected within regular processing to the NWL language model.
        /// </summary>
        /// <param name="inw">The network to process.</param>
        protected override void PostProcess(INetwork inw)
        {
            // Warnings gathered in PostProcessNetwork while the boxes were processed are appended
            // to Result once the network is done. This happens only when there is at least one,
            // and it bypasses SwitchStatements and any pending statement.
            if (PostProcessNetwork.Statements.Length > 0)
            {
                Result.AddStatement(PostProcessNetwork);
            }
        }

        /// <summary>
        /// Transfers an <see cref="IOperand"/> item to the NWL language model.
        /// </summary>
        /// <param name="iop">The operand to process.</param>
        /// <param name="bIsTopLevel">In case the operand represents an output to a destination true is passed, otherwise false.</param>
        protected override void Process(IOperand iop, bool bIsTopLevel)
        {
        #region Problem storing operands in the compile context (assignment of expression for every item may not be possible)
            // The operand text is trimmed before use, so text that is only whitespace counts as
            // empty below.
            string operandexpr = iop.OperandExpr.Trim();
            SetPosition(iop, NWLElementPosition.Full);

            if (!String.IsNullOrEmpty(operandexpr))
            {
                IExpression expr = null;

            #region consider 2 errors has been raised during compile

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    expr = Builder.CreateExpression(operandexpr);
                }
                else
                {
                    expr = Builder.CreateExpression(operandexpr, operandexpr);
                }
            #endregion

                // Bug 0004504: Reihenfolge der Auswertung einzelner NICHT, wie im Editor angezeigt
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (iop.Flags as IFlags2).Negation2)
                {
                    expr = Builder.CreateNegatedExpression(expr);
                }
                // The operand's expression, possibly negated when its Negation2 flag is set,
                // becomes the input for the item that consumes this operand.
                _exprLast = expr;

                // A top-level operand has no consumer, so it is emitted on its own as an
                // expression statement.
                if (bIsTopLevel)
                {
                    AddStatement(Builder.CreateExpressionStatement(expr));
                }
            }
            else
            {
                // An empty operand clears _exprLast, so the consuming box sees a null input for
                // this pin.
                _exprLast = null;
            }
            #endregion
        }

        /// <summary>
        /// Transfers all post processing statements for specific elements of an <see cref="IBoxTreeOperand"/> item collected within regular processing to the NWL language model.
        /// </summary>
        /// <param name="ibto">The operand to process.</param>
        protected override void PostProcess(IBoxTreeOperand ibto)
        {
            
        #region Bug 0005122: Transfer from Edge Detector branch triggers unneccessary error

            // Inside a parallel that is not purely wired, the operand's value is ANDed with the
            // parallel's implicit branch variable. For example, operand x becomes (branchVar AND
            // x). The name variant passed true is the same one the parallel's processing assigns
            // its input to, and the terminator override reads it too.
            if (CurrentBoxTreeParallel != null && MayBeConnectedToParallelBranch && !IsPureWiredBranch && _exprLast != null)
            {
                string varName = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, CurrentBoxTreeParallel.Id, true);
                IExpression varExpr = Builder.CreateVariableExpression(varName);
                List<IExpression> exprList = new List<IExpression>();
                exprList.Add(varExpr);
                exprList.Add(_exprLast);
                IExpression andExpr = Builder.CreateOperatorExpression(Operator.AND, exprList);
                _exprLast = andExpr;
            }

        #endregion
        }

        /// <summary>
        /// Transfers an <see cref="IOperand"/> item to the NWL language model.
        /// </summary>
        /// <param name="iop">The operand to process.</param>
        /// <param name="bSplitPoint">true, if the operand is the first inscribed connector to an IBoxTreeSplit object.</param>
        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // Only destinations read a value, namely the legacy branch variable named after the
            // trimmed operand text. Split points leave _exprLast as it is.
            if (!bSplitPoint) // this is a destination
            {
                string varName = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, iop.OperandExpr.Trim());
                _exprLast = Builder.CreateVariableExpression(varName);
            }
        }

        /// <summary>
        /// Transfers an <see cref="IBoxTreeBox"/> item to the NWL language model.
        /// </summary>
        /// <param name="ibtb">The box to process.</param>
        /// <param name="expressions">Holds an input for each input pin of the BOX.</param>
        /// <param name="ibtaTopLevel">An assignment statement if the box is connected directly to that dom element, otherwise null.</param>
        /// <param name="bIsTopLevel">In case the box output represents an output to a destination true is passed, otherwise false.</param>
        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {

        #region EN/ENO Handling after some discussion and trying out with current build

            // inputs, expressions and InputFlags are indexed in parallel. When EN comes by
            // property or parameter, index 0 is the EN pin and the data pins start at 1.
            IBoxTree[] inputs = ibtb.InputItemList;
            IOperand[] outputs = ibtb.Outputs.List;

            bool bIsOperatorLikeCall = Common.OperatorLikeCall(ibtb);
            bool bFunction = ibtb.CallType == Operator.FUNCTION;
            bool bEnByPropertyOrParam = Common.GetEnByPropertyOrParam(ibtb);
            bool bEnoByPropertyOrParam = Common.GetEnoByPropertyOrParam(ibtb);
            // Counts as a full EN/ENO call only when both EN and ENO come by property or
            // parameter. EN without ENO takes the useEn or useRetVal route instead, and ENO
            // without EN is reported as a broken element.
            bool bIsEnEnoCall = bEnByPropertyOrParam && bEnoByPropertyOrParam;

            bool bProvidesSTSnippet = (ibtb as IBoxTreeBox8).ProvidesSTSnippet;
            // The number of leading pins to skip when collecting data arguments: 1 when an EN pin
            // occupies index 0, otherwise 0.
            int nStartOffsetEnByProperty = bEnByPropertyOrParam ? 1 : 0;

            int? nMainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);
            string boxTypeName = ibtb.BoxType.ToUpperInvariant().Trim();
            string[] inputnames = ibtb.InputParams.Names;
            string[] outputnames = ibtb.OutputParams.Names;

            IExpression expr = null;

            bool useRetVal = false;  // to case that the pou provides retval but not en/eno
            bool useEn = false;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (bEnByPropertyOrParam && !bEnoByPropertyOrParam))
            {
                if (ibtaTopLevel != null)
                {
                    useEn = true;
                }
                else if (bIsTopLevel)
                {
                    useRetVal = true;
                }
                if (Common.IsComparisonOperator(ibtb)) { useEn = useRetVal = false; }
            }

            IExpression enoexpr = null;
            IExpression enexpr = null;

            // Builds expr, the condition on the EN pin, from the first entry of expressions. For
            // EN/ENO calls and for the EN-only cases it is then stored in an implicit variable.
            if (bEnByPropertyOrParam)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    IFlags2 flgs = (ibtb as IBoxTreeBox6).InputFlags[0];

                    // ignore imples wire from given function call
                    if (expressions[0] == null)
                    {
                        // An unconnected EN pin gets a variable expression with an empty name,
                        // placed at that input, so the modifiers below always have an operand.
                        SetPosition(inputs[0], NWLElementPosition.Full);
                        expressions[0] = Builder.CreateVariableExpression(string.Empty);
                    }

                    // The EN pin's own modifiers apply here. Negation wraps the condition in NOT.
                    // A rising or falling edge emits a trigger call through Trigger and takes its
                    // Q access from _exprLast. If Trigger bails out, _exprLast still holds
                    // whatever it held before.
                    if (flgs.Negation2)
                    {
                        expr = Builder.CreateNegatedExpression(expressions[0]);
                    }
                    else if (flgs.Rtrig || flgs.Ftrig)
                    {
                        Trigger((ibtb as IBoxTreeBox6), 0, expressions[0]);
                        expr = _exprLast;

                    }
                    else
                    {
                        expr = expressions[0];
                    }

                    #region #bug #6180: FB1(CLK := rtClock.Q, EN := rtClock.Q, QU => Result); // Compile ohne Fehlermeldung
                    // A box feeding EN that carries an edge modifier itself produces a warning.
                    // The warning goes into PostProcessNetwork, so it is emitted after the
                    // network. Unless the flags are fixed, it is also reported to the Adapter for
                    // pin 0 with the TransferRight action.
                    if (inputs[0] is IBoxTreeBox && (inputs[0].Flags.Ftrig || inputs[0].Flags.Rtrig) && FlagWarnings)
                    {
                        SetPosition(inputs[0], NWLElementPosition.OwnerField);
                        string sMsg = Strings.NWLWarnEdgeDetectionInvalid;

                        IStatement warnStatement = Builder.CreateWarningStatement(sMsg);
                        PostProcessNetwork.AddStatement(warnStatement);

                        if (!Adapter.IsFlagsFixed(inputs[0].Flags))
                        {
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(inputs[0].Id, NWLElementPosition.OwnerField),
                                sMsg,
                                ibtb.Id,
                                inputs[0].Id,
                                0,
                                GuessAction.TransferRight);
                        }
                    }
                    #endregion
                }
                else if ((inputs[0].Flags as IFlags2).Negation2)
                {
                    expr = Builder.CreateNegatedExpression(expressions[0]);
                }
                else
                {
                    expr = expressions[0];
                }

                // For a full EN/ENO call the condition is stored in the box's implicit EN/ENO
                // variable. That variable (enexpr) later guards the call in an IF and also serves
                // as the box's output toward the next item.
                if (bIsEnEnoCall)
                {
                    string enexprname = ImplVarList.GetImpliciteEnEnoVariableName(ObjectName, ibtb.Id);
                    SetPosition(ibtb, NWLElementPosition.Full);
                    enexpr = Builder.CreateVariableExpression(enexprname);
                    Builder.CreateExprementPosition(NWLElementPosition.Combine(ibtb.Id, NWLElementPosition.EnParam));

                    IStatement enAssignment = Builder.CreateAssignmentStatement(enexpr, expr, new Flags(), false);
                    AddStatement(enAssignment);
                }
                else if (useEn|| useRetVal)
                {
                    // In the EN-only cases the condition goes into the box's implicit EN variable,
                    // which is held in enoexpr. That variable later guards the operator assignment
                    // or the call.
                    string enexprname = ImplVarList.GetImpliciteEnVariableName(ObjectName, ibtb.Id);
                    SetPosition(ibtb, NWLElementPosition.EnParam);
                    enoexpr = Builder.CreateVariableExpression(enexprname);

                    IStatement enAssignment = Builder.CreateAssignmentStatement(enoexpr, expr, new Flags(), false);
                    AddStatement(enAssignment);
                }
            }
        #endregion

            #region bug 5298: not operator (already negated output) connected to operator expression is not negated
            // One argument is collected per data pin after the EN offset. Each pin may be negated,
            // replaced by a trigger's Q output, or taken as it is, and the list keeps the pin
            // order. For example, an EN pin plus pins a and b gives args [a, b].
            List<IExpression> args = new List<IExpression>(inputs.Length - nStartOffsetEnByProperty);
            for (int i = nStartOffsetEnByProperty; i < inputs.Length; i++)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    SetPosition(inputs[i], NWLElementPosition.Full);
                    IFlags2 flgs = (ibtb as IBoxTreeBox6).InputFlags[i];
                    if (flgs.Negation2)
                    {
                        args.Add(Builder.CreateNegatedExpression(expressions[i]));
                    }
                    else if (flgs.Rtrig || flgs.Ftrig)
                    {
                        Trigger((ibtb as IBoxTreeBox6), i, expressions[i]);
                        args.Add(_exprLast);
                    }
                    else
                    {
                        args.Add(expressions[i]);
                    }

                    // #bug #6180: FB1(CLK := rtClock.Q, EN := rtClock.Q, QU => Result); // Compile ohne Fehlermeldung
                    if (inputs[i] is IBoxTreeBox && (inputs[i].Flags.Ftrig || inputs[i].Flags.Rtrig) && FlagWarnings)
                    {
                        SetPosition(inputs[i], NWLElementPosition.OwnerField);
                        string sMsg = Strings.NWLWarnEdgeDetectionInvalid;
                        IStatement warnStatement = Builder.CreateWarningStatement(sMsg);
                        PostProcessNetwork.AddStatement(warnStatement);

                        if (!Adapter.IsFlagsFixed(inputs[i].Flags))
                        {
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(inputs[i].Id, NWLElementPosition.OwnerField),
                                sMsg,
                                ibtb.Id,
                                inputs[i].Id,
                                i,
                                GuessAction.TransferRight);
                        }
                    }
                }
                else if ((inputs[i].Flags as IFlags2).Negation2)
                {
                    args.Add(Builder.CreateNegatedExpression(expressions[i]));
                }
                else
                {
                    args.Add(expressions[i]);
                }
            }
            #endregion


            // The EN/ENO consistency check runs after the EN assignment and after the triggers for
            // the inputs. Its error statements are therefore added after those statements.
            CheckEnEno(ibtb);

            // check whether this is an operator call of a known operator
            // "known" means that the Name has been retrieved from CallType with the help of class Operator
            OperatorInfo opInfo = Common.GetOperator(ibtb);

            // Operator-like calls of a known operator, or of function type, become operator
            // expressions. Every other box is translated in the call branch further down.
            if (bIsOperatorLikeCall && (opInfo != null || bFunction))
            {
                // The operator name is taken from the operator info when one is known. Otherwise
                // the upper-cased, trimmed box type is used.
                string operatorName = boxTypeName;
                if (opInfo != null)
                {
                    operatorName = opInfo.Name;
                }

                Operator computedOperator = Common.GetOperator(operatorName);
                bool computedIsComparisonOperator = Common.IsComparisonOperator(ibtb);

                bool brokenElement = false;
                string brokenElementHint = string.Empty;
                // Marks the box as broken when it has ENO without EN, or when its data pin count,
                // excluding EN, falls outside the operator's Min/Max input counts. For example,
                // with min 2, max 2 and three data pins, the improper-count hint is used, and it
                // replaces the missing-EN hint if both apply.
                if (!bIsEnEnoCall && bEnoByPropertyOrParam)
                {
                    brokenElementHint = Strings.HintENMissing;
                    brokenElement = true;
                }
                if (opInfo != null)
                {
                    if (((inputs.Length - nStartOffsetEnByProperty) > opInfo.MaxInputPinCount) || ((inputs.Length - nStartOffsetEnByProperty) < opInfo.MinInputPinCount))
                    {
                        brokenElementHint = Strings.HintImproperInputsCount;
                        brokenElement = true;
                    }
                }

                if (brokenElement)
                {
                    SetPosition(ibtb, NWLElementPosition.OwnerField);
                    IStatement errorStatement = Builder.CreateErrorStatement(Strings.NWLWarnBrokenElementDetected, brokenElementHint);
                    AddStatement(errorStatement);
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                {
                    if (Common.IsShortCircuitingOperator(ibtb))
                    {
                        SetPosition(ibtb, NWLElementPosition.OwnerField);
                        IStatement errorStatement = Builder.CreateErrorStatement(Strings.NWLShortCircuitingOperatorNotSupported);
                        AddStatement(errorStatement);
                    }
                }

                // Unconnected arguments are replaced by a variable named "???" so that the
                // operator expression always has all its operands. The RETRO path below looks for
                // that "?" in the text so that it does not assign such a placeholder.
                for (int i = 0; i < args.Count; i++)
                {
                    if (args[i] == null)
                    {
                        string undefinedVarName = "???";
                        args[i] = Builder.CreateVariableExpression(undefinedVarName);
                    }
                }

                #region statement

                IStatement statement = null;

                IExpression expression = null;
                SetPosition(ibtb, NWLElementPosition.Full);

                if (computedOperator == Operator.CONV)
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(operatorName, false, false, false, false);
                    IToken token;
                    Operator opDestinationType = Operator.NONE;
                    Operator opSourceType = Operator.NONE;
                    scanner.GetNext(out token);
                    scanner.GetConversion(token, ref opSourceType, ref opDestinationType);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
                    {
                        string csSourceType = scanner.GetOperatorText(opSourceType);
                        string csDestinationType = scanner.GetOperatorText(opDestinationType);
                        expression = Builder.CreateConversionExpression(csSourceType, csDestinationType, args[0]);
                    }
                    else
                    {
                        expression = Builder.CreateConversionExpression(opSourceType.ToString(), opDestinationType.ToString(), args[0]);
                    }
                }
                else if (computedOperator != Operator.RETRO && computedOperator != Operator.SUPER)
                {
                    // RETRO and SUPER build no operator expression here. RETRO later assigns
                    // args[0] directly, and SUPER becomes a SUPER^ call when the box has no
                    // output.
                    expression = Builder.CreateOperatorExpression(computedOperator, args);
                    // Ignore return value if this is just an EN-related assignment.
                    // If a return value is desired, this should be done in the Implcit step.
                }

                // When EN is connected but this is not a full EN/ENO call, a comparison has EN
                // ANDed into its result, for example EN AND (a > b). Any other operator without
                // the EN-variable or retval handling gets an error instead.
                if (expr != null && bIsEnEnoCall == false)
                {
                    if (computedIsComparisonOperator)
                    {
                        List<IExpression> listAnd = new List<IExpression>(2);
                        listAnd.Add(expr);
                        listAnd.Add(expression);
                        expression = Builder.CreateOperatorExpression(Operator.AND, listAnd);
                    }
                    else if (!useEn && !useRetVal)
                    {
                        SetPosition(ibtb, NWLElementPosition.OwnerField);
                        IStatement errorStatement = Builder.CreateErrorStatement(Strings.NWLErrEnOnlyForComparison);
                        AddStatement(errorStatement);
                    }
                }

                IExpression enoExpr = null;

                IOperand output = null;
                // The output that receives the result is index 1 when ENO occupies index 0,
                // otherwise index 0. A box with no output beyond ENO leaves output null, and its
                // result goes to an implicit variable instead.
                if (ibtb.Outputs.List.Length > (bEnoByPropertyOrParam ? 1 : 0))
                {
                    output = ibtb.Outputs.List[bEnoByPropertyOrParam ? 1 : 0];
                }

                if (output != null)
                {
                    string assignmentdest;
                    if (IsWrongIdentifier(output.OperandExpr))
                    {
                        assignmentdest = ImplVarList.GetImplicitVariableName(ObjectName, output.Id, 0);

                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                        {
                            NWLLanguageModelBuilder builder = null;
                            INWLItem item = null;
                            if (this.Builder is NWLLanguageModelBuilder)
                            {
                                builder = this.Builder as NWLLanguageModelBuilder;
                                item = builder.CurrentItem;
                                builder.CurrentItem = output;
                            }

                            IStatement errorstatement = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                            AddStatement(errorstatement);

                            if (builder != null)
                            {
                                builder.CurrentItem = item;
                            }
                        }
                    }
                    else
                    {
                        assignmentdest = output.OperandExpr;
                    }

                    SetPosition(output, NWLElementPosition.Full);
                    IExpression destexpr = Builder.CreateExpression(assignmentdest);
                    // The output's flags are reused for the assignment below, so set, reset and
                    // other modifiers carry over. A negated output wraps the operator result in
                    // NOT.
                    IFlags2 flgs = output.Flags as IFlags2;
                    if (flgs.Negation2)
                    {
                        expression = Builder.CreateNegatedExpression(expression);
                    }
                    if (computedOperator == Operator.RETRO)
                    {
                        if (flgs.Negation2)
                        {
                            // #bug #5232: Feature-Request: Abhängigkeit der Porperty "NOT" zwischen Quell- und Zielparameter
                            args[0] = Builder.CreateNegatedExpression(args[0]);
                        }
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10))
                        {
                            if (!IsWrongIdentifier(args[0].ToString()) && !args[0].ToString().Contains("?")) // the latter makes sure that we cannot get the error message as shown in bug 0006265, but not sure if this is the complete solution
                            {
                                statement = Builder.CreateAssignmentStatement(destexpr, args[0], flgs);
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0)))
                        {
                            statement = Builder.CreateAssignmentStatement(destexpr, args[0], flgs);
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            if (!IsWrongIdentifier(args[0].ToString()) && !args[0].ToString().Contains("?")) // the latter makes sure that we cannot get the error message as shown in bug 0006265, but not sure if this is the complete solution
                            {
                                statement = Builder.CreateAssignmentStatement(destexpr, args[0], new Flags());
                            }
                        }
                        else
                        {
                            statement = Builder.CreateAssignmentStatement(destexpr, args[0], new Flags());
                        }

                    }
                    else
                    {
                        // Regular operators assign their result to the output using the output's
                        // flags.
                        statement = Builder.CreateAssignmentStatement(destexpr, expression, flgs);
                    }
                }
                else
                {
                    SetPosition(ibtb, NWLElementPosition.Full);
                    if (computedOperator == Operator.SUPER)
                    {
                        ICallExpression callexpr = Builder.CreateCallExpression(null, false, "SUPER^", null, null);
                        statement = Builder.CreateCallStatement(callexpr);
                    }
                    else
                    {
                        string assignmentdest = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, 0);
                        IExpression destexpr = Builder.CreateVariableExpression(assignmentdest);
                        if (computedOperator == Operator.RETRO) expression = args[0];

                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2)
                        {
                            // #bug #5232: Feature-Request: Abhängigkeit der Porperty "NOT" zwischen Quell- und Zielparameter
                            expression = Builder.CreateNegatedExpression(expression);
                        }
                        statement = Builder.CreateAssignmentStatement(destexpr, expression, new Flags());

                        // In the EN-variable case, the implicit result variable, not the inline
                        // expression, is what a following non-top-level item reads.
                        if (useEn)
                        {
                            enoExpr = destexpr;
                        }
                    }
                }

                // Placement of the statement depends on the case. A full EN/ENO call wraps it in
                // IF on the EN/ENO variable. The EN-only cases wrap it in a fresh _seqEn under IF
                // on the EN variable. Otherwise only top-level boxes emit it, and a nested
                // operator's result travels inline through _exprLast instead.
                if (statement != null)
                {
                    if (bIsEnEnoCall && (!_bIgnoreEnEno))
                    {
                        if (enexpr != null)
                        {
                            IStatement enresult = Builder.CreateIfStatement(enexpr, statement);
                            AddStatement(enresult);
                        }
                    }
                    else if (useEn || useRetVal)
                    {
                        // Bug 0004514: "EN"/"ENO": Transfer einer vierten Variable auf ein ENO-Pin einer Box mit mehreren Powerfließ-Ausgängen führt zur Fehlermeldung

                        if (enoexpr != null)
                        {
                            _seqEn = Builder.CreateSequenceStatement();
                            _seqEn.AddStatement(statement);

                            IStatement notAccessedWithoutEnStatement = Builder.CreateIfStatement(enoexpr, _seqEn);
                            AddStatement(notAccessedWithoutEnStatement);
                        }
                        if (!useEn)
                        {
                            // Only the EN-variable case keeps _seqEn open, so the following
                            // assignment's statements join the same IF. The retval case closes it
                            // at once.
                            _seqEn = null;
                        }
                    }
                    else if (bIsTopLevel)
                    {
                        AddStatement(statement);
                    }

                }
                #endregion

                // A negated box also negates the EN/ENO variable that is passed on as its output.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2 && enexpr != null)
                {
                    enexpr = Builder.CreateNegatedExpression(enexpr);
                }

                // A nested box hands on one value, chosen in this order: the EN/ENO variable,
                // nothing for the retval case, the implicit variable in the EN-variable case, or
                // else the operator expression itself.
                if (!bIsTopLevel)
                {
                    if (enexpr != null)
                    {
                        _exprLast = enexpr;
                    }
                    else if (useRetVal)
                    {
                        _exprLast = null;
                    }
                    else if (useEn)
                    {
                        _exprLast = enoExpr;
                    }
                    else
                    {
                        _exprLast = expression;
                    }
                }
            }
            else
            {
                String sPouName, boxTypeNameQualified;
                bool method = false;
                // Despite its name, this flag is true when the instance operand text is non-empty,
                // meaning the box is called through an instance.
                bool boxinstanceempty = !string.IsNullOrEmpty(ibtb.Instance.OperandExpr);
                bool funcOrMethod = FuncOrMethod(ibtb);
                // By default the call is emitted only at top level. The branches below force it in
                // more cases, for example for instance calls, CALL boxes and methods.
                bool callUnconditionally = bIsTopLevel;

                // For METHOD and INTERFACE calls, the box type is cut back to the part before the
                // last dot; for example, "FB.M" becomes "FB". An interface call without a dot but
                // with an instance sets method, which later suppresses the type assertion.
                if (ibtb.CallType == Operator.METHOD || ibtb.CallType == Operator.INTERFACE)
                {
                    int dotIndex = boxTypeName.LastIndexOf('.');
                    if (dotIndex > 0)
                    {
                        boxTypeName = boxTypeName.Substring(0, dotIndex);
                    }
                    else if (ibtb.Instance != null && ibtb.CallType == Operator.INTERFACE)
                    {
                        method = true;
                    }
                }
                if (boxinstanceempty)
                {
                    // With an instance, both the call name and the qualified name start as the
                    // instance text. For METHOD and INTERFACE calls the last identifier of the box
                    // type is appended to the call name; for example, instance "fbA" with box type
                    // "T.Run" calls "fbA.Run".
                    sPouName = ibtb.Instance.OperandExpr;
                    boxTypeNameQualified = ibtb.Instance.OperandExpr;
                    if (ibtb.CallType == Operator.INTERFACE || ibtb.CallType == Operator.METHOD)
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);
                        IToken token = null;
                        string boxKind = null;
                        while (scanner.GetNext(out token) != TokenType.EOF)
                        {
                            if (token.Type == TokenType.IDENTIFIER)
                            {
                                boxKind = scanner.GetIdentifier(token);
                            }
                        }

                        if (sPouName == string.Empty)
                        {
                            sPouName = boxKind;
                        }
                        else
                        {
                            if (boxKind != null)
                            {
                                sPouName = sPouName + "." + boxKind;
                            }
                        }
                    }
                    if (funcOrMethod && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60))
                        {
                        #region this is to get the same code created as in Com control

                            if (ibtb.CallType == Operator.INTERFACE)
                            {
                                callUnconditionally = true;
                            }
                        #endregion
                        }
                    }
                    else
                    {
                        callUnconditionally = true;
                    }
                }
                else
                {
                    sPouName = ibtb.BoxType;
                    boxTypeNameQualified = ibtb.BoxType;
                    if (ibtb.CallType == Operator.CALL)
                    {
                        callUnconditionally = true;
                    }
                    if (ibtb.CallType == Operator.METHOD && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 41))
                    {
                        callUnconditionally = true;
                    }
                }

                #region added because of bug 5232: Feature-Request: Dependency between properties "NOT" of source- and target-parameter

                // EN is connected, but none of the EN/ENO, EN-variable or retval handling applies,
                // so the call cannot take the condition and an error is emitted.
                if (expr != null && !(bIsEnEnoCall) && (!(useEn)) && (!(useRetVal)))
                {
                    SetPosition(ibtb, NWLElementPosition.OwnerField);

                    IStatement errorStatement = Builder.CreateErrorStatement(Strings.NWLErrEnOnlyForComparison);
                    AddStatement(errorStatement);
                }

                #endregion

                #region Bug 0004514: "EN"/"ENO": Transfer einer vierten Variable auf ein ENO-Pin einer Box mit mehreren Powerfließ-Ausgängen führt zur Fehlermeldung

                int? mainReturnPinIndex = MainReturnPinIndex(ibtb);


                #endregion

                #region Bug 0004514: "EN"/"ENO": Transfer einer vierten Variable auf ein ENO-Pin einer Box mit mehreren Powerfließ-Ausgängen führt zur Fehlermeldung

                IExpression primaryoutvaraccess = null;

                // When the main output index lies within the output names, the box's primary
                // output is set here: the EN/ENO variable if there is one, otherwise
                // instance.output access, for example fbA.Q. The position goes to the instance
                // when it exists.
                if (nMainOutputIndex.HasValue && outputnames.Length > nMainOutputIndex.Value)
                {
                    if (boxinstanceempty)
                    {
                        SetPosition(ibtb.Instance, NWLElementPosition.Full);
                    }
                    else
                    {
                        SetPosition(ibtb, NWLElementPosition.Full);
                    }
                    if (enexpr != null)
                    {
                        // #bug #5694: Function block call does neither flag nor output correctly when it is transferred to EN/ENO
                        primaryoutvaraccess = enexpr;
                    }
                    else
                    {
                        primaryoutvaraccess = Builder.CreateCompoAccessExpression(boxTypeNameQualified, outputnames[nMainOutputIndex.Value]);
                    }
                }

                #endregion

                #region Bug 5298: ENO not recognized as Predecessors of Programm/FB call
                // In stop-on-instance mode, a CALLINST box without an EN/ENO pair that has a main
                // output returns here. It emits no call and only passes the output access on.
                if (_bStopOnInstance && ibtb.Instance.OperandExpr != null

                    #region Bug 0004514: "EN"/"ENO": Transfer einer vierten Variable auf ein ENO-Pin einer Box mit mehreren Powerfließ-Ausgängen führt zur Fehlermeldung

                    && !bIsEnEnoCall

                    #endregion

                    && ibtb.CallType == Operator.CALLINST
                    && primaryoutvaraccess != null)
                {
                    _exprLast = primaryoutvaraccess;
                    return;
                }
                #endregion

                List<IAssignmentExpression> inAssignments = new List<IAssignmentExpression>();
                List<IAssignmentExpression> outAssignments = new List<IAssignmentExpression>();

                SetPosition(ibtb, NWLElementPosition.Full);

                if (expr != null)
                {
                    // Putting the EN condition at index 0 makes args line up with inputs and
                    // inputnames again. For example, EN plus pins a and b gives [en, a, b], and
                    // the loop from offset 1 binds a and b to their formal names.
                    args.Insert(0, expr);
                }

                // Each connected data pin that has a formal name becomes a NAME := value
                // assignment. Pins beyond inputnames are dropped.
                for (int i = nStartOffsetEnByProperty; i < inputs.Length; i++)
                {
                    // Boxes can be intentionally unconnected (e.g. MoveAny has an empty trailing input).
                    // Such empty inputs (null) shall not be passed to the Builder.
                    if (args[i] != null && i < inputnames.Length)
                    {
                        IExpression arg = args[i];
                        IExpression param = Builder.CreateVariableExpression(inputnames[i]);
                        IAssignmentExpression formalCallParameterAssignment = Builder.CreateAssignmentExpression(param, arg, false);
                        inAssignments.Add(formalCallParameterAssignment);
                    }
                }

                #region output parameter assignments

                // The output loop starts past ENO when ENO occupies index 0. Each remaining pin
                // either binds a formal output in the call or queues an assignment to run after
                // it.
                for (int i = bEnoByPropertyOrParam ? 1 : 0; i < outputs.Length; i++)
                {
                    string n = string.Empty;
                    bool bUseAssignmentBefore = false;
                    IFlags2 flgs = new Flags();

                    // #bug #5412: TBVERS: Wenn kein Eingangsbaustein beim CALL vorhanden ist, kommt eine Fehlermeldung
                    if (boxinstanceempty && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30))
                    {
                        bUseAssignmentBefore = true;
                    }
                    if (outputs[i] != null)
                    {
                        SetPosition(outputs[i], 246290604621824L);
                        n = outputs[i].OperandExpr.Trim(); // might be String.Empty
                        flgs = (outputs[i].Flags as IFlags2);
                        if (IsLegacyBranch(outputs[i]) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                        {
                            n = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, n);
                        }

                        if (flgs.Negation2 || flgs.Set2 || flgs.Reset) // #bug #5324: NWL-Info: Pin of an FB can be negated, set or reset
                        {
                            bUseAssignmentBefore = true;
                        }
                    }

                    if (funcOrMethod)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60) && ibtb.CallType == Operator.INTERFACE)
                        {
                            #region this is to get the same code created as in Com control

                            // retval checked down below
                            #endregion
                        }
                        else
                        {
                            if (mainReturnPinIndex.HasValue && mainReturnPinIndex.Value == i)
                            {
                                continue; // the main output might hold the return value of a function or method or PROPERTY get
                            }
                        }

                        if (nMainOutputIndex.HasValue && nMainOutputIndex.Value == i)
                        {
                            n = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, nMainOutputIndex.Value);
                            primaryoutvaraccess = Builder.CreateVariableExpression(n);
                        }
                    }

                    bool bValidName = !String.IsNullOrEmpty(n);

                    // Bug 0004663: ST-Snippet: Wenn es nicht genutzte NWL-Bausteine gibt, ist die ST-Metadatei nicht (immer) korrekt generiert.
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                    {
                        bValidName = true;
                    }

                    if (bValidName && i < outputnames.Length)
                    {
                        IExpression varexpr = Builder.CreateExpression(n, n);
                        IExpression expr1;

                        if (bUseAssignmentBefore)
                        {
                            // Functions and methods bind OUTn => implVar in the call and queue
                            // dest := implVar, for example x := NOT implVar for a negated pin.
                            // Instance calls queue dest := instance.OUTn instead. The expression
                            // for n is rebuilt, falling back to a plain variable when parsing
                            // gives null.
                            if (funcOrMethod)
                            {
                                // Bug 2967: Trigger does not work for built-in functions
                                string varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, i);
                                expr1 = Builder.CreateVariableExpression(varname);

                                IExpression outputvarexpr = Builder.CreateVariableExpression(outputnames[i]);
                                IAssignmentExpression formalCallParamAssignment = Builder.CreateAssignmentExpression(outputvarexpr, expr1, false);
                                outAssignments.Add(formalCallParamAssignment);
                                varexpr = Builder.CreateExpression(n);
                                if (varexpr == null)
                                {
                                    varexpr = Builder.CreateVariableExpression(n);
                                }
                            }
                            else
                            {
                                expr1 = Builder.CreateCompoAccessExpression(boxTypeNameQualified, outputnames[i]);
                            }

                            if (flgs.Negation2)
                            {
                                expr1 = Builder.CreateNegatedExpression(expr1);
                            }

                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                            {
                                if (!String.IsNullOrEmpty(n))
                                {
                                    IStatement assignment = Builder.CreateAssignmentStatement(varexpr, expr1, flgs);
                                    if (_pendingStatement == null)
                                    {
                                        _pendingStatement = Builder.CreateSequenceStatement();
                                    }
                                    _pendingStatement.AddStatement(assignment);
                                }
                            }
                            else
                            {
                                IStatement assignment = Builder.CreateAssignmentStatement(varexpr, expr1, flgs);
                                if (_pendingStatement == null)
                                {
                                    _pendingStatement = Builder.CreateSequenceStatement();
                                }
                                _pendingStatement.AddStatement(assignment);
                            }
                        }
                        else
                        {
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                            {
                                if (!String.IsNullOrEmpty(n))
                                {
                                    expr1 = Builder.CreateVariableExpression(outputnames[i]);
                                    IAssignmentExpression formalCallParameterAssignment = Builder.CreateAssignmentExpression(expr1, varexpr, false);
                                    outAssignments.Add(formalCallParameterAssignment);
                                }
                            }
                            else
                            {
                                expr1 = Builder.CreateVariableExpression(outputnames[i]);
                                IAssignmentExpression formalCallParameterAssignment = Builder.CreateAssignmentExpression(expr1, varexpr, false);
                                outAssignments.Add(formalCallParameterAssignment);
                            }
                        }
                    }
                }
                #endregion

                if (boxinstanceempty)
                {
                    SetPosition(ibtb.Instance, NWLElementPosition.Full);
                }
                else
                {
                    SetPosition(ibtb, NWLElementPosition.Full);
                }

                /*
                 * prepare and format the arguments as in any case the project save can influence the tyoes of the arguments
                 */
                ICallExpression2 callexpression = null;
                IStatement callstatement = null;

                if (bProvidesSTSnippet && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && (bFunction) && ((ibtb as IBoxTreeBox7).STSnippet != null))
                {
                    string knownSignatureImpl = (ibtb as IBoxTreeBox7).STSnippet.Snippet.GetImplementationSnippet();
                    callstatement = Builder.ParseSTSnippet(knownSignatureImpl);
                    callUnconditionally = true;
                    primaryoutvaraccess = enexpr; /* might be part of snippett */
                } 
                else if (bProvidesSTSnippet && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && bFunction)
                {
                    callstatement = Builder.CreateSequenceStatement();
                    primaryoutvaraccess = enexpr;
                }
                else 
                {
                    if (((ibtb as IBoxTreeBox8).ContainsExtensibleInputs) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && AdVanguardNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3(Builder))
                    {
                        callexpression = AdVanguardNWLLanguageModelBuilder.CreateNonFormalCallExpression(Builder, null, false, sPouName, args, outAssignments);
                    }
                    else
                    {
                        callexpression = Builder.CreateCallExpression(null, false, sPouName, inAssignments, outAssignments);
                    }

                    callstatement = Builder.CreateCallStatement(callexpression);
                }

                if (funcOrMethod)
                {
                
                #region add else here so that SUPER^() works correctly although min IEC 61131-3 Ed.3

                    if (mainReturnPinIndex.HasValue)
                    {
                        if (nMainOutputIndex.HasValue)
                        {
                            if (mainReturnPinIndex.Value == nMainOutputIndex.Value)
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60) && ibtb.CallType == Operator.INTERFACE)
                                {
                                    callUnconditionally = true;

                                    // Bug 0006744: Assignment of return expression to variable, which is used in negated form is not decompiled correctly
                                    string exprname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, nMainOutputIndex.Value);
                                    primaryoutvaraccess = Builder.CreateVariableExpression(exprname);
                                }
                                else
                                {
                                    primaryoutvaraccess = callexpression;
                                }
                            }
                            else
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60) && ibtb.CallType == Operator.INTERFACE)
                                {
                                    // added for #bug # 6954: Code cannot be reloaded into editor
                                }
                                else
                                {
                                    Debug.Assert(mainReturnPinIndex.Value < outputs.Length);
                                    IOperand iopRet = outputs[mainReturnPinIndex.Value];
                                    Debug.Assert(iopRet != null);

                                    // the return is be unconnected/unused in this instance of the call
                                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40) && String.IsNullOrEmpty(iopRet.OperandExpr)) // avoid the error statement for unused return value
                                    {
                                        callUnconditionally = true;
                                    }
                                    else
                                    {
                                        SetPosition(iopRet, NWLElementPosition.Full);
                                        IExpression iopexpr = Builder.CreateExpression(iopRet.OperandExpr);
                                        IExpression funcexpr = callexpression;
                                        if ((iopRet.Flags as IFlags2).Negation2)
                                        {
                                            funcexpr = Builder.CreateNegatedExpression(funcexpr);
                                        }

                                        if (iopexpr == null)
                                        {
                                            string varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, nMainOutputIndex.Value);
                                            iopexpr = Builder.CreateVariableExpression(varname);

                                            IStatement errstatement = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                                            AddStatement(errstatement);
                                        }

                                        callstatement = Builder.CreateAssignmentStatement(iopexpr, funcexpr, iopRet.Flags as IFlags2);

                                        // Fix: with function calls, the additional assignments are missing
                                        // Reason: primaryoutvaraccess is still nMainOutputIndex != null, and so assignment statements for additional parameters are not generated.
                                        callUnconditionally = true;

                                        // Without EN, the primary output is redirected to the
                                        // implicit variable of the main output. Consumers
                                        // therefore read that variable rather than a negated
                                        // destination.
                                        if (enexpr == null)
                                        {
                                            // Now set primaryoutvaraccess such that it equals iopexpr _within_ the EN/ENO structure,
                                            // so that the additional assignments are relative to this, and not say the negated variable.
                                            string varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, nMainOutputIndex.Value);
                                            primaryoutvaraccess = Builder.CreateVariableExpression(varname);
                                        }
                                    }
                                }
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                        {
                            primaryoutvaraccess = callexpression;
                        }
                    }
                /* added because of #bug #7202: In a method the procedure called by return does not appear in the le file but in the st */
                else if (InternalOutputMissing(ibtb) && !bIsTopLevel)
                {
                    // A nested call whose internal output is missing is not emitted as a
                    // statement. Its call expression travels inline to the consumer.
                    callUnconditionally = false;
                    primaryoutvaraccess = callexpression;
                }
                else if (nMainOutputIndex.HasValue)
                {
                    callUnconditionally = true;
                    string varname;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)
                    && bIsEnEnoCall)
                    {
                        varname = ImplVarList.GetImpliciteEnEnoVariableName(ObjectName, ibtb.Id);
                    }
                    else
                    {
                        varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, nMainOutputIndex.Value);
                    }
                    primaryoutvaraccess = Builder.CreateVariableExpression(varname);
                }
                else if ((!(nMainOutputIndex.HasValue) && (!(mainReturnPinIndex.HasValue)) && ibtb.Outputs.List.Length == 0) && (bIsEnEnoCall) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                {
                    {
                        // A call without outputs and without main or return pins, but with EN/ENO,
                        // emits the call, and the EN/ENO variable serves as its output.
                        primaryoutvaraccess = enexpr;
                        callUnconditionally = true;
                    }
                }
                #endregion
                else if (ibtb.Outputs.List.Length == 0 && !bIsTopLevel)
                {
                    // A nested call without outputs is used inline as an expression.
                    primaryoutvaraccess = callexpression;
                }

                    if (enoexpr != null)
                    {
                        string retvalname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id,
                            APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 50) && !nMainOutputIndex.HasValue ? 0 : nMainOutputIndex.Value);
                        IExpression retvalexpr = Builder.CreateVariableExpression(retvalname);
                        callstatement = Builder.CreateAssignmentStatement(retvalexpr, primaryoutvaraccess, new Flags());
                        primaryoutvaraccess = retvalexpr;
                        callUnconditionally = true;
                    }
                }

                if (boxinstanceempty && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30) || (enexpr != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)))
                {
                    if (_pendingStatement != null)
                    {
                        if (callstatement is ISequenceStatement)
                        {
                            (callstatement as ISequenceStatement).AddStatement(_pendingStatement);
                        }
                        else
                        {
                            ISequenceStatement tmp = Builder.CreateSequenceStatement();
                            tmp.AddStatement(callstatement);
                            tmp.AddStatement(_pendingStatement);
                            callstatement = tmp;
                        }
                        _pendingStatement = null;
                    }
                }

                // check if the call has NOT attached
                if (enexpr != null)
                {
                    // The call is wrapped in IF on the EN/ENO variable, rebuilt from its text
                    // under a literal position code. The position is then restored to the whole
                    // box.
                    SetPosition(ibtb, 263882790666240L);
                    IExpression enooper = Builder.CreateExpression(enexpr.ToString());
                    callstatement = Builder.CreateIfStatement(enooper, callstatement);
                    SetPosition(ibtb, NWLElementPosition.Full);
                }
                else if (enoexpr != null)
                {
                    // In the EN-only cases, the call goes into a fresh _seqEn under IF on the EN
                    // variable. The sequence stays open only for the EN-variable case, so the
                    // following assignment can join it.
                    _seqEn = Builder.CreateSequenceStatement();
                    _seqEn.AddStatement(callstatement);

                    callstatement = Builder.CreateIfStatement(enoexpr, _seqEn);
                    if (!useEn)
                    {
                        _seqEn = null;
                    }
                }

                // Only unconditional calls are emitted here. Any other call exists only inside the
                // expression handed to the consumer.
                if (callUnconditionally)
                {
                    AddStatement(callstatement);
                }

                // CALLINST boxes get a type assertion without the instance check; every other call
                // type keeps the check.
                bool checkInstance = true;
                /* Instance is already covered with statements around */
                if (ibtb.CallType == Operator.CALLINST)
                    checkInstance = false;
                else if (ibtb.CallType == Operator.METHOD || ibtb.CallType == Operator.INTERFACE)
                    checkInstance = true;


                // Every call made through an instance asserts that the instance has the box type,
                // unless the interface-without-dot case set method.
                if (!method)
                {
                    if (boxinstanceempty)
                    {
                        IStatement typeAssertionStatement = Builder.CreateTypeAssertionStatement(ibtb.Instance.OperandExpr, ibtb.BoxType, checkInstance);
                        AddStatement(typeAssertionStatement);
                    }
                }

                // A negated box negates its primary output. At top level the EN/ENO variable is
                // negated too, so the retain assignment below stores the negated value.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2)
                {
                    /* output which has been negated */
                    primaryoutvaraccess = Builder.CreateNegatedExpression(primaryoutvaraccess);
                    // also negate retain case, i.e. when creating an assignment statement, we must negate assignment
                    if (bIsTopLevel && enexpr != null)
                    {
                        enexpr = Builder.CreateNegatedExpression(enexpr);
                    }
                }
                // The primary output, or null when none was determined, becomes the value for the
                // next item.
                _exprLast = primaryoutvaraccess;
            }

            #region retain handling as discussed

            // A top-level box with EN/ENO copies its EN/ENO variable into the implicit variable
            // for the box Id at index 0. This happens after both branches, so operator and call
            // boxes are treated alike.
            if (bIsTopLevel && enexpr != null)
            {
                IStatement transferStatement;

                string varName = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, 0);
                SetPosition(ibtb, NWLElementPosition.Full);
                IExpression varExpr = Builder.CreateVariableExpression(varName);

                transferStatement = Builder.CreateAssignmentStatement(varExpr, enexpr, new Flags(), true);

                AddStatement(transferStatement);
            }
            #endregion
        }

        /// <summary>
        /// Transfers an <see cref="IBoxTreeAssign"/> item to the NWL language model.
        /// </summary>
        /// <param name="ibta">The assignment to process.</param>
        /// <param name="expression">The expression of the box which is to be assigned to a destination.</param>
        /// <param name="bIsTopLevel">In case the assignment represents an output to a destination true is passed, otherwise false.</param>
        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {

        #region EN/ENO Handling after some discussion and trying out with current build

            IOperand[] outputs = ibta.Outputs.List;

            // An implicit variable is needed when the value feeds several outputs or continues to
            // another item. The value is computed once and every use reads it; for example, two
            // outputs a and b give impl := expr; a := impl; b := impl.
            bool ruleNeedsNewVariable = outputs.Length > 1 || !bIsTopLevel; // in this case assignment order is required
            IExpression ruleExpression = null;

            string implVarName = string.Empty;
            // A missing source produces an error at the assignment, and nothing else is generated
            // for it.
            if (expression == null)
            {
                SetPosition(ibta, NWLElementPosition.Full);
                IStatement errorstatements = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentSource);
                AddStatement(errorstatements);
                return;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                if ((ibta.Flags as IFlags2).Negation2)
                {
                    ruleExpression = Builder.CreateNegatedExpression(expression);
                    if (FlagWarnings && !(ibta.Flags as Flags).Fixed)
                    {

                        /* not yet available generally */
                        SetPosition(ibta, NWLElementPosition.Full);
                        string sMsg;
                        GuessAction action;
                        string sExtraInfo = string.Empty;
                        if (bIsTopLevel)
                        {
                            sMsg = Strings.NWLWarnProbableUnintentionalNegation;
                            action = GuessAction.ClearModifier;
                        }
                        else
                        {
                            sMsg = Strings.NWLWarnProbableWrongNegation;
                            sExtraInfo = Strings.NWLManualCorrection;
                            action = GuessAction.LeaveAsIs;
                        }

                        IStatement warnStatement = Builder.CreateWarningStatement(sMsg);
                        Adapter.ReportFormatCheckWarning(
                            NWLElementPosition.Combine(ibta.Id, NWLElementPosition.Full),
                            sMsg,
                            ibta.Id,
                            -1,
                            -1,
                            action,
                            sExtraInfo);
                        PostProcessNetwork.AddStatement(warnStatement);
                        Adapter.SetCriticalWarning(true);
                    }
                }
                else if (ibta.Flags.Ftrig || ibta.Flags.Rtrig)
                {
                    // An edge modifier on an assignment leaves the source unchanged, because no
                    // trigger call is generated here. It is only warned about, in the same
                    // top-level and nested variants, and marked critical only when the flags are
                    // not fixed.
                    ruleExpression = expression;
                    if (FlagWarnings)
                    {
                        /* not yet available generally */
                        SetPosition(ibta, NWLElementPosition.Full);
                        string sMsg;
                        GuessAction action;
                        string sExtraInfo = string.Empty;
                        if (bIsTopLevel)
                        {
                            sMsg = Strings.NWLWarnProbableUnintentionalEdgeDetection;
                            action = GuessAction.ClearModifier;
                        }
                        else
                        {
                            sMsg = Strings.NWLWarnProbableWrongEdgeDetection;
                            sExtraInfo = Strings.NWLManualCorrection;
                            action = GuessAction.LeaveAsIs;
                        }

                        IStatement warnStatement = Builder.CreateWarningStatement(sMsg);
                        PostProcessNetwork.AddStatement(warnStatement);

                        if (!Adapter.IsFlagsFixed(ibta.Flags))
                        {
                            Adapter.ReportFormatCheckWarning(
                            NWLElementPosition.Combine(ibta.Id, NWLElementPosition.Full),
                                sMsg,
                                ibta.Id,
                                -1,
                                -1,
                                action,
                                sExtraInfo);
                            Adapter.SetCriticalWarning(true);
                        }
                    }
                }
                else
                {
                    ruleExpression = expression;
                }
            }
            else if ((ibta.RValue.Flags as IFlags2).Negation2)
            {
                ruleExpression = Builder.CreateNegatedExpression(expression);
            }
            else
            {
                ruleExpression = expression;
            }

            if (ruleNeedsNewVariable)
            {
                implVarName = ImplVarList.GetImplicitVariableName(ObjectName, ibta.Id, 0);
                SetPosition(ibta, NWLElementPosition.Full);
                IExpression implVarExpr = Builder.CreateVariableExpression(implVarName);
                // The implicit variable is assigned using the assignment's own flags. Inside a
                // parallel, the statement is also kept in ImplicitInitialization for insertion at
                // the parallel's level. Inside an open EN IF, it goes into _seqEn.
                IStatement implStatement = Builder.CreateAssignmentStatement(implVarExpr, ruleExpression, ibta.Flags as IFlags2);

                #region
                if (CurrentBoxTreeParallel != null)
                {
                    // This needs to be grabbed later in order to insert it at the parallel's level.
                    ImplicitInitialization = implStatement;
                }
                #endregion

                if (_seqEn != null)
                {
                    _seqEn.AddStatement(implStatement);
                }
                else
                {
                    AddStatement(implStatement);
                }
                // From here on, the outputs and the next item read the implicit variable instead
                // of the source expression.
                ruleExpression = implVarExpr;
            }
            #endregion

            for (int i = 0; i < outputs.Length; i++)
            {
                IExpression produced_expression;

                IOperand output = outputs[i];

                // Each output applies its own negation, so one output can read NOT impl while
                // another reads impl.
                bool negated = (output.Flags as IFlags2).Negation2;
                SetPosition(output, NWLElementPosition.Full);
                if (negated)
                {
                    produced_expression = Builder.CreateNegatedExpression(ruleExpression);
                }
                else
                {
                    produced_expression = ruleExpression;
                }

                string outputName = output.OperandExpr.Trim();
                SetPosition(output, NWLElementPosition.Full);
                IStatement st;

                // A return output becomes a return statement with the value, and a jump output
                // becomes a jump to the label named by the output text, conditioned on the value.
                // All other outputs become assignments.
                if (output.Flags.Return)
                {
                    st = Builder.CreateReturnStatement(produced_expression);
                }
                else if (output.Flags.Jump)
                {
                    st = Builder.CreateJumpStatement(produced_expression, outputName);
                }
                else
                {
                    bool wrongIdentifier = IsWrongIdentifier(outputName);

                    // An invalid destination is renamed to the implicit variable for the output's
                    // Id and loop index. An error is emitted before the assignment is placed. A
                    // legacy branch writes to its implicit branch variable.
                    if (wrongIdentifier)
                    {
                        outputName = ImplVarList.GetImplicitVariableName(ObjectName, output.Id, i);
                    }
                    else if (IsLegacyBranch(output))
                    {
                        outputName = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, outputName);
                    }

                    IExpression outputExpr = Builder.CreateExpression(outputName);

                    st = Builder.CreateAssignmentStatement(outputExpr, produced_expression, output.Flags as IFlags2);

                    if (wrongIdentifier)
                    {
                        // create error statement with first parameter replaced by index
                        // and suppress the assignment statement and any hint if BoxTreeAssign branch
                        SetPosition(output, NWLElementPosition.Full);
                        IStatement errstatement = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                        AddStatement(errstatement);
                    }
                }

                // Each output statement goes into the open EN IF when there is one, otherwise into
                // the parallel's IntermediateAssignment, otherwise into the result.
                if (_seqEn != null)
                {
                    _seqEn.AddStatement(st);                                    
                }
                else if (CurrentBoxTreeParallel !=null)
                {
                    #region 
                    IntermediateAssignment = st;
                    #endregion
                }
                else
                {
                    AddStatement(st);
                }
            }

            // Closing _seqEn here keeps statements of later items out of the preceding box's EN
            // IF.
            _seqEn = null;

            #region expression for connect to the next box (any interconnection)

            if (!bIsTopLevel)
            {
                // Only a nested assignment passes its value on, which is the implicit variable
                // whenever it was created.
                _exprLast = ruleExpression;
            }
            #endregion
        }

        /// <summary>
        /// Transfers an <see cref="IBoxTreeDemux"/> item to the NWL language model.
        /// </summary>
        /// <param name="ibtdm">The demux to process.</param>
        /// <param name="expression">The expression of the box which is to be fed into the demuxes unique input.</param>
        protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
        #region EN/ENO Handling after some discussion and trying out with current build

            IExpression ruleExpression = null;
            SetPosition(ibtdm, NWLElementPosition.Full);
            // The demux's branch variable is named from its VarId. On the reading side it stands
            // for the value, and on the writing side it receives the input.
            string varName = ImplVarList.GetImplicitBranchVariableName(ObjectName, ibtdm.VarId); // exactly one input is allowed

            IExpression varExpr = Builder.CreateVariableExpression(varName);

            // A demux without an input only reads its branch variable and passes it on.
            if (ibtdm.Input == null)
            {
                _exprLast = varExpr;
                return;
            }

            if (expression != null)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    if ((ibtdm.Flags as IFlags2).Negation2)
                    {
                        expression = Builder.CreateNegatedExpression(expression);
                    }
                }
                else
                    if ((ibtdm.Input.Flags as IFlags2).Negation2)
                {
                    expression = Builder.CreateNegatedExpression(expression);
                }

                IStatement statement = Builder.CreateAssignmentStatement(varExpr, expression, ibtdm.Flags as IFlags2);
                AddStatement(statement);
            }
            #endregion
        }

        /// <summary>
        /// Transfers an <see cref="IBoxTreeTerminator"/> item to the NWL language model.
        /// </summary>
        /// <param name="ibtt">The terminator to process.</param>
        /// <param name="expression">The destination expression representing the connection point.</param>
        /// <param name="bIsTopLevel">In case the terminator represents an output to a destination true is passed, otherwise false.</param>
        protected override void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
        {

        #region EN/ENO Handling after some discussion and trying out with current build

            SetPosition(ibtt, NWLElementPosition.Full);
            // A top-level terminator passes nothing on. Inside a parallel that is not purely
            // wired, it yields the parallel's branch variable. Otherwise it yields the literal
            // TRUE, meaning an unconditional start.
            if (bIsTopLevel)
            {
                _exprLast = null;
            }
            else if (CurrentBoxTreeParallel != null && !IsPureWiredBranch)
            {
            #region Bug 0005122: Transfer from Edge Detector branch triggers unneccessary error

                string varName = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, CurrentBoxTreeParallel.Id, true);
                _exprLast = Builder.CreateVariableExpression(varName);
            #endregion
            }
            else
            {
                _exprLast = Builder.CreateExpression("TRUE");
            }
            #endregion
        }

        /// <summary>
        /// Transfers an <see cref="IBoxTreeParallel"/> item to the NWL language model.
        /// </summary>
        /// <param name="ibtp">The parallel to process.</param>
        /// <param name="seqInput">The statement which is to be fed into the parallels input multiple times if the parallel has more than 1 output.</param>
        /// <param name="exprInput">The expression which is to be fed into the parallels input multiple times if the parallel has more than 1 output.</param>
        /// <param name="seqTrees">Holds a sequence statement for each parallel branch. The sequence may be empty which is indicated by a null entry.</param>
        /// <param name="exprTrees">Holds a expression for each parallel branch.</param>
        /// <param name="boxed">Same as seqTrees for those parallel branches where the item connected to the parallels output is a box.</param>
        /// <param name="wired">Same as exprTrees for those parallel branches where the item connected to the parallels output is a wire.</param>
        /// <param name="bIsTopLevel">In case the parallel represents an output to a destination true is passed, otherwise false.</param>
        /// <param name="seqInitializations">This argument might give kind of a rule "if a certain condition is fullfilled, then do something".</param>
        /// <param name="seqAssignments">This argument might give kind of a rule "if a certain condition is fullfilled, then do something".</param>
        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel,
                IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {

        #region EN/ENO Handling after some discussion and trying out with current build

            SetPosition(ibtp, NWLElementPosition.Full);
            // All statements of the parallel are gathered in seq, which is then installed as
            // SwitchStatements. Later statements from AddStatement therefore land in it as well.
            ISequenceStatement seq = Builder.CreateSequenceStatement();

            // A parallel without an input behaves as if fed with TRUE.
            if (exprInput == null)
            {
                exprInput = Builder.CreateExpression("TRUE");
            }

            seq.AddStatement(seqInput);
            // When no branch leads to a box, no execution order is needed. The output is input AND
            // (OR of the wired branch expressions); for example, input x with branches a and b
            // gives x AND (a OR b).
            if (boxed.Count == 0) // no exec
            {
                List<IExpression> args = new List<IExpression>();
                for (int k = 0; k < wired.Count; k++)
                {
                    int n = wired[k];
                    IExpression exprwired = exprTrees[n];
                    args.Add(exprwired);
                }

                IExpression orexpr = Builder.CreateOperatorExpression(Operator.OR, args);
                List<IExpression> andargs = new List<IExpression>();
                andargs.Add(exprInput);
                andargs.Add(orexpr);
                _exprLast = Builder.CreateOperatorExpression(Operator.AND, andargs);

                #region Bug 3938
                SwitchStatements = seq;
                #endregion


                return;
            }

            IExpression advancingExpr = null;
            // An advancing parallel stores its input in a dynamic variable. It then builds an IF
            // with one arm per wired branch, each using that branch's expression as condition and
            // sharing the condition sequence as body, plus a final part that runs the boxed
            // branches. The advancing variable becomes the parallel's output.
            if (ibtp.Mode == OperationMode.ADVANCING)
            {
                #region Bug 5464: Incorrect IF-Statement compiled from an advancing parallel box

                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);

                IExpression dynvarexpr = Builder.CreateVariableExpression(varname);

                varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                advancingExpr = Builder.CreateVariableExpression(varname);
                IStatement dynassignment = Builder.CreateAssignmentStatement(dynvarexpr, exprInput, new Flags());
                seq.AddStatement(dynassignment);

                // #bug #7135: compiler error using BCD_TO_INT incorrectly defined in NWL after calling SEL
                // the initializations hold assignments which depends upon conditions computed within branches of the advancing parallel box
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                {
                    foreach (IStatement statement in seqInitializations)
                    {
                        seq.AddStatement(statement);
                    }
                }

                ISequenceStatement2 ifcontent = (Builder.CreateSequenceStatement()) as ISequenceStatement2;
                IStatement assignment = Builder.CreateAssignmentStatement(advancingExpr, dynvarexpr, new Flags());

                ISequenceStatement condition = Builder.CreateSequenceStatement();
                condition.AddStatement(assignment);

                // #bug #7135: compiler error using BCD_TO_INT incorrectly defined in NWL after calling SEL
                // the assignments hold assignments which depends upon conditions computed within branches of the advancing parallel box
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                {
                    foreach (IStatement statement in seqAssignments)
                    {
                        condition.AddStatement(statement);
                    }
                }

                ISequenceStatement ifconditionmultiple = Builder.CreateSequenceStatement();

                List<IExpression> ifconditionsmultiple = new List<IExpression>();
                List<ISequenceStatement2> ifcontentsmultiple = new List<ISequenceStatement2>();

                for (int k = 0; k < wired.Count; k++)
                {
                    ifconditionsmultiple.Add(exprTrees[wired[k]]);
                    ifcontentsmultiple.Add(condition as ISequenceStatement2);

                    // Bug 0005838: CFC parallel block sometimes generates dict error
                    int n = wired[k];
                    ISequenceStatement statement = seqTrees[n];
                    if (statement != null)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10) || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 84) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 90)))
                        {
                            // Fix #bug #5740: Fehlende Elemente im vorgelegten Editorcode bei der Anweisung SEL, berechnete ST-le unvollständig
                            // statement such as seqTrees[n] are also required for wired please see example in the bug
                            seq.AddStatement(statement);
                        }
                    }
                }

                // With several boxed branches, the final part runs all their sequences and then
                // sets the advancing variable to the OR of their expressions.
                if (boxed.Count > 1)
                {
                    List<IExpression> exps = new List<IExpression>();
                    for (int k = 0; k < boxed.Count; k++)
                    {
                        int n1 = boxed[k];
                        ifcontent.AddStatement(seqTrees[n1]);

                        IExpression e1 = exprTrees[n1];
                        exps.Add(e1);
                    }

                    IExpression orexpr = Builder.CreateOperatorExpression(Operator.OR, exps);
                    IStatement orStatement = Builder.CreateAssignmentStatement(advancingExpr, orexpr, new Flags());
                    ifcontent.AddStatement(orStatement);
                }
                else
                {
                    // With exactly one boxed branch (at least one is guaranteed by the early
                    // return above), its sequence runs and its expression goes into the advancing
                    // variable.
                    int k = boxed[0];
                    ifcontent.AddStatement(seqTrees[k]);
                    IExpression orexpr = exprTrees[k];

                    // Why was this assignment no present before?
                    IStatement orStatement = Builder.CreateAssignmentStatement(advancingExpr, orexpr, new Flags());
                    ifcontent.AddStatement(orStatement);
                }

                #region special case if advancing parallel has no input wires
                if (wired.Count == 0 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10))
                {
                    seq.AddStatement(ifcontent);
                }
                else
                {
                    IIfStatement simulatedparallel = Builder.CreateIfStatement(ifconditionsmultiple, ifcontentsmultiple, ifcontent);
                    seq.AddStatement(simulatedparallel);
                }
                #endregion

                #endregion
            }
            #region Bug 5670: Handling of SELECT
            else if (ibtp.Mode == OperationMode.SELECT && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                IExpression dynvarexpr = Builder.CreateVariableExpression(varname);

                varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                advancingExpr = Builder.CreateVariableExpression(varname);
                IStatement dynassignment = Builder.CreateAssignmentStatement(dynvarexpr, exprInput, new Flags());
                seq.AddStatement(dynassignment);

                foreach (IStatement statement in seqInitializations)
                {
                    seq.AddStatement(statement);
                }

                List<IExpression> exps = new List<IExpression>();

                for (int i = 0; i < ibtp.Trees.Length; i++)
                {
                    if (boxed.Any(p => p == i))
                    {
                        seq.AddStatement(seqTrees[i]);
                    }
                    exps.Add(exprTrees[i]);
                }
                IExpression orexpr = Builder.CreateOperatorExpression(Operator.OR, exps);
                IStatement orStatement = Builder.CreateAssignmentStatement(advancingExpr, orexpr, new Flags());
                seq.AddStatement(orStatement);
            }
            #endregion
            #region // #bug #5110: Editor kostet nach Öffnen/Zweites Kompilieren immer wieder 100% CPU
            // seq is installed for every mode that reaches this point. For a mode that is neither
            // advancing nor handled SELECT, it holds only the input sequence, and the output
            // passed on is null.
            SwitchStatements = seq;
            #endregion


            _exprLast = advancingExpr;

            #endregion
        }

        #region method RetrieveResult

        /// <summary>
        /// Retrieves the result of the <see cref="NWLStructuredSnippetProvider"/> run as a ST-le statement.
        /// </summary>
        internal ISequenceStatement Result
        {
            // Res comes from the base class. AddStatement writes into it whenever no
            // SwitchStatements is installed.
            get { return Res; }
        }
        #endregion

        /// <summary>
        /// Transfers a trigger for the passed box to the NWL language model.
        /// </summary>
        /// <param name="ibt">The underlying NWL item.</param>
        protected override void Trigger(IBoxTree ibt)
        {
        #region #bug #7153: Equal formal FB call statement generated for NWL initialization and edge detection

            string varname = null;
            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction)
                {
                    IStatement errstatement = Builder.CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                    AddStatement(errstatement);
                    return;
                }

                varname = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibt.Id, ibt.Flags.Rtrig);
                SetPosition(ibt, NWLElementPosition.Full);

                List<IAssignmentExpression> assignments = new List<IAssignmentExpression>();
                // The current value feeds CLK, and an empty expression stands in when there is
                // none. For example, input x with a rising edge emits trigVar(CLK := x), and the
                // next item reads trigVar.Q.
                IExpression assigneexpr = _exprLast;
                IExpression param = Builder.CreateVariableExpression("CLK");
                if (assigneexpr == null)
                {
                    assigneexpr = Builder.CreateExpression(String.Empty, String.Empty);
                }

                IAssignmentExpression assignmentexpression = Builder.CreateAssignmentExpression(param, assigneexpr, false);
                assignments.Add(assignmentexpression);

                ICallExpression2 rtrigcall = Builder.CreateCallExpression(null, false, varname, assignments, null);
                IStatement statement = Builder.CreateCallStatement(rtrigcall);
                AddStatement(statement);
                _exprLast = Builder.CreateCompoAccessExpression(varname, "Q");
            }
        #endregion
        }

        /// <summary>
        /// Transfers a trigger for a specific input pin of the passed BOX to the NWL language model.
        /// </summary>
        /// <param name="ibtb">The underlying BOX.</param>
        /// <param name="nInputPinIndex">The input pin index.</param>
        /// <param name="expression">The NWL expression representing the output of a predecessor element.</param>
        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
        #region #bug #7153: Equal formal FB call statement generated for NWL initialization and edge detection

            // Process(IBoxTreeBox) reads _exprLast right after calling this. An early return or an
            // out-of-range pin therefore leaves the box with the previous item's value.
            if (ibtb == null)
                throw new ArgumentNullException("ibtb");

            string varname = null;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction)
            {
                IStatement errstatement = Builder.CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                AddStatement(errstatement);
                return;
            }

            // An unconnected pin still gets a trigger call, with an empty expression bound to CLK.
            if (expression == null)
            {
                expression = Builder.CreateExpression(String.Empty, String.Empty);
            }

            // The trigger variable name includes the pin index and edge direction, so every
            // edge-detected pin of one box has its own instance. The pin's Q output becomes
            // _exprLast.
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 definedflags = ibtb.InputFlags[nInputPinIndex];
                varname = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibtb.Id, nInputPinIndex, definedflags.Rtrig);
                SetPosition(ibtb, NWLElementPosition.Full);

                List<IAssignmentExpression> assignments = new List<IAssignmentExpression>();
                IExpression param = Builder.CreateVariableExpression("CLK");
                IAssignmentExpression assignmentexpression = Builder.CreateAssignmentExpression(param, expression, false);
                assignments.Add(assignmentexpression);

                ICallExpression2 rtrigcall = Builder.CreateCallExpression(null, false, varname, assignments, null);
                IStatement statement = Builder.CreateCallStatement(rtrigcall);
                AddStatement(statement);
                _exprLast = Builder.CreateCompoAccessExpression(varname, "Q");
            }
        #endregion
        }

        /// <summary>
        /// Adds a statement to the current switch statements or to the result, followed by any pending statement.
        /// </summary>
        /// <param name="statement">The statement to add.</param>
        private void AddStatement(IStatement statement)
        {
            // A switch sequence installed by parallel processing takes priority over Result. In
            // both targets, any queued output assignment is appended immediately after the
            // statement and then cleared, so it runs right after that statement.
            if (SwitchStatements != null)
            {
                SwitchStatements.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    SwitchStatements.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
            else
            {
                Result.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    Result.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Property _exprLast.
        /// </summary>
        public override IExpression CurrentExpression
        {
            // Exposes the value left by the most recently processed item. It is null when that
            // item produced nothing to pass on.
            get { return _exprLast; }
        }
        #endregion
    }
}
