// Stand-in for the platform's visualization code generation helpers: assignments to the members of
// the address information of a trace packet's record condition (INSTANCE.MEMBER.m_x := value).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class RecordConditionAssignmentBuilder : ITraceMgrInfoAssignmentBuilder
    {
        readonly string _stInstance;
        readonly string _stMember;
        readonly ILanguageModelBuilder _lmbuilder;

        public RecordConditionAssignmentBuilder(string stInstance, string stMember, ILanguageModelBuilder lmbuilder)
        {
            _stInstance = stInstance;
            _stMember = stMember;
            _lmbuilder = lmbuilder;
        }

        public object CreateAssignment(string stInfoMember, IExpression value)
        {
            IExpression info = _lmbuilder.CreateCompoAccessExpression(null, _lmbuilder.CreateVariableExpression(null, _stInstance), _lmbuilder.CreateVariableExpression(null, _stMember));
            return _lmbuilder.CreateAssignmentStatement(null, _lmbuilder.CreateCompoAccessExpression(null, info, _lmbuilder.CreateVariableExpression(null, stInfoMember)), value);
        }
    }
}
