/*
 * Renames, removes or adds call parameters in the networks of a network list by walking it with a
 * visitor. The base class sends each visited IL line, operand, box tree operand, box and ST
 * snippet to an overridable Process method, which looks up the cross references stored under that
 * element's id in the shared dictionary. NWLRefactorRemoveVariable takes a removed variable out of
 * calls or puts the placeholder in its place, and NWLRefactorAddVariable adds a parameter with a
 * default value or the placeholder. Removing IL lines and inserting new IL lines or assignments is
 * queued during Process and applied in ProcessFinal, which Perform calls once Accept returns.
 * DoAction for a network resets the per-network state (current network, IL head line, line
 * counter, IL flag) that the element actions then read, and every change sets _bModified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
    #region AbstractNWLRefactorer

    /// <summary>
    /// Base of the refactorings of a network list. It walks the networks (IL lines where IL is
    /// active, else the box trees) and hands each element to the Process method of its kind; the
    /// cross references are looked up by the id of the element they point at. A line of an IL
    /// network whose operator is no identifier heads the parameter lines after it (a call and its
    /// parameters). ProcessFinal runs after the walk, for changes that must not disturb it.
    /// Without an override an operand is renamed where a rename operation points at it, and a box
    /// where its type, its instance or one of its parameters is renamed.
    /// </summary>
    internal abstract class AbstractNWLRefactorer : AbstractNWLItemVisitor
    {
        /// <summary>The placeholder for a parameter or operand that the refactoring took away or added without a value.</summary>
        protected const string ST_REFACTOR = "_REFACTOR_";

        /// <summary>The cross references by the id of the element they point at.</summary>
        protected IDictionary<long, ICrossRefCollection> _dict;
        /// <summary>
        /// Supplies ids for items that a refactoring builds; AssignId in the add refactoring draws
        /// from it.
        /// </summary>
        protected IUniqueIdGenerator _idGenerator;
        /// <summary>Set by each Process that changed something.</summary>
        protected bool _bModified;
        /// <summary>
        /// The network being walked, or null when it does not implement INetwork4; CollectItems and
        /// the assignment removal work on it.
        /// </summary>
        protected INetwork4 _currentNetwork;
        /// <summary>The IL line that heads the lines after it, and its index in the network.</summary>
        protected IILStatement _ilHeadStatement;
        /// <summary>
        /// -1 means that no head line has been seen yet in the current network; DoAction for a
        /// network sets it back to -1.
        /// </summary>
        protected int _nIlHeadStatementIndex = -1;
        /// <summary>The current network is IL: its operands are text, not parts of a box tree.</summary>
        protected bool _bTextualLanguageModel;
        /// <summary>The value of the current assignment is a call: leaving the assignment out would leave out the call.</summary>
        protected bool _bHasSideEffects;

        /// <summary>
        /// Set by Perform and handed on to the platform's text document refactoring in
        /// ProcessSnippet.
        /// </summary>
        RefactoringExecutionPerformerEventArgs _refactoringEvent;
        /// <summary>
        /// Number of IL lines already visited in the current network, i.e. the zero-based index of
        /// the line being visited.
        /// </summary>
        int _nILLineIndex;

        /// <summary>
        /// dict maps element ids to the cross references found at them; the subclasses and the
        /// helpers below read it and never add to it.
        /// </summary>
        protected AbstractNWLRefactorer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
        {
            _dict = dict;
            _idGenerator = idGenerator;
        }

        /// <summary>
        /// Nothing in these classes sets the flag back to false, so after a change it stays true
        /// for any later Perform on the same instance.
        /// </summary>
        public bool Modified
        {
            get { return _bModified; }
        }

        /// <summary>Walks the network list, then runs ProcessFinal; true when it changed.</summary>
        internal bool Perform(INWLImplementationObject2 impl, RefactoringExecutionPerformerEventArgs refactoringEvent)
        {
            // Stored before the walk because ProcessSnippet needs it while Accept is still
            // running.
            _refactoringEvent = refactoringEvent;
            impl.Accept(this);
            ProcessFinal(impl);
            return _bModified;
        }

        protected override void DoAction(INetwork inw)
        {
            // An as-cast, so a network that is not INetwork4 leaves this null and CollectItems
            // then finds nothing in it.
            _currentNetwork = inw as INetwork4;
            _ilHeadStatement = null;
            _nIlHeadStatementIndex = -1;
            _nILLineIndex = 0;
            INetworkWithIL il = inw as INetworkWithIL;
            // IL is textual only when the network offers an IL form and that form is active;
            // otherwise its elements come as box trees.
            _bTextualLanguageModel = il != null && il.ILActive;
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            // A line whose operator is no valid IEC identifier becomes the head until the next
            // such line, and later lines with identifier operators count as its parameter lines.
            // The head is not cleared between lines, only when the next network starts.
            if (!Common.IsValidIECIdentifier(iILStatement.Operator))
            {
                _ilHeadStatement = iILStatement;
                // The index is taken before the counter goes up, so it is zero-based: when the
                // third line is the head, the index is 2 and the counter becomes 3.
                _nIlHeadStatementIndex = _nILLineIndex;
            }
            _nILLineIndex++;
            // The head state is updated first, so Process already sees this line as the head when
            // it is one; the operand follows through Process(IOperand).
            Process(iILStatement);
            if (iILStatement.Operand != null)
                Process(iILStatement.Operand);
        }

        protected override void DoAction(IOperand iop)
        {
            Process(iop);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            Process(ibto);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            // The box goes first and its instance operand afterwards, through the operand path, so
            // a rename at the instance name also reaches Process(IOperand).
            Process(ibtb);
            if (ibtb.Instance != null)
                Process(ibtb.Instance);
        }

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            IBoxTreeBox box = ibta.RValue as IBoxTreeBox;
            // False when the value is not a box or is a box that OperatorLikeCall2 accepts. The
            // flag is only set here, so operands visited later read the value of the latest
            // assignment.
            _bHasSideEffects = box != null && !Common.OperatorLikeCall2(box);
        }

        protected override void DoAction(ISTSnippet snippet)
        {
            Process(snippet);
        }

        /// <summary>
        /// No queued changes by default; the subclasses override this to apply what they queued
        /// during the walk.
        /// </summary>
        protected virtual void ProcessFinal(INWLImplementationObject impl)
        {
        }

        protected virtual void Process(IILStatement iILStatement)
        {
        }

        protected virtual void Process(IOperand iop)
        {
            bool bChanged;
            // Case is ignored and each node renames at its own offset. Example: "a + oldVar" with
            // a node at offset 4, length 6 and old name "oldVar" becomes "a + newVar".
            string stResult = Change(iop.Id, iop.OperandExpr, false, false, false, out bChanged);
            if (bChanged)
            {
                iop.OperandExpr = stResult;
                _bModified = true;
            }
        }

        protected virtual void Process(IBoxTreeOperand ibto)
        {
        }

        /// <summary>
        /// Each rename operation is tried on the box type and on the first input and output
        /// parameter of that name. Other operation kinds are skipped.
        /// </summary>
        protected virtual void Process(IBoxTreeBox ibtb)
        {
            ICrossRefCollection crossRefs = GetCrossReferencesByBox(ibtb);
            if (crossRefs == null)
                return;
            foreach (ICrossReferenceNode node in crossRefs)
            {
                // The collection maps each node to its operation; nodes whose operation is not a
                // rename are skipped.
                IRefactoringRenameOperation renameOp = crossRefs[node] as IRefactoringRenameOperation;
                if (renameOp == null)
                    continue;
                if (string.Equals(ibtb.BoxType, renameOp.OldName, StringComparison.OrdinalIgnoreCase))
                {
                    ibtb.BoxType = renameOp.NewName;
                    _bModified = true;
                }
                // |= keeps a true from an earlier step, so a rename that fails here does not hide
                // one made above.
                _bModified |= RenameParam(ibtb.InputParams, renameOp);
                _bModified |= RenameParam(ibtb.OutputParams, renameOp);
            }
        }

        /// <summary>
        /// Only the first parameter whose name matches (ignoring case) is renamed. The name is
        /// removed and inserted again at the same index with its old type, so the order of the list
        /// stays. Example: names {IN1, Old, OUT} with Old renamed to New give {IN1, New, OUT}.
        /// </summary>
        static bool RenameParam(IParamList paramList, IRefactoringRenameOperation renameOp)
        {
            // FindIndex returns -1 when no name matches, which ends the method with false.
            int nIndex = Array.FindIndex(paramList.Names, p => string.Equals(p, renameOp.OldName, StringComparison.OrdinalIgnoreCase));
            if (nIndex < 0)
                return false;
            string stType = paramList.Types[nIndex];
            paramList.RemoveParam(nIndex);
            paramList.InsertParam(nIndex, renameOp.NewName, stType);
            return true;
        }

        protected virtual void Process(ISTSnippet snippet)
        {
        }

        /// <summary>The cross references of a box: those at the box, else those at its instance.</summary>
        protected ICrossRefCollection GetCrossReferencesByBox(IBoxTreeBox ibtb)
        {
            ICrossRefCollection crossRefs;
            // The box's own entry wins; the instance is only asked when the box itself has none.
            if (_dict.TryGetValue(ibtb.Id, out crossRefs))
                return crossRefs;
            if (ibtb.Instance != null && _dict.TryGetValue(ibtb.Instance.Id, out crossRefs))
                return crossRefs;
            return null;
        }

        /// <summary>
        /// An ST snippet is text: the platform's standard refactoring of a text document changes it
        /// for the object that owns the network list.
        /// </summary>
        protected void ProcessSnippet(ISTSnippet snippet, Guid owningObjectGuid)
        {
            // Without this helper interface, or without a text, the snippet stays unchanged.
            IRefactoringHelper3 helper = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;
            if (helper == null || snippet.Snippet == null)
                return;
            // The references at the snippet itself are taken first, then those at each of its
            // lines are added, since a rename can be stored under either id.
            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(snippet.Id, out crossRefs);
            for (int i = 0; i < snippet.Snippet.TextDocument.LineCount; i++)
            {
                ICrossRefCollection crossRefsLine;
                if (_dict.TryGetValue(snippet.Snippet.TextDocument.GetLineId(i), out crossRefsLine))
                    crossRefs = crossRefs != null ? crossRefs.GetUnion(crossRefsLine) : crossRefsLine;
            }
            // The platform is only called when some references were found, and the flag is set
            // only when it reports a change.
            if (crossRefs != null && helper.PerformStandardOperationForTextDocument(_refactoringEvent, crossRefs, owningObjectGuid, snippet.Snippet.TextDocument))
                _bModified = true;
        }

        /// <summary>True when the text holds the expected text at the offset (IEC names ignore case).</summary>
        protected bool ChangeTextPossible(string stSourceText, string stExpectedText, short nPositionOffset, int nLength)
        {
            // Out of range means false, not an exception. Example: text "abc", offset 1, length 3
            // needs 4 characters, so the result is false.
            if (stSourceText == null || nPositionOffset < 0 || stSourceText.Length < nPositionOffset + nLength)
                return false;
            return string.Equals(stSourceText.Substring(nPositionOffset, nLength), stExpectedText, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Puts the new text in place of the old one at the offset, where the text holds the old one
        /// there (in the same case only with bMatchCase); true when it did.
        /// </summary>
        protected bool DoTextChangeIfPossible(ref string stText, string stNewText, string stOldText, short nPositionOffset, int nLength, bool bMatchCase)
        {
            // The case-insensitive check comes first; with bMatchCase an exact comparison must
            // pass as well.
            if (!ChangeTextPossible(stText, stOldText, nPositionOffset, nLength))
                return false;
            if (bMatchCase && stText.Substring(nPositionOffset, nLength) != stOldText)
                return false;
            // The new text may differ in length. Example: "x := oldVar;" with offset 5, length 6
            // and new text "newVar" gives "x := newVar;".
            stText = stText.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stNewText);
            return true;
        }

        /// <summary>
        /// Applies the rename operations of the cross references at lId to the text and returns the
        /// new text; bModified tells whether one applied. The text is the name itself with
        /// bWholeText (a parameter of a call: the offsets of the nodes are those of the call),
        /// else each node renames at its offset, the last offset first so that the earlier ones
        /// stay. bDeclarationsOnly takes only the nodes that match a declaration.
        /// </summary>
        protected string Change(long lId, string st, bool bMatchCase, bool bWholeText, bool bDeclarationsOnly, out bool bModified)
        {
            bModified = false;
            ICrossRefCollection crossRefs;
            // A null text or an id without cross references leaves the text as it is, with
            // bModified false.
            if (st == null || !_dict.TryGetValue(lId, out crossRefs))
                return st;
            // Example: in "a := old + old" the nodes sit at offsets 11 and 5; renaming at 11 first
            // to "newer" leaves offset 5 still pointing at the first "old".
            foreach (ICrossReferenceNode node in crossRefs.OrderByDescending(n => n.PositionOffset))
            {
                IRefactoringRenameOperation renameOp = crossRefs[node] as IRefactoringRenameOperation;
                // Nodes with another kind of operation, and with bDeclarationsOnly those without
                // the Declaration flag, are passed over.
                if (renameOp == null || (bDeclarationsOnly && !node.MatchType.HasFlag(CrossReferenceMatchType.Declaration)))
                    continue;
                ICrossReferenceNode2 node2 = node as ICrossReferenceNode2;
                // A shadowed node has its own replacement text, used in place of the operation's
                // new name.
                string stNewName = node2 != null && node2.Shadowed ? node2.ShadowedNewText : renameOp.NewName;
                // An empty new name is skipped, so a rename never blanks the text.
                if (string.IsNullOrEmpty(stNewName))
                    continue;
                if (bWholeText)
                {
                    // Case matters only with bMatchCase. Once replaced, later nodes compare their
                    // old name against the new text.
                    if (string.Equals(st, renameOp.OldName, bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        st = stNewName;
                        bModified = true;
                    }
                }
                else if (DoTextChangeIfPossible(ref st, stNewName, renameOp.OldName, node.PositionOffset, node.Length, bMatchCase))
                {
                    bModified = true;
                }
            }
            return st;
        }
    }

    #endregion AbstractNWLRefactorer

    #region NWLRefactorRemoveVariable

    /// <summary>
    /// Handles remove-variable operations: it drops the parameter from IL calls, box inputs and
    /// outputs and assignment outputs, or puts ST_REFACTOR in its place where removal could change
    /// the call or lose a value. Each cross reference value is cast to the remove operation
    /// directly.
    /// </summary>
    internal class NWLRefactorRemoveVariable:AbstractNWLRefactorer
    {
        /// <summary>
        /// The object that owns the network list, handed to the platform when an ST snippet is
        /// refactored.
        /// </summary>
        private Guid _owningObjectGuid = Guid.Empty;
        /// <summary>
        /// Pairs of network id and IL line id, queued during the walk and removed in ProcessFinal
        /// so the walk's line indexes stay valid.
        /// </summary>
        private IList<Tuple<long,long>> _networdIdToStatementId = new LList<Tuple<long, long>>();

        internal NWLRefactorRemoveVariable(IDictionary<long, ICrossRefCollection> dict,Guid owningObjectGuid, IUniqueIdGenerator idGenerator)
            : base(dict, idGenerator)
        {
            _owningObjectGuid = owningObjectGuid;
        }

        protected override void ProcessFinal(INWLImplementationObject impl)
        {
            // Each queued pair is matched against every network by id; only networks with IL
            // active have lines to remove.
            foreach(var currentStatement in _networdIdToStatementId)
            {
                foreach(INetwork network in impl.NetworkList)
                {
                    if(network.Id == currentStatement.Item1)
                    {
                        INetworkWithIL tmpIlNetwork = network as INetworkWithIL;
                        if(tmpIlNetwork != null && tmpIlNetwork.ILActive )
                        {
                            int nCountILLines = tmpIlNetwork.ILLineCount;
                            // Counting down, e.g. 5 lines give indexes 4 to 0, so removing a line
                            // does not shift the lines still to be checked.
                            while(nCountILLines-- > 0)
                            {
                                var currentILLine = tmpIlNetwork.GetILLine(nCountILLines);
                                if(currentILLine != null && currentILLine.Id == currentStatement.Item2)
                                {
                                    tmpIlNetwork.RemoveILLine(nCountILLines);
                                    _bModified = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void Process(IILStatement iILStatement)
        {
            ICrossRefCollection tmpCrCol = null;
            INetworkWithIL network = _currentNetwork as INetworkWithIL;

            // IL lines are handled only while the network's IL form is active.
            if (network != null && network.ILActive)
            {
                
                // A parameter line under a head uses the references at the head's operand; a head
                // line, or any other line, uses those at its own id.
                if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out tmpCrCol))
                {
                    HandleIlStatement(iILStatement, tmpCrCol, network);
                }
                else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(iILStatement.Id, out tmpCrCol))
                {
                    HandleIlStatement(iILStatement, tmpCrCol, network);
                }
                else if (_dict.TryGetValue(iILStatement.Id, out tmpCrCol))
                {
                    HandleIlStatement(iILStatement, tmpCrCol, network);
                }
            }
        }

        private void HandleIlStatement(IILStatement iILStatement, ICrossRefCollection crossRefs, INetworkWithIL ilNetwork)
        {
            // Each operation is tried on this line; a line whose operator is not the removed name
            // stays as it is.
            foreach (ICrossReferenceNode crossRef in crossRefs)
            {
                IRefactoringRemoveVariableOperation tmpCrRemove = crossRefs[crossRef] as IRefactoringRemoveVariableOperation;

                // The input flag is tested first, so a variable flagged as input takes this path
                // even if it carries other flags.
                if (tmpCrRemove.Variable.HasFlag(VarFlag.Input))
                {
                    if (iILStatement.Operator.Equals(tmpCrRemove.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A line ending with ")" is kept and only blanked, so the closing
                        // parenthesis of the call stays in the network.
                        if (!string.IsNullOrEmpty(iILStatement.PostFix) && iILStatement.PostFix == ")")
                        {
                            iILStatement.Operand.OperandExpr = string.Empty;
                            iILStatement.Operator = string.Empty;
                            iILStatement.PreFix = string.Empty;
                            _bModified = true;
                        }
                        else
                        {
                            // Queued, not removed, because removing a line now would shift the
                            // lines the walk has not reached yet.
                            _networdIdToStatementId.Add(new Tuple<long, long>(ilNetwork.Id, iILStatement.Id));
                        }
                    }
                }
                else if ((tmpCrRemove.Variable.HasFlag(VarFlag.Output) || tmpCrRemove.Variable.HasFlag(VarFlag.InOut))
                    && iILStatement.Operator.Equals(tmpCrRemove.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Outputs and in-outs are not removed from IL; the operator of the matching
                    // line is replaced by the placeholder so the call is flagged instead of
                    // silently losing the assignment.
                    iILStatement.Operator = ST_REFACTOR;
                    _bModified = true;
                }
            }
            
        }

        protected override void Process(IBoxTreeBox ibtb)
        {
            // Cross references of the box, or of its instance when the box has none.
            ICrossRefCollection crCol = GetCrossReferencesByBox(ibtb);
            if (crCol != null)
            {
                foreach (ICrossReferenceNode crNode in crCol)
                {
                    // Stays -1 when no parameter matches, and RemoveInput and RemoveOutput then do
                    // nothing.
                    int index = -1;
                    IRefactoringRemoveVariableOperation tmpRefRem = crCol[crNode] as IRefactoringRemoveVariableOperation;
                    // Inputs and in-outs are looked for among the input parameters; any other
                    // variable among the outputs.
                    if (tmpRefRem.Variable.HasFlag(VarFlag.Input) || tmpRefRem.Variable.HasFlag(VarFlag.InOut))
                    {
                        for (int i = 0; i < ibtb.InputParams.Names.Length; i++)
                        {
                            if (ibtb.InputParams.Names[i].Equals(tmpRefRem.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                //RefactorRemoveVariable - InOuts besser -> Fehlermeldung bei Compile
                                //da es bei Box-InOuts eine Abhängigkeit in der Anordnung gibt
                                //analog RefactorAddVariable
                                if (tmpRefRem.Variable.HasFlag(VarFlag.InOut))
                                {
                                    if (ibtb.InputItemList[i] is IBoxTreeOperand)
                                    {
                                        if ((ibtb.InputItemList[i] as IBoxTreeOperand).Operand.OperandExpr.Equals(ST_REFACTOR, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            continue; // dann war schon einmal unsere Platzhalter Operand drinn...
                                        }
                                    }
                                }
                                // The first input of that name wins, except an in-out whose
                                // operand already holds the placeholder; the continue moves on to
                                // the next input.
                                index = i;
                                break;
                            }
                        }

                        // An in-out keeps its slot with the placeholder name; a plain input is
                        // removed together with its item.
                        RemoveInput(ibtb, index, tmpRefRem.Variable.HasFlag(VarFlag.InOut));
                    }
                    else
                    {
                        // Reached for every operation without the Input or InOut flag.
                        for (int i = 0; i < ibtb.OutputParams.Names.Length; i++)
                        {
                            if (ibtb.OutputParams.Names[i].Equals(tmpRefRem.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                index = i;
                                break;
                            }
                        }

                        RemoveOutput(ibtb, index);
                    }
                }
            }
        }

        /// <summary>
        /// Input items and input parameters are removed at the same index so that the two lists
        /// stay aligned. Example: names {A, B, C}, index 1: an in-out gives {A, _REFACTOR_, C} with
        /// the item kept, a plain input gives {A, C} with the item removed.
        /// </summary>
        private void RemoveInput(IBoxTreeBox ibtb, int nIndex, bool bUsePlaceholder)
        {
            if (nIndex > -1)
            {
                _bModified = true;
                // The type is read before the parameter is removed, because the placeholder takes
                // it over.
                string type = ibtb.InputParams.Types[nIndex];
                if (bUsePlaceholder)
                {
                    ibtb.InputParams.RemoveParam(nIndex);
                    ibtb.InputParams.InsertParam(nIndex, ST_REFACTOR, type);
                }
                else
                {
                    ibtb.RemoveInputItem(nIndex);
                    ibtb.InputParams.RemoveParam(nIndex);
                }
            }
        }

        /// <summary>
        /// A connected output loses its item and its parameter together. An unconnected one keeps
        /// its slot, and its name becomes the placeholder with the old type.
        /// </summary>
        private void RemoveOutput(IBoxTreeBox ibtb, int nIndex)
        {
            if (nIndex > -1)
            {
                _bModified = true;
                // The output item list is indexed like the output parameter list.
                if (ibtb.Outputs.List[nIndex] != null)
                {
                    ibtb.Outputs.RemoveOutputItem(nIndex);
                    ibtb.OutputParams.RemoveParam(nIndex);
                }
                else
                {
                    string type = ibtb.OutputParams.Types[nIndex];
                    ibtb.OutputParams.RemoveParam(nIndex);
                    ibtb.OutputParams.InsertParam(nIndex, ST_REFACTOR, type);
                }
            }
        }

        /// <summary>
        /// For each remove operation at this operand: in IL the name at the node's offset becomes
        /// the placeholder. In a box tree the operand becomes the placeholder when its assignment's
        /// value has side effects, or when no assignment expression is found; otherwise it is taken
        /// out of the assignment or box that writes to it.
        /// </summary>
        protected override void Process(IOperand iop)
        {
            ICrossRefCollection crCol = null;
            _dict.TryGetValue(iop.Id, out crCol);
            IRefactoringRemoveVariableOperation tmpRemove;
            string strOperand, strOperator;
            // Filled by FindExpressionAtSourcePosition through ref and then used to get the
            // signature for the side-effect check.
            IPreCompileContext resPreCCtx = null;
            

            if (crCol != null)
            {
                foreach(ICrossReferenceNode crNode in crCol)
                {
                    tmpRemove = crCol[crNode] as IRefactoringRemoveVariableOperation;
                    
                    if (_bTextualLanguageModel)
                    {
                        strOperand = iop.OperandExpr;
                        // Case is ignored; when the text at the offset is not the removed name,
                        // the operand stays as it is.
                        if (DoTextChangeIfPossible(ref strOperand, ST_REFACTOR, tmpRemove.Name, crNode.PositionOffset, crNode.Length, false))
                        {
                            iop.OperandExpr = strOperand;
                            _bModified = true;
                        }
                    }
                    else
                    {
                        strOperand = iop.OperandExpr;
                        // here we have an Output-Param of a Box which might have side effects when removing it
                        // -> so lets see if we can find an AssignExpression in the current Compile-Context
                        var tmpAssExp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(crNode.AccessInfo.Position, WhatToFind.AssignmentExpression, ref resPreCCtx) as IAssignmentExpression;
                        // The signature of the object at the node's source position, which the
                        // side-effect check needs together with the context.
                        var sig = (ISignature4)resPreCCtx.GetSignature(crNode.AccessInfo.Position.ObjectGuid);
                        if (tmpAssExp != null)
                        {
                            // Either a value with side effects in the source or a call as the
                            // value of the current assignment keeps the assignment, with the
                            // placeholder as its target.
                            if (Common.PreCompileUtilities7.ExpressionHasSideEffects(tmpAssExp.RValue, sig, resPreCCtx as IPreCompileContext9) || _bHasSideEffects)
                            {
                                if (DoTextChangeIfPossible(ref strOperand, ST_REFACTOR, tmpRemove.Name, crNode.PositionOffset, crNode.Length, false))
                                {
                                    iop.OperandExpr = strOperand;
                                    _bModified = true;
                                }
                                else
                                {
                                    // When the name is not at the offset, the operand is taken off
                                    // the outputs of the box that writes to it instead.
                                    RemoveOutputFromBox(iop);
                                }
                            }
                            else
                            {
                                // Assignments in the current network with this operand among their
                                // outputs; when there are none, boxes with it among their outputs
                                // are searched next.
                                IEnumerable<INWLItem> tmpIEnum = CollectItems(item => {
                                    IBoxTreeAssign bta = item as IBoxTreeAssign;
                                    if (bta == null)
                                    {
                                        return false;
                                    }
                                    if (bta.Outputs.List != null && bta.Outputs.List.Contains(iop))
                                    {
                                        return true;
                                    }
                                    return false;
                                });

                                if (!tmpIEnum.Any())
                                {
                                    tmpIEnum = CollectItems(item => {
                                        IBoxTreeBox bta = item as IBoxTreeBox;
                                        if (bta == null)
                                        {
                                            return false;
                                        }
                                        if (bta.Outputs.List != null && bta.Outputs.List.Contains(iop))
                                        {
                                            return true;
                                        }
                                        return false;
                                    });
                                }

                                foreach(INWLItem tmpToDelete in tmpIEnum)
                                {
                                    if(tmpToDelete is IBoxTreeAssign)
                                    {
                                        IBoxTreeAssign btaToRemove = tmpToDelete as IBoxTreeAssign;
                                        int nIndex = -1;
                                        // With several outputs only this one is dropped and the
                                        // assignment stays.
                                        if (btaToRemove.Outputs.List.Length > 1)
                                        {
                                            for (int i = 0; i < btaToRemove.Outputs.List.Length; i++)
                                            {
                                                if (btaToRemove.Outputs.List[i] != null && btaToRemove.Outputs.List[i].Equals(iop))
                                                {
                                                    nIndex = i;
                                                    break;
                                                }
                                            }

                                            btaToRemove.Outputs.RemoveOutputItem(nIndex);
                                        }
                                        else
                                        {
                                            // ok, then we should delete the assignment - because it would be invalid
                                            int nOuterIndex = _currentNetwork.NetworkItemCount;
                                            while (nOuterIndex-- > 0)
                                            {
                                                if (_currentNetwork.GetTree(nOuterIndex).Id == btaToRemove.Id)
                                                {
                                                    // A plain operand value is removed with the
                                                    // assignment. Otherwise the value takes the
                                                    // assignment's place: in [X, assign, Y] at index 1,
                                                    // inserting gives [X, value, assign, Y] and removing
                                                    // index 2 gives [X, value, Y].
                                                    if (btaToRemove.RValue is IBoxTreeOperand)
                                                    {
                                                        _currentNetwork.RemoveNetworkItem(nOuterIndex);
                                                    }
                                                    else
                                                    {
                                                        _currentNetwork.InsertTree(nOuterIndex, btaToRemove.RValue);
                                                        _currentNetwork.RemoveNetworkItem(nOuterIndex + 1);
                                                    }
                                                }
                                            }
                                        }

                                        _bModified = true;
                                    }
                                    else if(tmpToDelete is IBoxTreeBox)
                                    {
                                        IBoxTreeBox btb = tmpToDelete as IBoxTreeBox;
                                        int nIndex = -1;
                                        for(int i = 0; i < btb.Outputs.List.Length; i++)
                                        {
                                            if(btb.Outputs.List[i] != null && btb.Outputs.List[i].Equals(iop))
                                            {
                                                nIndex = i;
                                                break;
                                            }
                                        }

                                        // The box output is removed through RemoveOutput, which
                                        // takes the parameter with it because the item is present.
                                        RemoveOutput(btb, nIndex);
                                    }

                                }
                            }
                        }
                        else
                        {
                            if (DoTextChangeIfPossible(ref strOperand, ST_REFACTOR, tmpRemove.Name, crNode.PositionOffset, crNode.Length, false))
                            {
                                iop.OperandExpr = strOperand;
                                _bModified = true;
                            }
                            else
                            {
                                RemoveOutputFromBox(iop);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the boxes in the current network that write to this operand and removes that
        /// output. As the item at the index is the operand itself, RemoveOutput drops item and
        /// parameter rather than setting the placeholder.
        /// </summary>
        private void RemoveOutputFromBox(IOperand iop)
        {
            var res = CollectItems(item => {
                        IBoxTreeBox bta = item as IBoxTreeBox;
                        if (bta == null)
                        {
                            return false;
                        }
                        if (bta.Outputs.List != null && bta.Outputs.List.Contains(iop))
                        {
                            return true;
                        }
                        return false;
                    });

            

            foreach (INWLItem tmpToDelete in res)
            {
                if (tmpToDelete is IBoxTreeBox)
                {
                    IBoxTreeBox btb = tmpToDelete as IBoxTreeBox;
                    int nIndex = -1;
                    for (int i = 0; i < btb.Outputs.List.Length; i++)
                    {
                        if (btb.Outputs.List[i] != null && btb.Outputs.List[i].Equals(iop))
                        {
                            nIndex = i;
                            break;
                        }
                    }

                    RemoveOutput(btb, nIndex);
                }

            }
        }

        protected override void Process(ISTSnippet snippet)
        {            
            // ST text goes through the platform's text refactoring on behalf of the owning object.
            ProcessSnippet(snippet, _owningObjectGuid);
        }

        /// <summary>
        /// Walks only the current network with a collecting visitor; with no current network the
        /// result is whatever the visitor holds without having visited anything.
        /// </summary>
        private IEnumerable<INWLItem> CollectItems(Predicate<INWLItem> predicate)
        {
            CollectItemsVisitor civ = new CollectItemsVisitor(predicate);

            if (_currentNetwork != null)
            {
                _currentNetwork.Accept(civ);
            }

            return civ.Result;
        }

        /// <summary>
        /// For each remove operation at a box tree operand, each box in the current network that
        /// takes this operand as an input loses that input, or gets the placeholder name when the
        /// variable is an in-out.
        /// </summary>
        protected override void Process(IBoxTreeOperand ibto)
        {
            ICrossRefCollection crCol = null;
            _dict.TryGetValue(ibto.Id, out crCol);
            if (crCol != null)
            {
                foreach (ICrossReferenceNode crNode in crCol)
                {
                    IRefactoringRemoveVariableOperation tmpRefRem = crCol[crNode] as IRefactoringRemoveVariableOperation;

                    IEnumerable<INWLItem> tmpIEnum = CollectItems(item => {
                        IBoxTreeBox bta = item as IBoxTreeBox;
                        if (bta == null)
                        {
                            return false;
                        }
                        if (bta.InputItemList != null && bta.InputItemList.Contains(ibto))
                        {
                            return true;
                        }
                        return false;
                    });

                    foreach(INWLItem tmpInput in tmpIEnum)
                    {
                        if(tmpInput is IBoxTreeBox)
                        {
                            IBoxTreeBox btb = tmpInput as IBoxTreeBox;
                            int nIndex = -1;
                            // Items are compared with Equals, so the index is that of the first
                            // input slot holding this operand.
                            for (int i = 0; i < btb.InputItemList.Length; i++)
                            {
                                if (btb.InputItemList[i] != null && btb.InputItemList[i].Equals(ibto))
                                {
                                    nIndex = i;
                                    break;
                                }
                            }

                            RemoveInput(btb, nIndex, tmpRefRem.Variable.HasFlag(VarFlag.InOut));
                        }
                    }
                }
            }
        }
    }
    #endregion NWLRefactorRemoveVariable



    #region NWLRefactorAddVariable

    /// <summary>
    /// Handles add-variable operations: it gives calls a new parameter holding the default value or
    /// the placeholder, in IL lines, box inputs and box outputs. New IL lines and new assignments
    /// are queued and inserted in ProcessFinal.
    /// </summary>
    internal class NWLRefactorAddVariable : AbstractNWLRefactorer
    {
        private Guid _owningObjectGuid = Guid.Empty;
        /// <summary>
        /// Items waiting to be inserted. For IL lines NetworkId holds the id of the line after
        /// which the new line goes; for an assignment it holds the network id, and NetworkItemIndex
        /// holds the index of the item to replace.
        /// </summary>
        private IList<NWLItemData> _networdIdToItemId = new LList<NWLItemData>();

        /// <summary>
        /// One queued insertion: the new item, the id it is placed by, and an item index that is -1
        /// when unused.
        /// </summary>
        private class NWLItemData
        {
            internal INWLItem Item { get; private set; }
            internal long NetworkId { get; private set; }
            internal int NetworkItemIndex { get; private set; }

            internal NWLItemData(INWLItem item, long nNetworkId, int nNetworkItemIndex = -1)
            {
                Item = item;
                NetworkId = nNetworkId;
                NetworkItemIndex = nNetworkItemIndex;
            }
        }

        

        /// <summary>
        /// Pairs of network id and new item id; ProcessFinal only visits networks that have a pair
        /// for the item and removes the pair once it is placed.
        /// </summary>
        private LHashSet<Tuple<long, long>> _affectedNetworks = new LHashSet<Tuple<long,long>>(); //here we want to mark which networks we modified


        internal NWLRefactorAddVariable(IDictionary<long, ICrossRefCollection> dict,Guid owningObjectGuid, IUniqueIdGenerator idGenerator)
            : base(dict, idGenerator)
        {
            _owningObjectGuid = owningObjectGuid;
        }

        protected override void ProcessFinal(INWLImplementationObject impl)
        {
           

            // Each queued item is placed at most once: bFinished stops the network loop after the
            // first placement.
            using (IEnumerator<NWLItemData> networdIdToItemIdEnumerator = _networdIdToItemId.GetEnumerator())
            {
                while (networdIdToItemIdEnumerator.MoveNext())
                {
                    NWLItemData nwlItemToAdd = networdIdToItemIdEnumerator.Current;
                    bool bFinished = false;
                    foreach(INetwork network in impl.NetworkList)
                    {
                        if (_affectedNetworks.Any(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id))
                        {
                            if (bFinished)
                            {
                                break;
                            }

                            INetworkWithIL tmpIlNetwork = network as INetworkWithIL;
                            
                            if (nwlItemToAdd.Item is IILStatement
                                && tmpIlNetwork != null && tmpIlNetwork.ILActive)
                            {
                                for(int i = 0; i < tmpIlNetwork.ILLineCount; i++)
                                {
                                    var tmCurILLine = tmpIlNetwork.GetILLine(i);
                                    // The line must be a head, must have the queued id and must
                                    // have a line after it. Example: with 3 lines a head at index
                                    // 2 fails 3 > 3, so nothing is inserted there.
                                    if (!Common.IsValidIECIdentifier(tmCurILLine.Operator) && tmpIlNetwork.ILLineCount > i + 1 && tmCurILLine.Id == nwlItemToAdd.NetworkId)
                                    {
                                        // The new line goes directly after the head, ahead of its
                                        // existing parameter lines.
                                        tmpIlNetwork.InsertILLine(i + 1, nwlItemToAdd.Item as IILStatement);
                                        _bModified = true;
                                        bFinished = true;
                                        _affectedNetworks.RemoveWhere(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);
                                        break;
                                    }
                                }
                            }
                            // box/assignment
                            else if (nwlItemToAdd.Item is IBoxTreeAssign)
                            {
                                // Replaces the box's item with the assignment that wraps it, at
                                // the index recorded when the assignment was built.
                                network.SetTree(nwlItemToAdd.NetworkItemIndex, nwlItemToAdd.Item as IBoxTreeAssign);
                                _affectedNetworks.RemoveWhere(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);
                                _bModified = true;
                                bFinished = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected override void Process(IILStatement iILStatement)
        {
            ICrossRefCollection tmpCrCol = null;
            INetworkWithIL network = _currentNetwork as INetworkWithIL;

            if (network != null && network.ILActive)
            {
                // A parameter line under a head passes null, so a new named parameter line is
                // built. A head line with its own references passes itself, so its operand or a
                // following line receives the value.
                if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out tmpCrCol))
                {
                    HandleIlStatement(tmpCrCol, network, null);
                }
                else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(iILStatement.Id, out tmpCrCol))
                {
                    HandleIlStatement(tmpCrCol, network, iILStatement);
                }
                else if (_dict.TryGetValue(iILStatement.Id, out tmpCrCol))
                {
                    HandleIlStatement(tmpCrCol, network, null);
                }
            }
        }

        private void HandleIlStatement(ICrossRefCollection crossRefs, INetworkWithIL ilNetwork, IILStatement iILStatement)
        {
            if (crossRefs != null)
            {
                foreach (ICrossReferenceNode crossRef in crossRefs)
                {
                    IRefactoringAddVariableOperation tmpCrAdd = crossRefs[crossRef] as IRefactoringAddVariableOperation;
                    // The placeholder when the operation asks for it, else the operation's default
                    // value.
                    string strDefaultVal = tmpCrAdd.CallParameterMode == AddCallParameterMode.ST_REFACTOR ? ST_REFACTOR : tmpCrAdd.DefaultParameterValue;
                    

                    if (iILStatement == null)
                    {
                        IILStatement tmpToAdd = new ILStatement();
                        tmpToAdd.Operator = tmpCrAdd.Name;
                        // The new line is "name := value," for an input or in-out and "name =>
                        // value," for an output, each closed by a comma.
                        tmpToAdd.PostFix = ",";
                        // A new item gets an id only while it still has -1; ids are given to the
                        // line and to its operand.
                        AssignId(tmpToAdd);
                        tmpToAdd.Operand = new Operand();
                        tmpToAdd.Operand.OperandExpr = strDefaultVal;
                        AssignId(tmpToAdd.Operand);

                        if (tmpCrAdd.VariableDeclaration.Scope == VarDeclarationScope.Input || tmpCrAdd.VariableDeclaration.Scope == VarDeclarationScope.InOut)
                        {
                            tmpToAdd.PreFix = ":=";
                        }
                        else
                        {
                            tmpToAdd.PreFix = "=>";
                        }

                        // Only one line is queued per head, so a further operation at the same
                        // head adds nothing.
                        if (!_networdIdToItemId.Any(p => p.NetworkId == _ilHeadStatement.Id))
                        {
                            _networdIdToItemId.Add(new NWLItemData(tmpToAdd, _ilHeadStatement.Id,-1));

                            _affectedNetworks.Add(new Tuple<long, long>(ilNetwork.Id, tmpToAdd.Id));
                        }
                    }
                    else
                    {
                        // An empty operand on the head line is filled in place; otherwise a line
                        // with an empty operator and the value is queued after the head.
                        if (string.IsNullOrEmpty(iILStatement.Operand.OperandExpr))
                        {
                            iILStatement.Operand.OperandExpr = strDefaultVal;
                            _bModified = true;
                        }
                        else
                        {
                            IILStatement tmpToAdd = new ILStatement();
                            tmpToAdd.Operator = string.Empty;
                            AssignId(tmpToAdd);
                            tmpToAdd.Operand = new Operand();
                            tmpToAdd.Operand.OperandExpr = strDefaultVal;
                            AssignId(tmpToAdd.Operand);
                            if (!_networdIdToItemId.Any(p => p.NetworkId == iILStatement.Id))
                            {

                                _networdIdToItemId.Add(new NWLItemData(tmpToAdd, iILStatement.Id, -1));

                                _affectedNetworks.Add(new Tuple<long, long>(ilNetwork.Id, tmpToAdd.Id));
                            }
                        }
                    }
                }
            }
        }
        
        protected override void Process(IBoxTreeBox ibtb)
        {
            // The flag is set for each operation before anything is added, so the result reports a
            // change even when no slot changes.
            ICrossRefCollection crCol = GetCrossReferencesByBox(ibtb);
            if (crCol != null)
            {
                foreach (ICrossReferenceNode crNode in crCol)
                {
                    _bModified = true;
                    IRefactoringAddVariableOperation tmpAdd = crCol[crNode] as IRefactoringAddVariableOperation;
                    // VariablePosition is one-based, and 0 or less goes to the first slot.
                    // Example: position 3 gives index 2, and with EN shown below it gives 3.
                    int index = Math.Max(0, tmpAdd.VariablePosition - 1);
                    string strDefaultVal = tmpAdd.CallParameterMode == AddCallParameterMode.ST_REFACTOR ? ST_REFACTOR : tmpAdd.DefaultParameterValue;
                    // quick fix for EN or ENO ...

                    if (tmpAdd.VariableDeclaration.Scope == VarDeclarationScope.Input || tmpAdd.VariableDeclaration.Scope == VarDeclarationScope.InOut)
                    {
                        if (ibtb is IBoxTreeBox6)
                        {
                            if ((ibtb as IBoxTreeBox6).En.HasValue)
                            {
                                if ((ibtb as IBoxTreeBox6).En.Value)
                                {
                                    ++index;
                                }
                            }
                        }

                        // A new input operand with the value; both the box tree operand and its
                        // inner operand receive ids.
                        BoxTreeOperand op = new BoxTreeOperand();
                        op.Operand.OperandExpr = strDefaultVal;
                        AssignId(op);
                        AssignId(op.Operand);

                        // An index past the last input appends, e.g. index 5 on 2 inputs gives
                        // slot 2. Item and parameter go to the same slot so the two lists stay
                        // aligned.
                        if (index > ibtb.InputItemList.Length - 1)
                        {
                            ibtb.AppendInputItem(op);
                            ibtb.InputParams.AppendParam(tmpAdd.Name, tmpAdd.VariableDeclaration.Type);
                        }
                        else
                        {
                            ibtb.InsertInputItem(index, op);
                            ibtb.InputParams.InsertParam(index, tmpAdd.Name, tmpAdd.VariableDeclaration.Type);
                        }
                    }
                    else
                    {
                        if (ibtb is IBoxTreeBox6)
                        {
                            if ((ibtb as IBoxTreeBox6).Eno.HasValue)
                            {
                                if ((ibtb as IBoxTreeBox6).Eno.Value)
                                {
                                    ++index;
                                }
                            }
                        }

                        Operand op = new Operand();
                        op.OperandExpr = strDefaultVal;
                        AssignId(op);
                        // A box without outputs has nowhere to put the new value, so it is wrapped
                        // in a new assignment whose output is the operand. The box gets the
                        // parameter and an empty output item.
                        if (ibtb.OutputParams.Names.Length == 0)
                        {
                            BoxTreeAssign bta = new BoxTreeAssign();
                            AssignId(bta);
                            bta.Outputs.InsertOutputItem(0, op);
                            bta.RValue = ibtb;

                            ibtb.OutputParams.AppendParam(tmpAdd.Name, tmpAdd.VariableDeclaration.Type);
                            ibtb.Outputs.AppendOutputItem(null);
                            INWLElementExplorer eE = new ElementExplorer();
                            // Finds the box's item index in the current network, where
                            // ProcessFinal later puts the assignment in its place.
                            eE.Find(ibtb.Id, _currentNetwork);

                            _networdIdToItemId.Add(new NWLItemData(bta, _currentNetwork.Id, eE.NetworkItemIndex));
                            _affectedNetworks.Add(new Tuple<long, long>(_currentNetwork.Id, bta.Id));
                        }
                        else
                        {
                            // An index past the last output appends; otherwise the parameter and
                            // the output item are inserted at the same index.
                            if (index > ibtb.Outputs.List.Length - 1)
                            {
                                ibtb.OutputParams.AppendParam(tmpAdd.Name, tmpAdd.VariableDeclaration.Type);
                                ibtb.Outputs.AppendOutputItem(op);
                            }
                            else
                            {
                                ibtb.OutputParams.InsertParam(index, tmpAdd.Name, tmpAdd.VariableDeclaration.Type);
                                ibtb.Outputs.InsertOutputItem(index, op);
                            }
                        }
                    }
                }
            }
        }

        protected override void Process(ISTSnippet snippet)
        {
            ProcessSnippet(snippet, _owningObjectGuid);
        }

        /// <summary>
        /// Items that already have an id keep it; only -1 counts as no id yet.
        /// </summary>
        private void AssignId(INWLItem item)
        {
            if (item != null && item.Id == -1)
            {
                item.Id = _idGenerator.GetNext(true);
            }
        }
    }

    #endregion NWLRefactorAddVariable
}
