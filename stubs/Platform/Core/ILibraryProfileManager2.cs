// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryProfileManager2 : PELTELOR.ElreVia.Utilities.ILibraryProfileManager
    {
        PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileBlacklist Blacklist { get; }
    }
}
