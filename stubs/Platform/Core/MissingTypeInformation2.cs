// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MissingTypeInformation2
    {
        public MissingTypeInformation2(object missingTypeGuid, string empty, Version arg2, object owningPackageId, object owningPackageName, object owningPackageVersion)
        {
        }
        public Guid OwningPackageId { get; set; }

        public object OwningPackageVersion { get; set; }

        public object MissingTypeGuid { get; set; }

        public string PlugInName { get; set; }
        public object PlugInVersion { get; set; }

        public string OwningPackageName { get; set; }
    }
}
