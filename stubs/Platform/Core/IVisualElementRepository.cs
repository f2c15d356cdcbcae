// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository
    {
        event PELTELOR.ElreVia.Core.RepositorySourceUpdatedEventHandler RepositorySourceUpdated;

        PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] AllInstalledElements { get; }

        PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification FindInstalledElement(string typeName);
    }
}
