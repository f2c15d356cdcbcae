// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// Both methods throw NotImplementedException here, unlike the platform's.
    /// </summary>
    public class AdVanguardNWLLanguageModelBuilder
    {
        public static bool IsNWLLanguageModelBuilder3(INWLLanguageModelBuilder2 builder)
        {
            throw new NotImplementedException();
        }

        public static ICallExpression2 CreateNonFormalCallExpression(INWLLanguageModelBuilder2 builder, object arg1, bool arg2, string sPouName, List<IExpression> args, List<IAssignmentExpression> outAssignments)
        {
            throw new NotImplementedException();
        }
    }
}
