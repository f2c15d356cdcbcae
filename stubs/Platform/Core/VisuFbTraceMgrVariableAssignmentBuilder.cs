// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrVariableAssignmentBuilder
    {
        public VisuFbTraceMgrVariableAssignmentBuilder(string arg0, ILanguageModelBuilder lmbuilder)
        {
        }
        public object CreateAssignment(int iIndex, string stMember, IExpression castExpression)
        {
            throw new NotImplementedException();
        }

        public object CreateMethodCall(int iVariableIndex, string arg1, List<IAssignmentExpression> argumentsYAxis)
        {
            throw new NotImplementedException();
        }
    }
}
