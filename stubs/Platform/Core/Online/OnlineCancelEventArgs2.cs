// Stand-in for the platform's cancelable online event arguments of writing or forcing variables: the expressions.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs2 : OnlineCancelEventArgs
    {
        public OnlineCancelEventArgs2(Guid guidObject, IMonitoringExpression[] expressions)
            : base(guidObject)
        {
            Expressions = expressions;
        }

        public IMonitoringExpression[] Expressions { get; private set; }
    }
}
