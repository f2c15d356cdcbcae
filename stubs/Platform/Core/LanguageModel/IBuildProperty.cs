// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBuildProperty : IObjectProperty
    {
        string CompilerDefines { get; set; }

        bool ExcludeFromBuild { get; }

        bool External { get; }
    }
}
