// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class LibrariesInformation
    {
        public LibrariesInformation()
        {
        }
        public IEnumerable<SingleLibraryInformation> _Libraries { get; set; }

        public void Add(SingleLibraryInformation arg0)
        {
            throw new NotImplementedException();
        }
        public bool IsEqual(LibrariesInformation libraries)
        {
            throw new NotImplementedException();
        }
    }
}
