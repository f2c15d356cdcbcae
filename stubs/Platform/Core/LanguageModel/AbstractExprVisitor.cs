// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AbstractExprVisitor
    {
        public virtual void visit(IDeRefAccessExpression deref) { }

        public bool _bCheckIndexAccessExpression { get; set; }

        public OnlineExpressionException _onlineExpressionException { get; set; }

        public IOnlineExpressionExceptionType OnlineExpressionExceptionType { get; set; }

        public object _htOperandCountIndexAccess { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
        public object _htOperandCount { get; set; }

        public OnlineExpressionException Exception { get; set; }
    }
}
