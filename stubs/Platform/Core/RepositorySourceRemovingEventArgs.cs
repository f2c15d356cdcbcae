// Stand-in for the platform (declared from what its callers use): a change of the repository
// sources that a handler may cancel by setting CancelException.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceRemovingEventArgs : EventArgs
    {
        public RepositorySourceRemovingEventArgs(IRepositorySource src)
        {
            RepositorySource = src;
        }

        public IRepositorySource RepositorySource { get; private set; }

        public Exception CancelException { get; set; }
    }
}
