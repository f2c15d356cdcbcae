// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IScanner2 : IScanner
    {
        bool IncludePositionPragmas { get; set; }
    }
}
