// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ILibraryPlaceholderResolution2 : ILibraryPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings targetSettings, string ph, string empty, out string defaultNamespace);

        string[] GetPlaceholderNames(ITargetSettings tarset);
    }
}
