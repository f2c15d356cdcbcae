// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class VisualElementUpdatesHelper
    {
        public VisualElementUpdatesHelper()
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ProfileSwitchElementChangeDescription> ResultingElementUpdates { get; set; }

        public void AddUpdatesFromSignature(string stName, string stLocation, System.Version theStdVersion, PELTELOR.ElreVia.Core.LanguageModel.ISignature sign)
        {
            throw new System.NotImplementedException();
        }
    }
}
