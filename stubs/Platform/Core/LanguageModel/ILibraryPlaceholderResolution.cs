// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibraryPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholderLibName, string stDisplayName, out string librarytoken);
    }
}
