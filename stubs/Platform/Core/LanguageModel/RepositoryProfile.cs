// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RepositoryProfile
    {
        public RepositoryProfile(VisualizationProfile profile, RepositoryContent result)
        {
        }
        public RepositoryContent Content { get; set; }

        public VisualizationProfile Profile { get; set; }

        public VisualizationProfile _Profile { get; set; }

        public object _Content { get; set; }

        public RepositoryProfile Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
