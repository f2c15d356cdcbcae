// Stand-in for the platform (declared from what its callers use): the elements a repository
// source's update installed and uninstalled.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceUpdatedEventArgs : EventArgs
    {
        public RepositorySourceUpdatedEventArgs(IRepositorySource repository, IVisualElementIdentification[] installedElements, IVisualElementIdentification[] uninstalledElements)
        {
            Repository = repository;
            InstalledElements = installedElements;
            UninstalledElements = uninstalledElements;
        }

        public IRepositorySource Repository { get; private set; }

        public IVisualElementIdentification[] InstalledElements { get; private set; }

        public IVisualElementIdentification[] UninstalledElements { get; private set; }
    }
}
