// Stand-in for the platform's visualization code generation helpers: assignments to the members of
// the address information of one variable of a trace packet (ARRAY[i].MEMBER.m_x := value).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrInfoAssignmentBuilder : ITraceMgrInfoAssignmentBuilder
    {
        readonly string _stArray;
        readonly int _iVariableIndex;
        readonly string _stMember;
        readonly ILanguageModelBuilder _lmbuilder;

        public VisuFbTraceMgrInfoAssignmentBuilder(string stArray, int iVariableIndex, string stMember, ILanguageModelBuilder lmbuilder)
        {
            _stArray = stArray;
            _iVariableIndex = iVariableIndex;
            _stMember = stMember;
            _lmbuilder = lmbuilder;
        }

        public object CreateAssignment(string stInfoMember, IExpression value)
        {
            IExpression element = _lmbuilder.CreateIndexAccessExpression(null, _lmbuilder.CreateVariableExpression(null, _stArray), _lmbuilder.CreateLiteralExpression(null, _iVariableIndex));
            IExpression info = _lmbuilder.CreateCompoAccessExpression(null, element, _lmbuilder.CreateVariableExpression(null, _stMember));
            return _lmbuilder.CreateAssignmentStatement(null, _lmbuilder.CreateCompoAccessExpression(null, info, _lmbuilder.CreateVariableExpression(null, stInfoMember)), value);
        }
    }
}
