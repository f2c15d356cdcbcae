// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IScanner2 : PELTELOR.ElreVia.Core.LanguageModel.IScanner
    {
        bool IncludePositionPragmas { get; set; }
    }
}
