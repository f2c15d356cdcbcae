// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AdVanguardNWLLanguageModelBuilder
    {
        public static bool IsNWLLanguageModelBuilder3(PELTELOR.ElreVia.Core.LanguageModel.INWLLanguageModelBuilder2 builder)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.ICallExpression2 CreateNonFormalCallExpression(PELTELOR.ElreVia.Core.LanguageModel.INWLLanguageModelBuilder2 builder, object arg1, bool arg2, string sPouName, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> args, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> outAssignments)
        {
            throw new System.NotImplementedException();
        }
    }
}
