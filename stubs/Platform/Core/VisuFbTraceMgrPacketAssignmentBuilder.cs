// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrPacketAssignmentBuilder
    {
        public VisuFbTraceMgrPacketAssignmentBuilder(string arg0, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
        {
        }
        public object CreateAssignment(string arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
