// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IProfileList
    {
        Profile GetProfile(string profileName);

        string[] GetProfiles();

        void SaveProfile(string profileName, Profile profile);

        Profile CreateProfile(string profileName);
    }
}
