// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class InterpretedBreakpointCode
    {
        public InterpretedBreakpointCode(PELTELOR.ElreVia.Core.LanguageModel.ICompileContext context, PELTELOR.ElreVia.Core.IExpressionTypifier6 tcSimilar, PELTELOR.ElreVia.Core.LanguageModel.IScope execCodeScope)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IStatement GetParseTree(string stCodeToExecute, string stLogMessageFormat)
        {
            throw new System.NotImplementedException();
        }
    }
}
