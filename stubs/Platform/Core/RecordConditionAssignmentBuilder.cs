// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class RecordConditionAssignmentBuilder
    {
        public RecordConditionAssignmentBuilder(string arg0, string arg1, ILanguageModelBuilder lmbuilder)
        {
        }
    }
}
