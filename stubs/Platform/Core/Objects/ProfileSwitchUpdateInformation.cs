// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileSwitchUpdateInformation
    {
        public ProfileSwitchUpdateInformation()
        {
        }
        public long CalculateId()
        {
            throw new NotImplementedException();
        }

        public void AddNecessaryUpdate(object elementUpdate)
        {
            throw new NotImplementedException();
        }

        public void AddProvider(string stName, string stLocation, object updateProviderGuid)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<ProfileSwitchChangeDescriptionBase> NecessaryUpdates { get; set; }
    }
}
