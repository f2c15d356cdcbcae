// Stand-in for the platform (declared from what its callers use): an element about to be
// uninstalled; a handler may cancel by setting CancelException.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementUninstallingEventArgs : EventArgs
    {
        public RepositoryElementUninstallingEventArgs(IRepositorySource repository, IVisualElementIdentification identification)
        {
            Repository = repository;
            Element = identification;
        }

        public IRepositorySource Repository { get; private set; }

        public IVisualElementIdentification Element { get; private set; }

        public Exception CancelException { get; set; }
    }
}
