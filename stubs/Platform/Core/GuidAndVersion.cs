// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GuidAndVersion
    {
        public GuidAndVersion(System.Guid bl_guid, System.Version bl_version)
        {
        }
        public System.Version VERSION { get; set; }

        public System.Guid GUID { get; set; }
    }
}
