// A profile of a repository source with
// its loaded content (the elements and inputs installed for it).
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryProfile : IRepositoryProfile
    {
        public RepositoryProfile(VisualizationProfile profile, RepositoryContent content)
        {
            _Profile = profile;
            _Content = content;
        }

        internal VisualizationProfile _Profile { get; private set; }

        internal RepositoryContent _Content { get; set; }

        public IVisualizationProfile Profile
        {
            get { return _Profile; }
        }

        public IRepositoryContent2 Content
        {
            get { return _Content; }
        }

        /// <summary>The same profile with a copy of the content, to change without touching this one.</summary>
        public RepositoryProfile Duplicate()
        {
            return new RepositoryProfile(_Profile, _Content.Duplicate());
        }
    }
}
