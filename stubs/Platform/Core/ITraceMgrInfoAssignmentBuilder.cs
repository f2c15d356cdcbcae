// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrInfoAssignmentBuilder
    {
        object CreateAssignment(string arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression arg1);
    }
}
