// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IBuildProperty3 : IBuildProperty2, IObjectProperty
    {
        bool ExcludeFromBuildLocal { get; set; }

        bool LinkAlways { get; set; }

        string CompilerDefines { get; set; }

        bool EnableSystemCall { get; set; }

        bool External { get; set; }
    }
}
