// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class Subversion
    {
        public static void Update(string stLibraryRootFolder, string arg1)
        {
            throw new NotImplementedException();
        }
    }
}
