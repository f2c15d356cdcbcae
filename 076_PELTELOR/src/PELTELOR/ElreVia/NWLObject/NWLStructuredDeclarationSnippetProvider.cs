/*
 * Declares one hidden VAR block, through the builder's ST parser, for each function block box
 * whose instance operand is empty or "???"; every other box is ignored. The two Trigger overrides
 * and CurrentExpression do nothing, so this provider only collects declarations into Res.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The declarations that the structured code of a network list needs, built with the
    /// compiler's language model builder: the hidden instances of function block boxes that name
    /// none (the implementation provider calls them).
    /// </summary>
    internal class NWLStructuredDeclarationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        readonly List<IStatement> _declarations = new List<IStatement>();

        public NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
        }

        public bool AttributeInstanceVarDeclared { get; private set; }

        internal ISequenceStatement Result
        {
            get { return Res; }
        }

        public override IExpression CurrentExpression
        {
            get { return null; }
        }

        protected override void Trigger(IBoxTree ibt)
        {
        }

        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
        }

        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            if (ibtb.CallType != Operator.FB_Call)
                return;
            string stInstance = ibtb.Instance != null ? ibtb.Instance.OperandExpr : null;
            if (!string.IsNullOrEmpty(stInstance) && stInstance != "???")
                return;
            // The name comes from the same NWLLanguageImplicitDeclarationProvider.InstanceName
            // helper that NWLLanguageSnippetProvider calls, with the object name passed only for
            // actions, so the declaration and the call follow one rule. For example, an unnamed
            // TON box declares its generated name with type TON.
            Res.AddStatement(Builder.ParseSTSnippet("VAR\r\n\t{attribute 'hide'} {attribute 'instancevar'} "
                + NWLLanguageImplicitDeclarationProvider.InstanceName(ibtb, IsAction ? ObjectName : null) + " : " + ibtb.BoxType + ";\r\nEND_VAR"));
            // Stays true once any hidden instance has been declared.
            AttributeInstanceVarDeclared = true;
        }
    }
}
