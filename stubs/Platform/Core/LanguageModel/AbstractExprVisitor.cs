// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AbstractExprVisitor
    {
        public virtual void visit(PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessExpression deref) { }

        public bool _bCheckIndexAccessExpression { get; set; }

        public PELTELOR.ElreVia.Core.Online.OnlineExpressionException _onlineExpressionException { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.IOnlineExpressionExceptionType OnlineExpressionExceptionType { get; set; }

        public object _htOperandCountIndexAccess { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
        public object _htOperandCount { get; set; }

        public PELTELOR.ElreVia.Core.Online.OnlineExpressionException Exception { get; set; }
    }
}
