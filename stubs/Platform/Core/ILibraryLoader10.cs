// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader10 : ILibraryLoader9
    {
        event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;

        IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid ioApplication, string arg2, string arg3, bool arg4, bool arg5);
    }
}
