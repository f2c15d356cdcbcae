// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryResolutionContext
    {
        public LibraryResolutionContext()
        {
        }
        public void PutPath(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution, string stPath)
        {
            throw new System.NotImplementedException();
        }

        public bool GetPath(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution, out string stPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
