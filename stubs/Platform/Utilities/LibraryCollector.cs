// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class LibraryCollector
    {
        public static string LibraryDisplayNameFromDependency(string strDependency)
        {
            throw new NotImplementedException();
        }

        public static IManagedLibrary[] CollectDependantLibraries(IManagedLibrary[] arg0)
        {
            throw new NotImplementedException();
        }
    }
}
