// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ILibraryPlaceholderResolution2 : ILibraryPlaceholderResolution
    {

        string[] GetPlaceholderNames(ITargetSettings tarset);
    }
}
