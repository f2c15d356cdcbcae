// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IProfileList
    {
        PELTELOR.ElreVia.Core.Components.Profile GetProfile(string profileName);

        object GetProfiles();

        void SaveProfile(string profileName, PELTELOR.ElreVia.Core.Components.Profile profile);

        PELTELOR.ElreVia.Core.Components.Profile CreateProfile(string profileName);
    }
}
