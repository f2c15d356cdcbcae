// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBuildProperty3 : PELTELOR.ElreVia.Core.IBuildProperty2, PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
        bool ExcludeFromBuildLocal { get; set; }

        bool LinkAlways { get; set; }

        string CompilerDefines { get; set; }

        bool EnableSystemCall { get; set; }

        bool External { get; set; }
    }
}
