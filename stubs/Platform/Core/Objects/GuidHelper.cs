// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GuidHelper
    {
        public static IUUIDVersion UUIDVersion { get; set; }

        public static Guid CreateNameBasedGuid(object pLUGIN_GUID, object objectGuid, string structName, object nameBasedSha1)
        {
            throw new NotImplementedException();
        }
        public static Guid CreateNameBasedGuid(Guid pLUGIN_GUID, Guid objectGuid, string textListGlobalVarsName)
        {
            throw new NotImplementedException();
        }
    }
}
