// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrInfoAssignmentBuilder
    {
        public VisuFbTraceMgrInfoAssignmentBuilder(string arg0, int iVariableIndex, string arg2, ILanguageModelBuilder lmbuilder)
        {
        }
    }
}
