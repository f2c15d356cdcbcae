// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualizationExtension : PELTELOR.ElreVia.Core.VisualizationProfile
    {
        public VisualizationExtension(string stCompanyName, string stExtensionName, string stProfileName, PELTELOR.ElreVia.Core.Objects.GenericObject2 mySrc, PELTELOR.ElreVia.Core.Objects.ProfileInformation profileInfo)
        {
        }

        public VisualizationExtension(string stCompany, string stName, string stVersion, PELTELOR.ElreVia.Core.Objects.GenericObject2 arg3)
        {
        }
        public string DisplayName { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ProfileInformation ProfileInfo { get; set; }

        public object ProfileInfo2 { get; set; }

        public PELTELOR.ElreVia.Core.IRepositoryProfileInternal RepositoryProfileInternal { get; set; }

        public bool IsProfileLoaded { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.RepositoryProfile AssureProfileLoaded(bool arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
