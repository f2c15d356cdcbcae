// Stand-in for the platform: a library installed into or removed from any repository of the
// library manager.
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public class GlobalManagedLibraryEventArgs : EventArgs
    {
        public GlobalManagedLibraryEventArgs(IManagedLibrary library, IManagedLibraryRepository repository)
        {
            Library = library;
            Repository = repository;
        }

        public IManagedLibraryRepository Repository { get; private set; }

        public IManagedLibrary Library { get; private set; }
    }
}
