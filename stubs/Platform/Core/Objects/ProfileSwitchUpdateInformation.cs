// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileSwitchUpdateInformation
    {
        public ProfileSwitchUpdateInformation()
        {
        }
        public long CalculateId()
        {
            throw new System.NotImplementedException();
        }

        public void AddNecessaryUpdate(object elementUpdate)
        {
            throw new System.NotImplementedException();
        }

        public void AddProvider(string stName, string stLocation, object updateProviderGuid)
        {
            throw new System.NotImplementedException();
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.ProfileSwitchChangeDescriptionBase> NecessaryUpdates { get; set; }
    }
}
