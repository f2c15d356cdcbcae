// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrInfoAssignmentBuilder
    {
        public VisuFbTraceMgrInfoAssignmentBuilder(string arg0, int iVariableIndex, string arg2, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
        {
        }
    }
}
