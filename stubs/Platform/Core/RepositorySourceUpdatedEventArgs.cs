// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceUpdatedEventArgs : System.EventArgs
    {
        public RepositorySourceUpdatedEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] installedElements, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] uninstalledElements)
        {
        }
        public object Repository { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] UninstalledElements { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] InstalledElements { get; set; }
    }
}
