// Stand-in for the platform's language model: hands a node of the syntax tree to the visit of
// its kind.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public static class ExprVisitorDispatch
    {
        public static void Visit(IExprVisitor visitor, object node)
        {
            if (node is IWhileStatement) visitor.visit((IWhileStatement)node);
            else if (node is IRepeatStatement) visitor.visit((IRepeatStatement)node);
            else if (node is IForStatement) visitor.visit((IForStatement)node);
            else if (node is IExitStatement) visitor.visit((IExitStatement)node);
            else if (node is IContinueStatement) visitor.visit((IContinueStatement)node);
            else if (node is ISequenceStatement) visitor.visit((ISequenceStatement)node);
            else if (node is IAssignmentExpression) visitor.visit((IAssignmentExpression)node);
            else if (node is IIfStatement) visitor.visit((IIfStatement)node);
            else if (node is IReturnStatement) visitor.visit((IReturnStatement)node);
            else if (node is IJumpStatement) visitor.visit((IJumpStatement)node);
            else if (node is ILabelStatement) visitor.visit((ILabelStatement)node);
            else if (node is ICommentStatement) visitor.visit((ICommentStatement)node);
            else if (node is IPragmaStatement) visitor.visit((IPragmaStatement)node);
            else if (node is IExpressionStatement) visitor.visit((IExpressionStatement)node);
            else if (node is ICallExpression) visitor.visit((ICallExpression)node);
            else if (node is IOperatorExpression) visitor.visit((IOperatorExpression)node);
            else if (node is IConversionExpression) visitor.visit((IConversionExpression)node);
            else if (node is IThisExpression) visitor.visit((IThisExpression)node);
            else if (node is IBaseExpression) visitor.visit((IBaseExpression)node);
            else if (node is ILiteralExpression) visitor.visit((ILiteralExpression)node);
            else if (node is IAddressExpression) visitor.visit((IAddressExpression)node);
            else if (node is IVariableExpression) visitor.visit((IVariableExpression)node);
            else if (node is IIndexAccessExpression) visitor.visit((IIndexAccessExpression)node);
            else if (node is ICompoAccessExpression) visitor.visit((ICompoAccessExpression)node);
            else if (node is IDeRefAccessExpression) visitor.visit((IDeRefAccessExpression)node);
            else if (node is IGlobalScopeExpression) visitor.visit((IGlobalScopeExpression)node);
            else if (node is IEmptyStatement) visitor.visit((IEmptyStatement)node);
            else if (node is ICaseRangeExpression) visitor.visit((ICaseRangeExpression)node);
            else if (node is ICaseLabelStatement) visitor.visit((ICaseLabelStatement)node);
            else if (node is ICaseStatement) visitor.visit((ICaseStatement)node);
            else if (node is IBreakPointStatement) visitor.visit((IBreakPointStatement)node);
            else if (node is IDefineReference) visitor.visit((IDefineReference)node);
            else if (node is IVariableReference) visitor.visit((IVariableReference)node);
            else if (node is ITypeReference) visitor.visit((ITypeReference)node);
            else if (node is IPouReference) visitor.visit((IPouReference)node);
            else if (node is IDefinedExpression) visitor.visit((IDefinedExpression)node);
            else if (node is IPragmaOperatorExpression) visitor.visit((IPragmaOperatorExpression)node);
            else if (node is IPragmaIfStatement) visitor.visit((IPragmaIfStatement)node);
            else if (node is IDefineStatement) visitor.visit((IDefineStatement)node);
            else if (node is IHasTypeExpression) visitor.visit((IHasTypeExpression)node);
            else if (node is IHasAttributeExpression) visitor.visit((IHasAttributeExpression)node);
            else if (node is IHasValueExpression) visitor.visit((IHasValueExpression)node);
            else if (node is IPragmaAssertion) visitor.visit((IPragmaAssertion)node);
        }
    }
}
