// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ParentInfo
    {
        public ParentInfo(object parentObjectGuid)
        {
        }
        public object ObjectGuid { get; set; }

        public void SetFolderObjectGuid(System.Guid structuredViewGuid, object objectGuid)
        {
            throw new System.NotImplementedException();
        }

        public System.Guid GetFolderObjectGuid(System.Guid structuredViewGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
