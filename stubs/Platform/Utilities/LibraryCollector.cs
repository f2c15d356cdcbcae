// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LibraryCollector
    {
        public static string LibraryDisplayNameFromDependency(string strDependency)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.LibManObject.IManagedLibrary[] CollectDependantLibraries(PELTELOR.ElreVia.LibManObject.IManagedLibrary[] arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
