// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProviderBuildPropertiesControl
    {
        bool ExcludeFromBuildEnabled { get; }

        bool LinkAlwaysEnabled { get; }

        bool CompilerDefinesEnabled { get; }

        bool EnableSystemCallEnabled { get; }

        bool ExternalEnabled { get; }

        bool ShowPropertiesDialog { get; }
    }
}
