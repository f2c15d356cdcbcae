// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class GuidHelper
    {
        public static PELTELOR.ElreVia.Core.Objects.IUUIDVersion UUIDVersion { get; set; }

        public static System.Guid CreateNameBasedGuid(object pLUGIN_GUID, object objectGuid, string structName, object nameBasedSha1)
        {
            throw new System.NotImplementedException();
        }
        public static System.Guid CreateNameBasedGuid(System.Guid pLUGIN_GUID, System.Guid objectGuid, string textListGlobalVarsName)
        {
            throw new System.NotImplementedException();
        }
    }
}
