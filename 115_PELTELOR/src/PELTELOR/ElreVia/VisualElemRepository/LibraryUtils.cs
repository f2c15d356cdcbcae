// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibraryUtils
    {
        public static bool LibraryToInsert(SingleLibraryInformation sli)
        {
            throw new NotImplementedException();
        }

        public static bool AddLibraryAsPlaceholder(ILibManObject libman, SingleLibraryInformation sli, bool arg2)
        {
            throw new NotImplementedException();
        }

        public static void AddManagedLibrary(ILibManObject libman, string stLibraryName, bool arg2)
        {
            throw new NotImplementedException();
        }

        public static void AssureLibraryManager(int iProjectToWorkOn, Guid gdParent, out Guid gdLibMan)
        {
            throw new NotImplementedException();
        }
    }
}
