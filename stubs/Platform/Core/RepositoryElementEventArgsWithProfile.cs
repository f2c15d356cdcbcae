// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementEventArgsWithProfile : RepositoryElementEventArgs
    {
        public RepositoryElementEventArgsWithProfile(GenericObject2 arg0, IVisualElementIdentification element, VisualizationProfile profile)
        {
        }
    }
}
