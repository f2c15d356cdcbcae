// Stand-in for the platform (declared from what its callers use): a type that a project uses and
// that no loaded plug-in has, with the plug-in and the package that bring it; stored in the project.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class MissingTypeInformation2
    {
        public MissingTypeInformation2(Guid missingTypeGuid, string stPlugInName, Version plugInVersion, Guid owningPackageId, string stOwningPackageName, Version owningPackageVersion)
        {
            MissingTypeGuid = missingTypeGuid;
            PlugInName = stPlugInName;
            PlugInVersion = plugInVersion;
            OwningPackageId = owningPackageId;
            OwningPackageName = stOwningPackageName;
            OwningPackageVersion = owningPackageVersion;
        }

        public Guid MissingTypeGuid { get; set; }

        public string PlugInName { get; set; }

        public Version PlugInVersion { get; set; }

        public Guid OwningPackageId { get; set; }

        public string OwningPackageName { get; set; }

        public Version OwningPackageVersion { get; set; }
    }
}
