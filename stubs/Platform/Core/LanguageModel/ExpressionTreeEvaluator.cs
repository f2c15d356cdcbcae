// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExpressionTreeEvaluator
    {
        public ExpressionTreeEvaluator(Guid gdOnlineApplication, IExpression expression, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
        }
        public string ConstantExpression { get; set; }
    }
}
