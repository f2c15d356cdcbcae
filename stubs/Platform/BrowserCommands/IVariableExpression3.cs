// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands
{
    public interface IVariableExpression3 : IVariableExpression2
    {
        int PrecompileVariableId { get; }

        int PrecompileSignatureId { get; }
    }
}
