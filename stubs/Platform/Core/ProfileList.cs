// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProfileList
    {
        public string[] GetProfiles()
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.Components.Profile GetProfile(string stProfile)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteProfile(string stProfileName)
        {
            throw new System.NotImplementedException();
        }

        public void ImportProfile(string extractedLocalPath)
        {
            throw new System.NotImplementedException();
        }

        public void SaveProfile(string currentTargetProfile, PELTELOR.ElreVia.Core.Components.Profile profile)
        {
            throw new System.NotImplementedException();
        }
    }
}
