// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RepositoryProfile
    {
        public RepositoryProfile(PELTELOR.ElreVia.Core.VisualizationProfile profile, PELTELOR.ElreVia.Core.LanguageModel.RepositoryContent result)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.RepositoryContent Content { get; set; }

        public PELTELOR.ElreVia.Core.VisualizationProfile Profile { get; set; }

        public PELTELOR.ElreVia.Core.VisualizationProfile _Profile { get; set; }

        public object _Content { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.RepositoryProfile Duplicate()
        {
            throw new System.NotImplementedException();
        }
    }
}
