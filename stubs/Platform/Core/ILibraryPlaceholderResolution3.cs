// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholderResolution3 : PELTELOR.ElreVia.Core.Commands.ILibraryPlaceholderResolution2
    {
        string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetsettings, System.Guid applicationGuid, string placeHolder, string specificInfo, bool arg4, out string languageModelInfo, out string librarySource, out bool isPlaceholderWithoutResolution);
    }
}
