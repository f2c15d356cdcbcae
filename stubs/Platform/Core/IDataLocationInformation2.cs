// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataLocationInformation2 : PELTELOR.ElreVia.Core.LanguageModel.IDataLocationInformation
    {
    }
}
