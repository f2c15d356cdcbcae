// Stand-in for the platform (declared from what its callers use): a repository source that was
// added, removed or loaded.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceEventArgs : EventArgs
    {
        public RepositorySourceEventArgs(IRepositorySource src)
        {
            RepositorySource = src;
        }

        public IRepositorySource RepositorySource { get; private set; }
    }
}
