// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ParentInfo
    {
        public ParentInfo(object parentObjectGuid)
        {
        }
        public object ObjectGuid { get; set; }

        public void SetFolderObjectGuid(Guid structuredViewGuid, object objectGuid)
        {
            throw new NotImplementedException();
        }

        public Guid GetFolderObjectGuid(Guid structuredViewGuid)
        {
            throw new NotImplementedException();
        }
    }
}
