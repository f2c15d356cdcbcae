// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileGlobalUpdatesAttributeHelper
    {
        public ProfileGlobalUpdatesAttributeHelper()
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ProfileSwitchGlobalChangeDescription> ResultingUpdates { get; set; }

        public void AddUpdatesFromAttribute(string stName, string stLocation, System.Version theStdVersion, object necessaryVisuUpdates, object necessaryLibUpdates)
        {
            throw new System.NotImplementedException();
        }
    }
}
