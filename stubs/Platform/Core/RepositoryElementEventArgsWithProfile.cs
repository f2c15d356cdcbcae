// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementEventArgsWithProfile : PELTELOR.ElreVia.Core.RepositoryElementEventArgs
    {
        public RepositoryElementEventArgsWithProfile(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification element, PELTELOR.ElreVia.Core.VisualizationProfile profile)
        {
        }
    }
}
