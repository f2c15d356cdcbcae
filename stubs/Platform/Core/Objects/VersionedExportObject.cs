// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class VersionedExportObject
    {
        public VersionedExportObject(PELTELOR.ElreVia.Core.MetaObject metaObject, PELTELOR.ElreVia.Core.Objects.ProfileInformation arg1)
        {
        }
    }
}
