// Stand-in for the platform's visualization code generation helpers: assignments to the members of
// one variable of a trace packet (ARRAY[i].m_x := value) and calls of its methods.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrVariableAssignmentBuilder
    {
        readonly string _stArray;
        readonly ILanguageModelBuilder _lmbuilder;

        public VisuFbTraceMgrVariableAssignmentBuilder(string stArray, ILanguageModelBuilder lmbuilder)
        {
            _stArray = stArray;
            _lmbuilder = lmbuilder;
        }

        IExpression Member(int iIndex, string stMember)
        {
            IExpression element = _lmbuilder.CreateIndexAccessExpression(null, _lmbuilder.CreateVariableExpression(null, _stArray), _lmbuilder.CreateLiteralExpression(null, iIndex));
            return _lmbuilder.CreateCompoAccessExpression(null, element, _lmbuilder.CreateVariableExpression(null, stMember));
        }

        public object CreateAssignment(int iIndex, string stMember, IExpression value)
        {
            return _lmbuilder.CreateAssignmentStatement(null, Member(iIndex, stMember), value);
        }

        public object CreateMethodCall(int iIndex, string stMethod, List<IAssignmentExpression> arguments)
        {
            return _lmbuilder.CreateExpressionStatement(_lmbuilder.CreateCallExpression(null, Member(iIndex, stMethod), null, null, arguments, null));
        }
    }
}
