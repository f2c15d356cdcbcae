// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibraryPlaceholderResolution
    {
        string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings, string stPlaceholderLibName, string stDisplayName, out string librarytoken);

        string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetsettings, string placeHolder, string specificInfo);
    }
}
