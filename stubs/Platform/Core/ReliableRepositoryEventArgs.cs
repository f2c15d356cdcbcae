// Stand-in for the platform: a library installed or removed as another instance reports it, by
// its file path (empty when unknown) and display name.
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ReliableRepositoryEventArgs : EventArgs
    {
        public ReliableRepositoryEventArgs(string stPath, string stDisplayName)
        {
            Path = stPath;
            DisplayName = stDisplayName;
        }

        public string Path { get; private set; }

        public string DisplayName { get; private set; }
    }
}
