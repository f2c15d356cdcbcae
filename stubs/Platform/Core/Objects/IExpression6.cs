// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IExpression6 : PELTELOR.ElreVia.Core.LanguageModel.IExpression5, PELTELOR.ElreVia.Core.LanguageModel.IExprement
    {
        int PrecompileVariableId { get; }

        int PrecompileSignatureId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo IdentifierInfo { get; }
    }
}
