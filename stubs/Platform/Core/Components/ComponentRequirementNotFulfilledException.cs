// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentRequirementNotFulfilledException : Exception
    {
        public ComponentRequirementNotFulfilledException() { }

        public ComponentRequirementNotFulfilledException(string message) : base(message) { }

        public ComponentRequirementNotFulfilledException(string message, Exception innerException) : base(message, innerException) { }
        public virtual int RequiredBy { get; set; }

        public virtual int Deselected { get; set; }

        public virtual IPackageInstallationContext Context { get; set; }
    }
}
