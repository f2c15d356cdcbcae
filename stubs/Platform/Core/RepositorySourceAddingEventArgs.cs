// Stand-in for the platform (declared from what its callers use): a change of the repository
// sources that a handler may cancel by setting CancelException.
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceAddingEventArgs : EventArgs
    {
        public RepositorySourceAddingEventArgs(string stName, string stRootFolder)
        {
            Name = stName;
            RootFolder = stRootFolder;
        }

        public string Name { get; private set; }

        public string RootFolder { get; private set; }

        public Exception CancelException { get; set; }
    }
}
