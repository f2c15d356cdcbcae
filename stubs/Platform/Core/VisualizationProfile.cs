// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualizationProfile
    {
        public VisualizationProfile(string stName, PELTELOR.ElreVia.Core.Objects.GenericObject2 mySrc, PELTELOR.ElreVia.Core.Objects.ProfileInformation profileInfo)
        {
        }

        public VisualizationProfile(string stName, PELTELOR.ElreVia.Core.Objects.GenericObject2 arg1)
        {
        }
        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.RepositoryProfile RepositoryProfileInternal { get; set; }

        public bool CompatibilityProfile { get; set; }

        public PELTELOR.ElreVia.Core.Components.IRepositorySource3 ContainingSource { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile RepositoryProfile { get; set; }

        public PELTELOR.ElreVia.Core.IProfileInfo ProfileInfo { get; set; }

        public object ProfileInfo2 { get; set; }

        public System.Version ProfileVersion { get; set; }

        public bool IsProfileLoaded { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.RepositoryProfile AssureProfileLoaded(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void LoadVisuProfileInformation()
        {
            throw new System.NotImplementedException();
        }

        public bool IsEqual(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile extStored)
        {
            throw new System.NotImplementedException();
        }

        public bool IsEqual(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile extStored, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.VisualizationProfile DuplicateForCompatibility()
        {
            throw new System.NotImplementedException();
        }
        public bool NewlyCreated { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualizationLibrary> Libraries { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.SingleLibraryInformation> _Libraries { get; set; }
        protected VisualizationProfile()
        {
        }
    }
}
