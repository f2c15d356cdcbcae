// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SVFoldersProperty
    {
        public static System.Guid TypeGuid { get; set; }

        public SVFoldersProperty()
        {
        }
        public System.Guid GetParentObject(System.Guid structuredViewGuid)
        {
            throw new System.NotImplementedException();
        }

        public bool SetParentObject(System.Guid structuredViewGuid, System.Guid guid)
        {
            throw new System.NotImplementedException();
        }
    }
}
