// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisuFbTraceMgrPacketAssignmentBuilder
    {
        public VisuFbTraceMgrPacketAssignmentBuilder(string arg0, ILanguageModelBuilder lmbuilder)
        {
        }
        public object CreateAssignment(string arg0, IExpression arg1)
        {
            throw new NotImplementedException();
        }
    }
}
