// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.BrowserCommands
{
    public interface IVariableExpression3 : PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2
    {
        int PrecompileVariableId { get; }

        int PrecompileSignatureId { get; }
    }
}
