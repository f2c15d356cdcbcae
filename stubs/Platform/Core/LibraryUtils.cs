// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryUtils
    {
        public static bool LibraryToInsert(PELTELOR.ElreVia.Core.Objects.SingleLibraryInformation sli)
        {
            throw new System.NotImplementedException();
        }

        public static bool AddLibraryAsPlaceholder(PELTELOR.ElreVia.LibManObject.ILibManObject libman, PELTELOR.ElreVia.Core.Objects.SingleLibraryInformation sli, bool arg2)
        {
            throw new System.NotImplementedException();
        }

        public static void AddManagedLibrary(PELTELOR.ElreVia.LibManObject.ILibManObject libman, string stLibraryName, bool arg2)
        {
            throw new System.NotImplementedException();
        }

        public static void AssureLibraryManager(int iProjectToWorkOn, System.Guid gdParent, out System.Guid gdLibMan)
        {
            throw new System.NotImplementedException();
        }
    }
}
