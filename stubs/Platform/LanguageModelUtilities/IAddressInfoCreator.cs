// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IAddressInfoCreator
    {
        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo GetAddressInfo(string instancePath, PELTELOR.ElreVia.Core.LanguageModel.IExpression exp, out string message);
    }
}
