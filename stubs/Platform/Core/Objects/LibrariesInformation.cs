// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class LibrariesInformation
    {
        public LibrariesInformation()
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.SingleLibraryInformation> _Libraries { get; set; }

        public void Add(PELTELOR.ElreVia.Core.Objects.SingleLibraryInformation arg0)
        {
            throw new System.NotImplementedException();
        }
        public bool IsEqual(PELTELOR.ElreVia.Core.Objects.LibrariesInformation libraries)
        {
            throw new System.NotImplementedException();
        }
    }
}
