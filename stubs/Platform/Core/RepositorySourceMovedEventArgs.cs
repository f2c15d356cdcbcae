// Stand-in for the platform (declared from what its callers use): a repository source moved to
// another place in the order of the sources.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceMovedEventArgs : EventArgs
    {
        public RepositorySourceMovedEventArgs(IRepositorySource src, int nOldIndex, int nNewIndex)
        {
            RepositorySource = src;
            OldIndex = nOldIndex;
            NewIndex = nNewIndex;
        }

        public IRepositorySource RepositorySource { get; private set; }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }

    }
}
