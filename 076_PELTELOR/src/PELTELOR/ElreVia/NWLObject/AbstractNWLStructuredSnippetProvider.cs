using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    ///<summary>
    /// Checks the elements in each network of an implementation of the nwl plugin and performs the result of the check. To do this
    /// - INWLImplementationObject
    /// -- Process()
    /// - Foreach Comment
    /// -- Nothing happens here.
    /// - Foreach Network
    /// --Process()
    /// ---Foreach Node in inw's tarjan-buffer
    /// ---Process(input);
    /// ---Go on with the elements in inw
    /// --Foreach INetworkItem
    /// --Process()
    /// ---Process(input)
    /// ---INetworkItemVisitor.Visit(ImplementationVisitor-derivation)
    /// - Each Process() can be overridden to add own code but doesn't have to.
    ///</summary>
    internal abstract class AbstractNWLStructuredSnippetProvider : INWLItemVisitor2, IBoxTreeVisitor3
    {
        /// <summary>
        /// True while the next visited element is the first one of the current network item; each
        /// visit reads and then clears it.
        /// </summary>
        private bool _bTopLevelElement;


        /// <summary>
        /// The assignment at the top of the current tree; it is passed to the next box visited and
        /// cleared on the way down.
        /// </summary>
        private IBoxTreeAssign _ibtaTopLevel;

        /// <summary>
        /// Network being visited; IsLegacyBranch searches its split points.
        /// </summary>
        private INetwork _inwCurrent;
        private SnippetParams _snippetParams;

        /// <summary>
        /// Access method for the derived classes to call when processing of a tree item finished and an expression was
        /// created.
        /// </summary>
        public abstract IExpression CurrentExpression { get; }


        protected abstract void Trigger(IBoxTree ibt);

        protected abstract void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression);


        protected string ObjectName { get; private set; }

        protected bool IsTransition { get; private set; }

        protected bool IsPouMethod { get; private set; }

        protected bool IsPropertyAccessor { get; private set; }

        protected bool IsFunction { get; private set; }

        protected bool IsParentAFunctionBlock { get; private set; }

        protected bool IsAction { get; private set; }

        protected Guid GuidObject { get; private set; }

        protected int ProjectHandle { get; private set; }

        protected INWLLanguageModelBuilder2 Builder { get; private set; }

        protected ISequenceStatement Res { get; private set; }

        protected ISequenceStatement SwitchStatements { get; set; }

        protected IStatement ImplicitInitialization { get; set; }

        protected IStatement IntermediateAssignment { get; set; }

        protected IBoxTreeParallel CurrentBoxTreeParallel { get; set; }

        protected bool MayBeConnectedToParallelBranch { get; set; }

        protected bool IsPureWiredBranch { get; set; }

        protected ISequenceStatement PostProcessNetwork { get; set; }   // statements added in the PostProcess functions

        protected bool FlagWarnings { get; private set; }

        protected IAdapterFormatCheck Adapter { get; private set; }

        /// <summary>
        /// builder5 is required. A null owner leaves the name, GUID, handle and all object-kind
        /// flags at their defaults and skips the format check.
        /// </summary>
        protected AbstractNWLStructuredSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
        {
            if (builder5 == null)
            {
                throw new ArgumentNullException("builder5");
            }

            Builder = new NWLLanguageModelBuilder(builder5);
            _bTopLevelElement = true;
            _snippetParams = snippetParams;
            Adapter = new AdapterFormatCheck();

            if (owner != null)
            {
                GuidObject = owner.MetaObject.ObjectGuid;
                ProjectHandle = owner.MetaObject.ProjectHandle;
                Adapter.Initialize(ProjectHandle, GuidObject);
                // OR-assigned, so once warnings are flagged they stay flagged.
                FlagWarnings |= Adapter.ProcessCompilerVersion();

                string sName;
                bool bIsTransition;
                bool bIsMethod;
                bool bIsPropertyAccessor;
                bool bIsAction;

                AdIdentifyObject.GetObjectType(owner, out sName, out bIsTransition, out bIsMethod, out bIsPropertyAccessor, out bIsAction);
                ObjectName = sName;
                IsTransition = bIsTransition;
                IsPouMethod = bIsMethod;
                IsPropertyAccessor = bIsPropertyAccessor;
                IsAction = bIsAction;

                IsFunction = AdIdentifyObject.IsPOUFunction(owner);
                // The parent check is made only for transitions, methods and property accessors;
                // for other kinds IsParentAFunctionBlock stays false.
                if (bIsTransition || bIsMethod || bIsPropertyAccessor)
                {
                    IsParentAFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
                }
            }

            // Res collects the finished statements; FlushSwitch moves parallel-branch statements
            // into it.
            Res = builder5.CreateSequenceStatement(null);
        }

        /// <summary>
        /// Performs the process for each network of an implementation of the nwl plugin.
        /// </summary>
        /// <param name="impl"> the implementation that is processed</param>
        public void Visit(INWLImplementationObject impl)
        {
            if (impl == null)
            {
                throw new ArgumentNullException("impl");
            }

            // The hook for the whole object runs before any network is visited.
            Process(impl);

            for (int i = 0; i < impl.NetworkList.Length; i++)
            {
                (impl.GetNetwork(i) as INetwork4).Accept(this);  
            }
        }

        /// <summary>
        /// Performs the process for every network item is a network of an implementation of the nwl plugin
        /// </summary>
        /// <param name="inw"> the network whos items shall be processed</param>
        public void Visit(INetwork inw)
        {
            // Reset for every network, commented-out ones included, and before the null check, so
            // it never carries statements over from the previous network.
            PostProcessNetwork = Builder.CreateSequenceStatement();

            if (inw == null)
            {
                throw new ArgumentNullException("inw");
            }

            _inwCurrent = inw;

            // Commented-out networks produce no statements and no PostProcess call.
            if (!inw.OutCommented)
            {
                Process(inw);

                INetworkWithIL il = inw as INetworkWithIL;
                // Box trees are walked only when the network is not in IL mode; IL lines reach the
                // provider through Visit(IILStatement).
                if (il == null || !il.ILActive)
                {
                    for (int i = 0; i < inw.NetworkItemCount; i++)
                    {
                        //top item in tree flags this fact
                        _bTopLevelElement = true;
                        // The per-tree state is reset for each item so flags from one tree never
                        // leak into the next.
                        _ibtaTopLevel = null;
                        CurrentBoxTreeParallel = null;

                        IBoxTree ibt = inw.GetTree(i);
                        if (ibt != null)
                        {
                            ibt.Visit(this);
                        }
                        else
                        {
                            // A network item without a tree is a split point and is handled as the
                            // defining end of a legacy branch (bSplitPoint true).
                            IOperand op = inw.GetSplitPoint(i);
                            ProcessLegacyBranch(op, true);
                        }
                    }
                }

                PostProcess(inw);
            }
        }

        /// <summary>
        /// Performs the process for the items of IL networks.
        /// </summary>
        /// <param name="iILStatement"> statement whos items shall be processed.</param>
        public void Visit(IILStatement iILStatement)
        {
            if (iILStatement == null)
            {
                throw new ArgumentNullException("iILStatement");
            }

            Process(iILStatement);
        }

        /// <summary>
        /// Visits operand.
        /// </summary>
        /// <param name="iop"> the Operand that is processed.</param>
        public void Visit(IOperand iop)
        {
            if (iop == null)
            {
                throw new ArgumentNullException("iop");
            }

            // The top-level flag is taken and cleared so only the first element reached in a tree
            // sees true.
            bool bTopMostElement = _bTopLevelElement;
            _bTopLevelElement = false;

            // An operand whose name matches a split point of this network refers to a legacy
            // branch instead of a variable.
            if (IsLegacyBranch(iop))
            {
                ProcessLegacyBranch(iop, false);
            }
            else
            {
                Process(iop, bTopMostElement);
            }
        }

        /// <summary>
        /// Visits failed-or-succeeded terminator (result 'box').
        /// </summary>
        /// <param name="ibtt">the failed-or-succeeded terminator that is visited</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt == null)
            {
                throw new ArgumentNullException("ibtt");
            }

            // The terminator has no inputs, so Process always receives a null expression here.
            IExpression expr = null;

            bool bTopMostElement = _bTopLevelElement;
            _bTopLevelElement = false;

            Process(ibtt, expr, bTopMostElement);
            Trigger(ibtt);
        }

        /// <summary>
        /// Visits demux.
        /// </summary>
        /// <param name="ibtdm"> the Demux that is visited.</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm == null)
            {
                throw new ArgumentNullException("ibtdm");
            }

            // A demux is never reported as top level, and it clears the top-level assignment
            // before its input is visited.
            _bTopLevelElement = false;
            IExpression expr = null;
            _ibtaTopLevel = null;

            //visits expression that serves as demux input
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
                // CurrentExpression is read straight after the child visit, because the next visit
                // overwrites it.
                expr = CurrentExpression;
            }

            Process(ibtdm, expr);
            Trigger(ibtdm);
        }

        /// <summary>
        /// Visits mux.
        /// </summary>
        /// <param name="ibtm"> the mux that is visited</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (ibtm == null)
            {
                throw new ArgumentNullException("ibtm");
            }

            IExpression[] aexpr = null;

            // With no merger nothing is processed or triggered for this mux. The input expressions
            // are collected but not passed on.
            if (ibtm.Merger != null)
            {
                IBoxTree[] ibt = ibtm.Merger.InputItemList;
                aexpr = new IExpression[ibt.Length];
                for (int i = 0; i < ibt.Length; i++)
                {
                    ibt[i].Visit(this);
                    aexpr[i] = CurrentExpression;
                }

                Process(ibtm);
                Trigger(ibtm);
            }
        }

        /// <summary>
        /// Visits a box tree operand.
        /// </summary>
        /// <param name="ibto"> the boxtreeoperand that is visited</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto == null)
            {
                throw new ArgumentNullException("ibto");
            }

            // The flag is captured before Visit(IOperand) clears it, so the operand wrapper still
            // learns it was top level.
            var bTopMostElement = _bTopLevelElement;
            Visit(ibto.Operand);
            Process(ibto, bTopMostElement);
            Trigger(ibto);
            PostProcess(ibto);
        }

        /// <summary>
        /// Visits a box that is part of a boxtree
        /// </summary>
        /// <param name="ibtb"> the box that shall be visited</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            bool bTopMostElement = _bTopLevelElement;
            _bTopLevelElement = false;
            // The top-level assignment is handed to this box only, then cleared so nested boxes do
            // not take it.
            IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
            _ibtaTopLevel = null;

            bool mayConnParallel;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                // adjust MayBeConnectedToParallelBranch
                if (ibtb.InputItemList.Any(p => p is IBoxTreeParallel) && CurrentBoxTreeParallel != null)
                {
                    mayConnParallel = true;
                }
                else
                {
                    mayConnParallel = MayBeConnectedToParallelBranch;
                }
            }
            else
            {
                mayConnParallel = MayBeConnectedToParallelBranch;
            }

            var exprInput = new LList<IExpression>();
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                // Only input 0 may be connected to the parallel branch; the flag is reset for
                // every other input.
                MayBeConnectedToParallelBranch = mayConnParallel && i == 0;
                //inputs in the FBD model are arranged from bottom to top, so the bottommost input pin is stored with index 0
                ibtb.InputItemList[i].Visit(this);
                exprInput.Add(CurrentExpression);
            }
            Process(ibtb, exprInput, ibtaTopLevel, bTopMostElement);

            Trigger(ibtb);
        }

        /// <summary>
        /// Visits a boxtreeassign object that is part of a box tree
        /// </summary>
        /// <param name="ibta"> the IBoxTreeAssign-object that shall be visited.</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta == null)
            {
                throw new ArgumentNullException("ibta");
            }

            // Only an assignment reached first in its tree becomes the top-level assignment;
            // nested ones clear it.
            bool bTopMostElement = _bTopLevelElement;
            _bTopLevelElement = false;

            if (bTopMostElement)
            {
                _ibtaTopLevel = ibta;
            }
            else
            {
                _ibtaTopLevel = null;
            }

            // The version range decides whether Trigger runs before or after Process; both orders
            // are needed for their stated reasons, so do not merge them.
            bool bFixedVersionRange = Common.InFixedVersionRange;

            // An assignment with no output list is skipped entirely, and its right side is not
            // visited.
            if (ibta.Outputs.List != null)
            {
                ibta.RValue.Visit(this);

                // need to trigger now so when e.g. anonymous variables are added to the declaration, they are part of the xchange index map.
                if (bFixedVersionRange)
                {
                    Trigger(ibta);
                }

                Process(ibta, CurrentExpression, bTopMostElement);

                if (!bFixedVersionRange)
                {
                // so wrong pin addresses are not reported when anonymous variables have been added to the declaration.
                    Trigger(ibta);
                }
            }
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
            {
                throw new ArgumentNullException("ibtp");
            }

            bool bTopMostElement = _bTopLevelElement;
            bool bInheritInput = false;
            _bTopLevelElement = false;
            _ibtaTopLevel = null;

            bool lastParallelPortion = false;
            // Another parallel is already active, so this one is a trailing portion; its input
            // statements go into the outer SwitchStatements and only the outermost parallel
            // flushes them.
            if (CurrentBoxTreeParallel != null && CurrentBoxTreeParallel != ibtp)
            {
                lastParallelPortion = true;
            }

            IExpression exprInput = null;
            ISequenceStatement seqInput = null;

            if (ibtp.Input != null)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                {
                    if (!lastParallelPortion)
                    {
                        SwitchStatements = Builder.CreateSequenceStatement();
                    }
                    ibtp.Input.Visit(this);
                }
                else
                {
                    SwitchStatements = Builder.CreateSequenceStatement();
                    ibtp.Input.Visit(this);
                }
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) &&
                     CurrentBoxTreeParallel != null && CurrentBoxTreeParallel.Input != null)
            {
                CurrentBoxTreeParallel.Input.Visit(this);
                bInheritInput = true;
            }
            seqInput = SwitchStatements;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) ||
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 84) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 90))
            {
                //needs the old ccodeobj if more than one parallel tree is processed and the input of the 
                //first parallel is an rval expression without any receipt
                if (ibtp.Input != null)
                {
                    exprInput = CurrentExpression;
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && bInheritInput)
                {
                    exprInput = CurrentExpression;
                }
            }
            else
            {
                exprInput = CurrentExpression;
            }

            var boxedIndices = new LList<int>();
            var wiredIndices = new LList<int>();

            IBoxTree[] trees = ibtp.Trees;
            // A first pass sorts branches by whether they contain a callable box; the indices go
            // to Process and decide IsPureWiredBranch.
            for (int i = 0; i < trees.Length; i++)
            {
                IBoxTree ibt = trees[i];
                var analyzer = new NWLItemBoxedAnalyzer();
                ibt.Visit(new NWLItemVisitor(analyzer));

                (analyzer.HasCallableBox ? boxedIndices : wiredIndices).Add(i);
            }

            // Saved so nested parallels restore the outer state afterwards.
            bool bSavePureWiredBranch = IsPureWiredBranch;
            IBoxTreeParallel saveRootParallel = CurrentBoxTreeParallel;
            IsPureWiredBranch = boxedIndices.Count == 0;

            var seqTrees = new LList<ISequenceStatement>();
            var exprTrees = new LList<IExpression>();
            var addInisLocal = new LList<IStatement>();
            var addAssignLocal = new LList<IStatement>();

            CurrentBoxTreeParallel = ibtp;
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                MayBeConnectedToParallelBranch = true;
                // Each branch gets its own statement list, so branch output stays separate until
                // Process merges it.
                SwitchStatements = Builder.CreateSequenceStatement();
                ibt.Visit(this);

                exprTrees.Add(CurrentExpression);
                seqTrees.Add(SwitchStatements);

                // Implicit initializations and intermediate assignments set by a branch are
                // collected and cleared, so the next branch starts without them.
                if (ImplicitInitialization != null)
                {
                    addInisLocal.Add(ImplicitInitialization);
                    ImplicitInitialization = null;
                }

                if (IntermediateAssignment != null)
                {
                    addAssignLocal.Add(IntermediateAssignment);
                    IntermediateAssignment = null;
                }
            }

            MayBeConnectedToParallelBranch = false;
            IsPureWiredBranch = bSavePureWiredBranch;
            CurrentBoxTreeParallel = saveRootParallel;
            // Cleared before Process so the derived class does not write into a branch list that
            // is already stored.
            SwitchStatements = null;

            Process(ibtp,
                    seqInput,
                    exprInput,
                    seqTrees, exprTrees,
                    boxedIndices, wiredIndices,
                    bTopMostElement,
                    addInisLocal, addAssignLocal);

            // Only the outermost parallel flushes; nested portions leave their statements to it.
            if (!lastParallelPortion)
            {
                FlushSwitch();
            }
        }

        private void FlushSwitch()
        {
            if (SwitchStatements != null)
            {
                foreach (IStatement stmt in SwitchStatements.Statements)
                {
                    Res.AddStatement(stmt);
                }
                SwitchStatements = null;
            }
        }

        /// <summary>
        /// Visitor method for an INWLImplementationObject.
        /// </summary>
        /// <param name="impl"> the INWLImplementationObject that shall be visited.</param>
        protected virtual void Process(INWLImplementationObject impl)
        {
        }

        /// <summary>
        /// Visitor method for an INetwork.
        /// </summary>
        /// <param name="inw"> The INetwork object that shall be visited.</param>
        protected virtual void Process(INetwork inw)
        {
        }

        /// <summary>
        /// Visitor method for an boxtreetreminator that is a result box
        /// </summary>
        /// <param name="ibtt">  the result box (failed-or-succeeded terminator) to be processed</param>
        /// <param name="expression"> interface to access methods for the needed code objects.</param>
        /// <param name="bIsTopLevel"> flag that indicates whether the current element is the top-level element in
        ///                            the current network. This might be important for the code creation. </param>
        protected virtual void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
        {
        }

        /// <summary>
        /// Visitor method for a boxtreedemux.
        /// </summary>
        /// <param name="ibtdm"> a variable decompositions tree item</param>
        /// <param name="expression"> an expression about the input pin of the demux</param>
        protected virtual void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
        }

        /// <summary>
        /// Visitor method for an boxtreemux.
        /// </summary>
        /// <param name="ibtm"> the mux that shall be visited.</param>
        protected virtual void Process(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Visitor method for an IBoxTreeOperand that is an element of a box tree of a FBDNetwork
        /// </summary>
        /// <param name="ibto"> the operand to be processed</param>
        /// <param name="bIsTopLevel"> flag that indicates whether the current element is the top-level element in
        ///                            the current network. This might be important for the code creation. expression"/>
        protected virtual void Process(IBoxTreeOperand ibto, bool bIsTopLevel)
        {
        }

        /// <summary>
        /// Visitor method for IBoxTreeBox.
        /// </summary>
        /// <param name="ibtb"> the IBoxTreeBox that shall be visited.</param>
        /// <param name="expressions"> the codeobjs already built for the inputs of the box.</param>
        /// <param name="ibtaTopLevel"> holds a bool flag if IBoxTreeBox elements are visited the first time (in ProcessBox func.)</param>
        /// <param name="bIsTopLevel"> flag that indicates whether the current element is the top-level element in
        ///                            the current network. This might be important for the code creation. expression"/>
        protected virtual void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
        }

        /// <summary>
        /// Visitor method for IBoxTreeAssign.
        /// </summary>
        /// <param name="ibta"> The IBoxTreeAssign that shall be visited</param>
        /// <param name="expression"> Codeobject of the right input of ibtb (left input of ibta)</param>
        /// <param name="bIsTopLevel"> flag that indicates whether the current element is the top-level element in
        ///                            the current network. This might be important for the code creation. expression"/>
        protected virtual void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
        }

        /// <summary>
        /// Visitor method for an IILStatement
        /// </summary>
        /// <param name="iILStatement"> the IILStatement that must be visited.</param>
        protected virtual void Process(IILStatement iILStatement)
        {
        }

        /// <summary>
        /// Visitor method for any Object that is an IOperand.
        /// </summary>
        /// <param name="iop"> the boxtreeoperand to be processed.</param>
        /// <param name="bIsTopLevel"> flag that indicates whether the current element is the top-level element in
        ///                            the current network. This might be important for the code creation. expression"/>
        protected virtual void Process(IOperand iop, bool bIsTopLevel)
        {
        }

        /// <summary>
        /// Visitor method of a parallel
        /// </summary>
        protected virtual void Process( IBoxTreeParallel ibtp, 
                                        ISequenceStatement seqInput,
                                        IExpression exprInput,
                                        IList<ISequenceStatement> seqTrees,
                                        IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired,
                                        bool bIsTopLevel,
                                        IList<IStatement> seqInitializations,
                                        IList<IStatement> seqAssignments)
        {
        }

        protected virtual void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // - to be overridden
        }

        /// <summary>
        /// Virtual method for diverse tasks to be done after visiting any Operand.
        /// </summary>
        /// <param name="ibto">the processed operand</param>
        protected virtual void PostProcess(IBoxTreeOperand ibto)
        {
        }

        /// <summary>
        /// Virtual method for diverse tasks to be done after visiting the networks.
        /// </summary>
        /// <param name="inw">the network</param>
        protected virtual void PostProcess(INetwork inw)
        {
        }

        /// <summary>
        /// Returns true if the source string is empty or contains a question mark
        /// </summary>
        /// <param name="stText">the source string</param>
        /// <returns>true if the text contains a question mark</returns>
        protected bool IsWrongIdentifier(string stText)
        {
            // A name that is empty or begins with "?" counts as not entered, which covers the
            // "???" placeholders set by the factories. A null string throws.
            return stText.Trim().StartsWith("?") || stText.Trim() == "";
        }

        protected bool IsEmptyIdentifier(string stText)
        {
            return stText.Trim() == "";
        }

        protected bool IsLegacyBranch(IOperand iop)
        {
            string s = iop.OperandExpr.Trim();
            // Only names longer than two characters that start with "_B" are checked, and only in
            // networks whose IL is inactive; the match with a split point ignores case and
            // surrounding spaces.
            if (iop.OperandExpr.Length > 2 && iop.OperandExpr.Substring(0, 2) == "_B" && _inwCurrent != null)
            {
                if (_inwCurrent is INetworkWithIL && (_inwCurrent as INetworkWithIL).ILActive == false)
                {
                    for (int i = 0; i < _inwCurrent.NetworkItemCount; i++)
                    {
                        IBoxTree treeOnCurrentPosition = _inwCurrent.GetTree(i);
                        IOperand splitOnCurrentPosition = _inwCurrent.GetSplitPoint(i);
                        if (treeOnCurrentPosition == null
                            && splitOnCurrentPosition != null
                            && splitOnCurrentPosition.OperandExpr.Trim().ToUpperInvariant() == s.ToUpperInvariant())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected bool FuncOrMethod(IBoxTreeBox ibtb)
        {
            return ibtb.CallType == Operator.FuncCall || ibtb.CallType == Operator.MethodCall;
        }

        protected int? MainReturnPinIndex(IBoxTreeBox ibtb)
        {
            int? mainReturnIndex= null;

            string[] outputNames = ibtb.OutputParams.Names;

            string boxType = ibtb.BoxType.ToUpperInvariant().Trim();
            var dot = boxType.LastIndexOf('.');
            string boxTypeNoNamespace = boxType;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
            {
                if (dot >= 0)
                {
                    boxTypeNoNamespace = boxType.Substring(dot + 1);
                }
            }
            else
            {
                dot = Math.Max(dot, 0);
                boxTypeNoNamespace = boxType.Substring(dot);
            }

            if (FuncOrMethod(ibtb))
            {
                for (int i = 0; i < outputNames.Length; i++)
                {
                    string s1 = outputNames[i].Trim();

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
                    {
                        s1 = s1.ToUpperInvariant();
                    }

                    // The main return is the first unnamed output or the one named like the box
                    // type; for example box "LIB.ADD" with outputs "", "X" gives index 0.
                    // Non-function boxes always give null.
                    if (s1 == string.Empty || s1 == boxTypeNoNamespace)
                    {
                        mainReturnIndex = i;
                        break;
                    }
                    mainReturnIndex = null;
                }
            }

            return mainReturnIndex;
        }

        // internal means not explicitly specified i.e. #
        // #FBCall must have main function (return value) as 1st output pin
        //         therefore InternalOutputMissing must always be false
        // #FuncCall main might be 1st or 2nd output pin    
        // #MethodCall main is 1st output pin or explicitly named as such
        // #OpCall  main must be 1st output pin
        protected bool InternalOutputMissing(IBoxTreeBox ibtb)
        {
            int? mainReturnIndex = Common.GetBoxMainOutputIndex(ibtb);
            // True only when the box has no named outputs and either no main output index exists
            // or its first output is unconnected.
            return ibtb.OutputParams.Names.Length == 0 && (mainReturnIndex == null ||  ibtb.Outputs.List.Length != 0 && ibtb.Outputs.List[0] == null);
        }
    }
}
