// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDefSpecFactory2 : PELTELOR.ElreVia.Core.LanguageModel.IDefSpecFactory
    {
    }
}
