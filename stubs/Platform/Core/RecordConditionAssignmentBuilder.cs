// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RecordConditionAssignmentBuilder
    {
        public RecordConditionAssignmentBuilder(string arg0, string arg1, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
        {
        }
    }
}
