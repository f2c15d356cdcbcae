// Stand-in for the platform (declared from what its callers use): a type that a project uses and
// that no loaded plug-in has, with the package that brings it; stored in the project.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class MissingTypeInformation
    {
        public MissingTypeInformation(Guid missingTypeGuid, Guid owningPackageId, string stOwningPackageName, Version owningPackageVersion)
        {
            MissingTypeGuid = missingTypeGuid;
            OwningPackageId = owningPackageId;
            OwningPackageName = stOwningPackageName;
            OwningPackageVersion = owningPackageVersion;
        }

        public Guid MissingTypeGuid { get; set; }

        public Guid OwningPackageId { get; set; }

        public string OwningPackageName { get; set; }

        public Version OwningPackageVersion { get; set; }
    }
}
