// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class InterpretedBreakpointCode
    {
        public InterpretedBreakpointCode(ICompileContext context, IExpressionTypifier6 tcSimilar, IScope execCodeScope)
        {
        }
        public IStatement GetParseTree(string stCodeToExecute, string stLogMessageFormat)
        {
            throw new NotImplementedException();
        }
    }
}
