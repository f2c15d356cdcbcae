// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineExpressionException : Exception
    {
        public OnlineExpressionException() { }

        public OnlineExpressionException(string message) : base(message) { }

        public OnlineExpressionException(string message, Exception innerException) : base(message, innerException) { }
        public OnlineExpressionException(object expression, string arg1, object indexAccessNotResolvable)
        {
        }
        public object Expression { get; set; }
    }
}
