// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope5 : IPrecompileScope4
    {
        IIdentifierInfo[] GetIdentifierInfo(string expression);

        object FindSignatureGlobal(object baseExpression);
    }
}
