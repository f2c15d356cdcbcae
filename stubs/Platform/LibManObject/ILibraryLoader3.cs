// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader3 : ILibraryLoader2
    {
        bool ParseDisplayName(string stIf, out string pubId, out string csVer, out string stIfName);

        IEnumerable<string> GetReferencedLibraries(object handle, Guid applicationGuid, object arg2, object arg3);
    }
}
