// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualizationExtension : VisualizationProfile
    {
        public VisualizationExtension(string stCompanyName, string stExtensionName, string stProfileName, GenericObject2 mySrc, ProfileInformation profileInfo)
        {
        }

        public VisualizationExtension(string stCompany, string stName, string stVersion, GenericObject2 arg3)
        {
        }
        public string DisplayName { get; set; }

        public ProfileInformation ProfileInfo { get; set; }

        public object ProfileInfo2 { get; set; }

        public IRepositoryProfileInternal RepositoryProfileInternal { get; set; }

        public bool IsProfileLoaded { get; set; }

        public RepositoryProfile AssureProfileLoaded(bool arg0)
        {
            throw new NotImplementedException();
        }
    }
}
