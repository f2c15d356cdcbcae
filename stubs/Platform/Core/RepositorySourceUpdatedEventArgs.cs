// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceUpdatedEventArgs : EventArgs
    {
        public RepositorySourceUpdatedEventArgs(GenericObject2 arg0, IVisualElementIdentification[] installedElements, IVisualElementIdentification[] uninstalledElements)
        {
        }
        public object Repository { get; set; }

        public IVisualElementIdentification[] UninstalledElements { get; set; }

        public IVisualElementIdentification[] InstalledElements { get; set; }
    }
}
