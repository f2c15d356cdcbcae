// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IExpression6 : IExpression5, IExprement
    {
        int PrecompileVariableId { get; }

        int PrecompileSignatureId { get; }

        IIdentifierInfo IdentifierInfo { get; }
    }
}
