// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInformationalProfileList
    {
        PELTELOR.ElreVia.Core.Components.Profile GetProfile(string stProfile);

        System.Collections.Generic.IEnumerable<string> GetProfiles();

        void DeleteProfile(string stProfileName);

        void ImportProfile(string extractedLocalPath);
    }
}
