// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public class LibraryResolutionContext
    {
        public LibraryResolutionContext()
        {
        }
        public void PutPath(IManagedLibrary effectiveResolution, string stPath)
        {
            throw new NotImplementedException();
        }

        public bool GetPath(IManagedLibrary effectiveResolution, out string stPath)
        {
            throw new NotImplementedException();
        }
    }
}
