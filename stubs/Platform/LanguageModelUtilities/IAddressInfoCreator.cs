// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IAddressInfoCreator
    {
        IAddressInfo GetAddressInfo(string instancePath, IExpression exp, out string message);
    }
}
