// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualizationProfile
    {
        public VisualizationProfile(string stName, GenericObject2 mySrc, ProfileInformation profileInfo)
        {
        }

        public VisualizationProfile(string stName, GenericObject2 arg1)
        {
        }
        public string Name { get; set; }

        public RepositoryProfile RepositoryProfileInternal { get; set; }

        public bool CompatibilityProfile { get; set; }

        public IRepositorySource3 ContainingSource { get; set; }

        public IRepositoryProfile RepositoryProfile { get; set; }

        public IProfileInfo ProfileInfo { get; set; }

        public object ProfileInfo2 { get; set; }

        public Version ProfileVersion { get; set; }

        public bool IsProfileLoaded { get; set; }

        public RepositoryProfile AssureProfileLoaded(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void LoadVisuProfileInformation()
        {
            throw new NotImplementedException();
        }

        public bool IsEqual(IVisualizationProfile extStored)
        {
            throw new NotImplementedException();
        }

        public bool IsEqual(IVisualizationProfile extStored, bool arg1)
        {
            throw new NotImplementedException();
        }

        public VisualizationProfile DuplicateForCompatibility()
        {
            throw new NotImplementedException();
        }
        public bool NewlyCreated { get; set; }

        public IEnumerable<IVisualizationLibrary> Libraries { get; set; }

        public IEnumerable<SingleLibraryInformation> _Libraries { get; set; }
        protected VisualizationProfile()
        {
        }
    }
}
