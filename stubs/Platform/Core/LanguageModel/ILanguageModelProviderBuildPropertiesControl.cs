// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A language model provider whose build properties the properties page offers.</summary>
    public interface ILanguageModelProviderBuildPropertiesControl : ILanguageModelProvider
    {
        bool ExcludeFromBuildEnabled { get; }

        bool LinkAlwaysEnabled { get; }

        bool CompilerDefinesEnabled { get; }

        bool EnableSystemCallEnabled { get; }

        bool ExternalEnabled { get; }

        bool ShowPropertiesDialog { get; }
    }
}
