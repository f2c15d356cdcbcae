// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBuildProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
        string CompilerDefines { get; set; }

        bool ExcludeFromBuild { get; }

        bool External { get; }
    }
}
