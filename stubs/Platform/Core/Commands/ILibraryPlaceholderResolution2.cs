// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ILibraryPlaceholderResolution2 : PELTELOR.ElreVia.Core.LanguageModel.ILibraryPlaceholderResolution
    {
        string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings, string ph, string empty, out string defaultNamespace);

        string[] GetPlaceholderNames(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings tarset);
    }
}
