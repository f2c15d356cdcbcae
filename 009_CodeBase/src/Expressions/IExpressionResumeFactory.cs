/*
 * Declares a factory that turns expression text into an ExpressionResume.
 */
namespace CodeBase.Expressions
{
    using System.Diagnostics.CodeAnalysis;

    public interface IExpressionResumeFactory
    {
        ExpressionResume GetExpression(string expressionText);
    }
}
