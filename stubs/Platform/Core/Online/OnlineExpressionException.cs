// Stand-in for the platform's error of an online expression: the expression's text and the reason.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineExpressionException : Exception
    {
        public OnlineExpressionException() { }

        public OnlineExpressionException(string message) : base(message) { }

        public OnlineExpressionException(string message, Exception innerException) : base(message, innerException) { }

        public OnlineExpressionException(string stExpression, string stReason)
            : this(stExpression, stReason, OnlineExpressionExceptionType.Unknown)
        {
        }

        public OnlineExpressionException(string stExpression, string stReason, OnlineExpressionExceptionType type)
            : base(stReason)
        {
            Expression = stExpression;
            ExceptionType = type;
        }

        public string Expression { get; private set; }

        public OnlineExpressionExceptionType ExceptionType { get; private set; }
    }
}
