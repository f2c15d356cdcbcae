// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrVariableAssignmentBuilder
    {
        public VisuFbTraceMgrVariableAssignmentBuilder(string arg0, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
        {
        }
        public object CreateAssignment(int iIndex, string stMember, PELTELOR.ElreVia.Core.LanguageModel.IExpression castExpression)
        {
            throw new System.NotImplementedException();
        }

        public object CreateMethodCall(int iVariableIndex, string arg1, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> argumentsYAxis)
        {
            throw new System.NotImplementedException();
        }
    }
}
