// Stand-in for the platform (declared from what its callers use): the profile information of a
// visualization profile that says whether its libraries go into the project.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IProfileInformation2
    {
        bool LoadLibrariesIntoProject { get; }
    }
}
