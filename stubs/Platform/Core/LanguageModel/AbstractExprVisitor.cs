// Stand-in for the platform's language model: a visitor of expressions whose visit of a node
// goes on to the visit of the node's kind; each kind's visit does nothing unless overridden.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A subclass overrides only the node kinds it handles. Every overload shown has an empty body,
    /// so none of them goes into a node's operands or sub-statements. An override that needs those
    /// must visit them itself.
    /// </summary>
    public abstract class AbstractExprVisitor : IExprVisitor
    {
        public void visit(object node)
        {
            ExprVisitorDispatch.Visit(this, node);
        }

        public virtual void visit(IOperatorExpression op) { }

        public virtual void visit(IConversionExpression conv) { }

        public virtual void visit(ILiteralExpression literal) { }

        public virtual void visit(IIndexAccessExpression indexaccess) { }

        public virtual void visit(ICompoAccessExpression compo) { }

        public virtual void visit(IGlobalScopeExpression globexp) { }

        public virtual void visit(IVariableExpression variable) { }

        public virtual void visit(IAddressExpression address) { }

        public virtual void visit(IDeRefAccessExpression deref) { }

        public virtual void visit(IWhileStatement whileStatement) { }

        public virtual void visit(IRepeatStatement repeatStatement) { }

        public virtual void visit(IForStatement forStatement) { }

        public virtual void visit(IExitStatement exitStatement) { }

        public virtual void visit(IContinueStatement continueStatement) { }

        public virtual void visit(ISequenceStatement sequenceStatement) { }

        public virtual void visit(IAssignmentExpression assignmentExpression) { }

        public virtual void visit(IIfStatement ifStatement) { }

        public virtual void visit(IReturnStatement returnStatement) { }

        public virtual void visit(IJumpStatement jumpStatement) { }

        public virtual void visit(ILabelStatement labelStatement) { }

        public virtual void visit(ICommentStatement commentStatement) { }

        public virtual void visit(IPragmaStatement pragmaStatement) { }

        public virtual void visit(IExpressionStatement expressionStatement) { }

        public virtual void visit(ICallExpression callExpression) { }

        public virtual void visit(IThisExpression thisExpression) { }

        public virtual void visit(IBaseExpression baseExpression) { }

        public virtual void visit(IEmptyStatement emptyStatement) { }

        public virtual void visit(ICaseRangeExpression caseRangeExpression) { }

        public virtual void visit(ICaseLabelStatement caseLabelStatement) { }

        public virtual void visit(ICaseStatement caseStatement) { }

        public virtual void visit(IBreakPointStatement breakPointStatement) { }

        public virtual void visit(IDefineReference defineReference) { }

        public virtual void visit(IVariableReference variableReference) { }

        public virtual void visit(ITypeReference typeReference) { }

        public virtual void visit(IPouReference pouReference) { }

        public virtual void visit(IDefinedExpression definedExpression) { }

        public virtual void visit(IPragmaOperatorExpression pragmaOperatorExpression) { }

        public virtual void visit(IPragmaIfStatement pragmaIfStatement) { }

        public virtual void visit(IDefineStatement defineStatement) { }

        public virtual void visit(IHasTypeExpression hasTypeExpression) { }

        public virtual void visit(IHasAttributeExpression hasAttributeExpression) { }

        public virtual void visit(IHasValueExpression hasValueExpression) { }

        public virtual void visit(IPragmaAssertion pragmaAssertion) { }
    }
}
