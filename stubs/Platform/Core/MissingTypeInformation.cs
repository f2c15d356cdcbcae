// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MissingTypeInformation
    {
        public object OwningPackageVersion { get; set; }

        public object OwningPackageName { get; set; }

        public Guid OwningPackageId { get; set; }

        public object MissingTypeGuid { get; set; }
    }
}
