// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInformationalProfileList
    {
        Profile GetProfile(string stProfile);

        IEnumerable<string> GetProfiles();

        void DeleteProfile(string stProfileName);

        void ImportProfile(string extractedLocalPath);
    }
}
