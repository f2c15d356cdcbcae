// An element installed into or uninstalled
// from a profile of a repository source.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryElementEventArgsWithProfile : PELTELOR.ElreVia.Core.RepositoryElementEventArgs
    {
        public RepositoryElementEventArgsWithProfile(IRepositorySource repository, IVisualElementIdentification element, VisualizationProfile profile)
            : base(repository, element)
        {
            Profile = profile;
        }

        public VisualizationProfile Profile { get; private set; }
    }
}
