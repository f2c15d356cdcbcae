// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodegenerator9 : PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator8
    {
    }
}
