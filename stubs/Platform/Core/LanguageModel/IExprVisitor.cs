// Stand-in for the platform's language model: a visitor of the statements and expressions of
// the syntax tree, one visit for each kind of node (ExprVisitorDispatch finds the kind).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExprVisitor
    {
        void visit(IWhileStatement whileStatement);

        void visit(IRepeatStatement repeatStatement);

        void visit(IForStatement forStatement);

        void visit(IExitStatement exitStatement);

        void visit(IContinueStatement continueStatement);

        void visit(ISequenceStatement sequenceStatement);

        void visit(IAssignmentExpression assignmentExpression);

        void visit(IIfStatement ifStatement);

        void visit(IReturnStatement returnStatement);

        void visit(IJumpStatement jumpStatement);

        void visit(ILabelStatement labelStatement);

        void visit(ICommentStatement commentStatement);

        void visit(IPragmaStatement pragmaStatement);

        void visit(IExpressionStatement expressionStatement);

        void visit(ICallExpression callExpression);

        void visit(IOperatorExpression operatorExpression);

        void visit(IConversionExpression conversionExpression);

        void visit(IThisExpression thisExpression);

        void visit(IBaseExpression baseExpression);

        void visit(ILiteralExpression literalExpression);

        void visit(IAddressExpression addressExpression);

        void visit(IVariableExpression variableExpression);

        void visit(IIndexAccessExpression indexAccessExpression);

        void visit(ICompoAccessExpression compoAccessExpression);

        void visit(IDeRefAccessExpression deRefAccessExpression);

        void visit(IGlobalScopeExpression globalScopeExpression);

        void visit(IEmptyStatement emptyStatement);

        void visit(ICaseRangeExpression caseRangeExpression);

        void visit(ICaseLabelStatement caseLabelStatement);

        void visit(ICaseStatement caseStatement);

        void visit(IBreakPointStatement breakPointStatement);

        void visit(IDefineReference defineReference);

        void visit(IVariableReference variableReference);

        void visit(ITypeReference typeReference);

        void visit(IPouReference pouReference);

        void visit(IDefinedExpression definedExpression);

        void visit(IPragmaOperatorExpression pragmaOperatorExpression);

        void visit(IPragmaIfStatement pragmaIfStatement);

        void visit(IDefineStatement defineStatement);

        void visit(IHasTypeExpression hasTypeExpression);

        void visit(IHasAttributeExpression hasAttributeExpression);

        void visit(IHasValueExpression hasValueExpression);

        void visit(IPragmaAssertion pragmaAssertion);
    }
}
