// Stand-in for the platform: a library installed into or removed from a repository.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public class ManagedLibraryEventArgs : EventArgs
    {
        public ManagedLibraryEventArgs(IManagedLibrary library, IManagedLibraryRepository repository)
        {
            Library = library;
            Repository = repository;
        }

        public IManagedLibraryRepository Repository { get; private set; }

        public IManagedLibrary Library { get; private set; }
    }
}
