// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExpressionTreeEvaluator
    {
        public ExpressionTreeEvaluator(System.Guid gdOnlineApplication, PELTELOR.ElreVia.Core.LanguageModel.IExpression expression, System.Collections.Generic.Dictionary<object, PELTELOR.ElreVia.Core.Online.IOnlineVarRef> onlineVarRefs, PELTELOR.ElreVia.Core.Online.IOnlineVarRefProvider2 onlineVarRefProvider)
        {
        }
        public string ConstantExpression { get; set; }
    }
}
