// Stand-in for the platform (declared from what its callers use): an element installed into or
// uninstalled from a repository source.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementEventArgs : EventArgs
    {
        protected RepositoryElementEventArgs()
        {
        }

        public RepositoryElementEventArgs(IRepositorySource repository, IVisualElementIdentification element)
        {
            Repository = repository;
            Element = element;
        }

        public IRepositorySource Repository { get; protected set; }

        public IVisualElementIdentification Element { get; protected set; }
    }
}
