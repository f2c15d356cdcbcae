// Stand-in for the platform's compiler: an expression (an assignment, a call) used as a statement.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class ExpressionStatement : Statement, IExpressionStatement
    {
        public ExpressionStatement(IExpression expr)
        {
            Expr = expr;
        }

        public IExpression Expr { get; private set; }

        public override string ToString()
        {
            return Expr.ToString();
        }
    }
}
