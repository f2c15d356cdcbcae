// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class VersionedExportObject
    {
        public VersionedExportObject(MetaObject metaObject, ProfileInformation arg1)
        {
        }
    }
}
