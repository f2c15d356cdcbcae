// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SVFoldersProperty
    {
        public static Guid TypeGuid { get; set; }

        public SVFoldersProperty()
        {
        }
        public Guid GetParentObject(Guid structuredViewGuid)
        {
            throw new NotImplementedException();
        }

        public bool SetParentObject(Guid structuredViewGuid, Guid guid)
        {
            throw new NotImplementedException();
        }
    }
}
