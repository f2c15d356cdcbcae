// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class ProfileList
    {
        public string[] GetProfiles()
        {
            throw new NotImplementedException();
        }
        public Profile GetProfile(string stProfile)
        {
            throw new NotImplementedException();
        }

        public void DeleteProfile(string stProfileName)
        {
            throw new NotImplementedException();
        }

        public void ImportProfile(string extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public void SaveProfile(string currentTargetProfile, Profile profile)
        {
            throw new NotImplementedException();
        }
    }
}
