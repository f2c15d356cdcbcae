// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository
    {
        event RepositorySourceUpdatedEventHandler RepositorySourceUpdated;

        IVisualElementIdentification[] AllInstalledElements { get; }

        IVisualElementIdentification FindInstalledElement(string typeName);

        IVisualElementInputInformation FindInstalledInput(string stTypeName);
    }
}
