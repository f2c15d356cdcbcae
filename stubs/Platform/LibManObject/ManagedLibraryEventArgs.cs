// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    public class ManagedLibraryEventArgs : EventArgs
    {
        public ManagedLibraryEventArgs(object result, GenericObject2 arg1)
        {
        }
        public IManagedLibraryRepository Repository { get; set; }

        public IManagedLibrary Library { get; set; }
    }
}
