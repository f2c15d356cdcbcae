// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryProfileManager2 : ILibraryProfileManager
    {
        ILibraryProfileBlacklist Blacklist { get; }
    }
}
